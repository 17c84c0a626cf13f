using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories
{
    /// <summary>
    ///     Implements the base for repositories to retrieve or save entities.
    ///     Generic data access for EntityBase types with a parameterless constructor.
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
        ///     Removes an entity by its Guid key, without needing a loaded instance.
        /// </summary>
        /// <param name="id">The id of the obsolete entity.</param>
        void RemoveById(Guid id);

        /// <summary>
        ///     Filters with an expression tree, so the predicate must stay translatable rather than
        ///     calling arbitrary code.
        /// </summary>
        /// <param name="predicate">The condition the entities must meet.</param>
        IEnumerable<T> Load(Expression<Func<T, bool>> predicate);
    }
}
