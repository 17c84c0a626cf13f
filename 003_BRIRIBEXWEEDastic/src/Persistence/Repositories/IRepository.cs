using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories
{
    /// <summary>
    ///     Implements the base for repositories to retrieve or save entities.
    /// </summary>
    /// <typeparam name="T">Type of entity handled by repository.</typeparam>
    public interface IRepository<T> where T : EntityBase, new()
    {
        /// <summary>
        ///     Adds a new entity to the database.
        /// </summary>
        /// <param name="newEntity">The new entity to add.</param>
        void Add(T newEntity);

        /// <summary>
        ///     Updates an existing entity within the database.
        /// </summary>
        /// <param name="changedEntity">The existing and changed entity.</param>
        void Update(T changedEntity);

        /// <summary>
        ///     Adds a new entity or updates an existing entity in the database.
        /// </summary>
        /// <param name="newOrChangedEntity">The new or changed entity to update database.</param>
        void AddOrUpdate(T newOrChangedEntity);

        /// <summary>
        ///     Removes an existing entity from the database.
        /// </summary>
        /// <param name="obsoleteEntity">The obsolete entity to remove from database.</param>
        void Remove(T obsoleteEntity);

        /// <summary>
        ///     Removes the entity with the given id from the database.
        /// </summary>
        /// <param name="id">The id of the obsolete entity.</param>
        void RemoveById(Guid id);

        /// <summary>
        ///     Loads the entities that match the predicate.
        /// </summary>
        /// <param name="predicate">The condition the entities must meet.</param>
        IEnumerable<T> Load(Expression<Func<T, bool>> predicate);
    }
}
