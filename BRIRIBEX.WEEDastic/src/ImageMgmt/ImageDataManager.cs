/*
 * Stores, updates, loads and removes captured images, their high-resolution images, and the
 * recognition request and result records tied to a captured image's id. Each public method opens
 * its own persistence context from the injected factory and disposes it when its using block ends,
 * so no context or entity state is shared between calls. Removing or replacing an image's data
 * takes several separate calls, one per record kind, and the caller chooses their order.
 */
using System;
using System.Linq;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;

namespace BRIRIBEX.WEEDastic.ImageMgmt
{
    public class ImageDataManager : IImageDataManager
    {
        /// <summary>
        /// Source of a fresh context for every operation; the constructor guarantees it is
        /// non-null.
        /// </summary>
        readonly IPersistenceContextFactory _persistenceContextFactory;

        public ImageDataManager([NotNull]IPersistenceContextFactory persistenceContextFactory)
        {
            // Rejecting null here makes a missing factory fail at construction rather than on the
            // first database call.
            if (persistenceContextFactory == null)
                throw new ArgumentNullException("persistenceContextFactory", "Persistence context factory must not be NULL.");
            _persistenceContextFactory = persistenceContextFactory;
        }

        public void StoreCapturedImageInDatabase(Entities.HiResImage hiResImage, CapturedImage capturedImage)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                // Both entities are written through the same context, the high-resolution image
                // before the captured image.
                context.CreateRepositoryFor<HiResImage>().AddOrUpdate(hiResImage);
                context.CreateRepositoryFor<CapturedImage>().AddOrUpdate(capturedImage);
            }
        }

        public void RemoveCapturedImageFromDatabase(Guid capturedImageId, Guid? capturedImageHiResImageId)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                // The captured image is removed first; its high-resolution image is removed only
                // when an id is supplied, so a null id removes the captured image alone.
                context.CreateRepositoryFor<CapturedImage>().RemoveById(capturedImageId);
                if (capturedImageHiResImageId.HasValue)
                    context.CreateRepositoryFor<HiResImage>().RemoveById(capturedImageHiResImageId.Value);
            }
        }

        public void UpdateCapturedImageInDatabase(CapturedImage capturedImage)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                context.CreateRepositoryFor<CapturedImage>().Update(capturedImage);
            }
        }

        public void RemoveRecognitionResultDataFromDatabase(Guid capturedImageId)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                var recognitionResultsDataRepository = context.CreateRepositoryFor<RecognitionResultsData>();
                // Every result record whose ImageId matches is removed one at a time; with no
                // matches the loop does nothing.
                var recognitionResult = recognitionResultsDataRepository.Load(x => x.ImageId == capturedImageId);
                foreach (var result in recognitionResult)
                {
                    recognitionResultsDataRepository.RemoveById(result.Id);
                }
            }
        }

        public void RemoveRecognitionRequestDataFromDatabase(Guid capturedImageId)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                var recognitionRequestDataRepository = context.CreateRepositoryFor<RecognitionRequestData>();
                var recognitionRequest = recognitionRequestDataRepository.Load(x => x.ImageId == capturedImageId);
                // A null load result ends the method with nothing removed; an empty one simply
                // skips the loop.
                if(recognitionRequest==null)
                    return;
                foreach (var request in recognitionRequest)
                {
                    recognitionRequestDataRepository.RemoveById(request.Id);
                }
            }
        }

        public void StoreRecognitionResultDataInDatabase(WeedRecognitionResult[] weedRecognitionResults, Guid capturedImageId)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                var resultDataRepository = context.CreateRepositoryFor<RecognitionResultsData>();
                // Each result becomes one new record tied to the image id, so an empty array adds
                // nothing and a null array throws when the loop starts.
                foreach (var recognitionResult in weedRecognitionResults)
                {
                    resultDataRepository.Add(new RecognitionResultsData(recognitionResult, capturedImageId));
                }
            }
        }

        public void StoreRecognitionRequestDataInDatabase(WeedRecognitionRequest recognitionRequest, Guid capturedImageId)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                var requestRepository = context.CreateRepositoryFor<RecognitionRequestData>();
                requestRepository.Add(new RecognitionRequestData(capturedImageId,
                                                                 recognitionRequest.AppVersion,
                                                                 recognitionRequest.Device,
                                                                 recognitionRequest.CaptureDateTimeUtc ?? DateTime.UtcNow,
                                                                 recognitionRequest.UserId,
                                                                 recognitionRequest.CurrentRegion));
            }
        }

        public Entities.HiResImage LoadHiResImageFromDatabase(Guid capturedImageHiResImageId)
        {
            using (var context = _persistenceContextFactory.Create())
            {
                // Single runs inside the using block, so the query executes before the context is
                // disposed; it throws InvalidOperationException when no image, or more than one,
                // matches the id.
                return context.CreateRepositoryFor<HiResImage>().Load(img => img.Id == capturedImageHiResImageId).Single();
            }
        }
    }
}
