using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using SQLite;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories.SQLite
{
    /// <summary>
    ///     Implements the base for repositories to retrieve or save entities.
    /// </summary>
    /// <typeparam name="T">Type of entity handled by repository.</typeparam>
    public abstract class RepositoryBase<T> : IRepository<T> where T : EntityBase, new()
    {
        protected SQLiteConnection Connection { get; private set; }

        /// <summary>
        ///     Creates an instance of RepositoryBase.
        /// </summary>
        /// <param name="context"></param>
        protected RepositoryBase(IPersistenceContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context), "Persistence context must not be NULL.");

            // A context without a SQLiteConnection is accepted, and only a warning is traced.
            var connection = context.Connection as SQLiteConnection;
            if (connection == null)
            {
                Trace.TraceWarning("SQLite connection is NULL. Check persistence context.");
            }

            Connection = connection;
        }

        #region save data
        /// <summary>
        ///     Adds a new entity to the database.
        /// </summary>
        /// <param name="newEntity">The new entity to add.</param>
        public void Add(T newEntity)
        {
            // One static lock serializes database calls from every repository type, not just this
            // one.
            lock (LockRepository.LockObject)
            {
                // Insert throws when a row with the same primary key already exists.
                Connection.Insert(newEntity);
            }
        }

        /// <summary>
        ///     Updates an existing entity within the database.
        /// </summary>
        /// <param name="changedEntity">The existing and changed entity.</param>
        public void Update(T changedEntity)
        {
            lock (LockRepository.LockObject)
            {
                Connection.Update(changedEntity);
            }
        }

        /// <summary>
        ///     Adds a new entity or updates an existing entity in the database.
        /// </summary>
        /// <param name="newOrChangedEntity">The new or changed entity to update database.</param>
        public void AddOrUpdate(T newOrChangedEntity)
        {
            lock (LockRepository.LockObject)
            {
                // InsertOrReplace replaces the whole row that has the same primary key.
                Connection.InsertOrReplace(newOrChangedEntity);
            }
        }
        #endregion

        #region remove data
        /// <summary>
        ///     Removes an existing entity from the database.
        /// </summary>
        /// <param name="obsoleteEntity">The obsolete entity to remove from database.</param>
        public void Remove(T obsoleteEntity)
        {
            lock (LockRepository.LockObject)
            {
                Connection.Delete(obsoleteEntity);
            }
        }

        /// <summary>
        ///     Removes an existing entity from the database.
        /// </summary>
        /// <param name="id">The ID of the entity to delete.</param>
        public void RemoveById(Guid id)
        {
            lock (LockRepository.LockObject)
            {
                // Deletes by primary key. When no row has this id, nothing is removed.
                Connection.Delete<T>(id);
            }
        }

        #endregion

        #region load data
        /// <summary>
        ///     Loads data from database.
        /// </summary>
        /// <param name="predicate">The predicate to check.</param>
        /// <returns>A generic list containing all results matching the search criteria.</returns>
        public IEnumerable<T> Load(Expression<Func<T, bool>> predicate)
        {
            lock (LockRepository.LockObject)
            {
                // Where builds a deferred TableQuery. ToList runs the SQL while this lock is held,
                // so the caller enumerates rows already read.
                return Connection.Table<T>().Where(predicate).ToList();
            }
        }
        #endregion
    }
}
