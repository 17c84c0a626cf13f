/*
 * Resolves persistence contexts from the Autofac component context given at construction. Each
 * Create call asks the container for an IPersistenceContext, and the container's registration
 * decides whether that is a new or a shared instance. A null context is rejected at once.
 */
using System;

using Autofac;

using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;

namespace BRIRIBEX.WEEDastic.Persistence.ContextMgmt
{
    public class PersistenceContextFactory : IPersistenceContextFactory
    {
        private readonly IComponentContext _componentContext;

        [TraceAspect]
        public PersistenceContextFactory(IComponentContext context)
        {
            if (object.ReferenceEquals(context, null))
            {
                throw new ArgumentNullException("context", "Component context must not be NULL.");
            }

            _componentContext = context;
        }

        [TraceAspect]
        public IPersistenceContext Create()
        {
            return _componentContext.Resolve<IPersistenceContext>();
        }
    }
}
