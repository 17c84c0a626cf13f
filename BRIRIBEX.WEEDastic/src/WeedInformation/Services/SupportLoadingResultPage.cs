/*
 * Reads and deletes the recognition request and result rows stored for one captured image, matched
 * by its image id, and loads a high-resolution image by its own id. Each method creates its own
 * persistence context from the factory and gets a repository for one entity type. The context is
 * disposed before the method returns, so no context is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.WeedInformation.Services
{
	public class SupportLoadingResultPage: ISupportLoadingResultPage
	{
        private readonly IPersistenceContextFactory _persistenceContextFactory;

        public SupportLoadingResultPage([NotNull] IPersistenceContextFactory persistenceContextFactory)
        {
            if (persistenceContextFactory == null)
                throw new ArgumentNullException(nameof(persistenceContextFactory), "Persistence context factory must not be NULL.");

            this._persistenceContextFactory = persistenceContextFactory;
        }

        /// <summary>
        /// The result is returned from inside the using block. Load reads its rows at once, so
        /// enumerating it after the context is disposed is safe.
        /// </summary>
        public IEnumerable<RecognitionResultsData> LoadRecognitionResultDataFromDatabase(Guid capturedImageId)
		{
			
			using (var persistenceContext = _persistenceContextFactory.Create())
			{
				var repo = persistenceContext.CreateRepositoryFor<RecognitionResultsData>();
				// Every result row of the image is returned, not only the first one.
				return repo.Load(x => x.ImageId == capturedImageId);

			}

		}

        public RecognitionRequestData LoadRecognitionRequestDataFromDatabase(Guid capturedImageId)
        {
            using (var persistenceContext = _persistenceContextFactory.Create())
            {
                var repo = persistenceContext.CreateRepositoryFor<RecognitionRequestData>();
                // First throws InvalidOperationException when the loaded sequence is empty; when
                // several request rows share the image id, only the first loaded is returned.
                return repo.Load(x => x.ImageId == capturedImageId).First();

            }
        }

        public void RemoveRecognitionResultDataFromDatabase(Guid capturedImageId)
        {
            using (var persistenceContext = this._persistenceContextFactory.Create())
            { 
                var repo = persistenceContext.CreateRepositoryFor<RecognitionResultsData>();
                // Each matching row is removed by its primary key; when no row matches, nothing is
                // removed.
                foreach ( var rr in repo.Load( x => x.ImageId == capturedImageId ) )
                 {
                    repo.RemoveById( rr.Id );
                 }
            }
        }

        public void RemoveRecognitionRequestDataFromDatabase( Guid capturedImageId )
        {
            using( var persistenceContext = this._persistenceContextFactory.Create() )
            {
                var repo = persistenceContext.CreateRepositoryFor<RecognitionRequestData>();

                var data = repo.Load( x => x.ImageId == capturedImageId );
                // A null result from Load ends the call with nothing removed; otherwise every
                // matching row is removed by id.
                if( data == null )
                 return;
                foreach( var rr in data )             
                    repo.RemoveById( rr.Id );
            }
        }

        public HiResImage LoadHiResImageFromDatabase(Guid capturedImageHiResImageId)
        {
            using( var persistenceContext = this._persistenceContextFactory.Create() )
            {
                var repo = persistenceContext.CreateRepositoryFor<HiResImage>();
                // Single throws unless exactly one image has this id, so both a missing id and a
                // duplicated id fail.
                return repo.Load(img => img.Id == capturedImageHiResImageId).Single();
            }
        }

    }
}
