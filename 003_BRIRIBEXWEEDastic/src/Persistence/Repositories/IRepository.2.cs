using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRIRIBEX.WEEDastic.Entities;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories
{
    /// <summary>
    /// Generic data access for EntityBase types with a parameterless constructor.
    /// </summary>
    public interface IRepository<T> where T : EntityBase, new()
    {
        void Add(T newEntity);

        void Remove(T obsoleteEntity);

        /// <summary>
        /// Removes an entity by its Guid key, without needing a loaded instance.
        /// </summary>
        void RemoveById(Guid id);

        void Update(T changedEntity);

        void AddOrUpdate(T newOrChangedEntity);

        /// <summary>
        /// Filters with an expression tree, so the predicate must stay translatable rather than
        /// calling arbitrary code.
        /// </summary>
        IEnumerable<T> Load(Expression<Func<T, bool>> predicate);
    }
}
