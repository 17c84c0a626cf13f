/*
 * Disposable data-store session that creates typed repositories, exposes a raw connection, checks,
 * creates or deletes the store, saves entities and checks columns.
 */
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using System;
using System.Collections.Generic;

namespace BRIRIBEX.WEEDastic.Persistence.ContextMgmt
{
    public interface IPersistenceContext : IDisposable
    {
        /// <summary>
        /// T must derive from EntityBase and have a parameterless constructor.
        /// </summary>
        IRepository<T> CreateRepositoryFor<T>() where T : EntityBase, new();
        object Connection { get; }

        bool HasDataStore();
        void DeleteDataStore();
        void InitializeDataStore();
        void SaveChanges(IEnumerable<EntityBase> entities);
        bool HasColumn(string tableName, string columnName);
    }
}
