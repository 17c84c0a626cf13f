/*
 * Keeps weak references to navigation controllers in registration order and decides whether back
 * navigation is allowed. A controller counts as active if it is still alive and, when the Forms
 * navigation can be read, it is the binding context of a page in the navigation or modal stack.
 * The newest active controller decides. Dead references are pruned during that check, under the
 * same lock as registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross;
using MvvmCross.Core.Views;

namespace BRIRIBEX.WEEDastic.UI.Navigation
{
    public class NavigationControllerRegistry : INavigationControllerRegistry
    {
        #region Instance fields

        /// <summary>
        /// Static, so every registry instance shares this one lock even though each has its own
        /// dictionary.
        /// </summary>
        private static readonly object SyncLock = new object();

        private readonly IMvxViewPresenter _presenter;

        #endregion

        public NavigationControllerRegistry(IMvxViewPresenter presenter)
        {
            _presenter = presenter;
            ControllerReferences = new SortedDictionary<int, WeakReference<INavigationController>>();
            MaxControllerIndex = 0;
        }

        #region Instance properties/indexers

        internal readonly SortedDictionary<int, WeakReference<INavigationController>> ControllerReferences;

        private volatile int MaxControllerIndex;

        #endregion

        #region Instance methods

        [TraceAspect]
        public void RegisterController([NotNull] INavigationController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller), "Controller must not be NULL.");
            }
            lock (SyncLock)
            {
                // Post-increment gives keys 0, 1, 2 and so on; removed keys are never reused.
                ControllerReferences.Add(MaxControllerIndex++, new WeakReference<INavigationController>(controller));
            }
        }

        [TraceAspect]
        public bool CheckIfUserCanNavigateBack()
        {
            lock (SyncLock)
            {
                Dictionary<int, INavigationController> activeControllerReferences = FindActiveNavigationControllersAndRemoveInactiveOnes();
                // No active controller means back navigation is allowed; with active keys 0 and 2,
                // controller 2's CanNavigateBack decides.
                return (!activeControllerReferences.Any()) || activeControllerReferences.Last().Value.CanNavigateBack;
            }
        }
    #endregion

    private Dictionary<int, INavigationController> FindActiveNavigationControllersAndRemoveInactiveOnes()
        {
            List<INavigationController> controllerInStacks = GetNavigationControllerInPresentation();
            var inactiveControllerReferences = new List<int>();
            Dictionary<int, INavigationController> activeControllerReferences = ControllerReferences.Select(cr =>
            {
                INavigationController controller;

                // A collected target leaves controller null, so the entry is filtered out and its
                // key is queued for removal.
                if (!cr.Value.TryGetTarget(out controller))
                {
                    inactiveControllerReferences.Add(cr.Key);
                }
                // A live controller bound to no page in the stacks is skipped for this check only
                // and keeps its reference; with a null stack list, every live controller counts.
                if (controller != null && (controllerInStacks?.All(c => !ReferenceEquals(c, controller)) ?? false))
                {
                    controller = null;
                }
                return new KeyValuePair<int, INavigationController>(cr.Key, controller);
            }).Where(kvp => kvp.Value != null).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            // Removal waits until ToDictionary has finished enumerating ControllerReferences.
            foreach (int key in inactiveControllerReferences)
            {
                ControllerReferences.Remove(key);
            }
            return activeControllerReferences;
        }

        private List<INavigationController> GetNavigationControllerInPresentation()
        {
            List<INavigationController> controllerInPresentation = null;
            // Null when the presenter is not an MvxFormsBaseViewPresenter or it has no app or main
            // page yet.
            Xamarin.Forms.INavigation formsNav = (_presenter as MvxFormsBaseViewPresenter)?.MvxFormsApp?.MainPage?.Navigation;

            if (formsNav != null)
            {
                controllerInPresentation =
                    formsNav.NavigationStack.Union(formsNav.ModalStack).Select(c => c.BindingContext).OfType<INavigationController>().ToList();
            }
            return controllerInPresentation;
        }
    }
}
