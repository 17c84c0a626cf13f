/*
 * Base for SQLite-stored entities, giving each one a Guid primary key generated at construction.
 */
using System;
using SQLite;

namespace BRIRIBEX.WEEDastic.Entities
{
    public abstract class EntityBase
    {
        protected EntityBase()
        {
            Id = Guid.NewGuid();
        }
        [PrimaryKey]
        public Guid Id { get; set; }
    }
}
