/*
 * Lets a Xamarin.Forms behavior share the BindingContext of the element it is attached to, so
 * bindings declared on the behavior resolve against the same data; the context is copied on attach
 * and again on each change.
 */
using System;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Behaviours
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T visualElement)
        {
            base.OnAttachedTo(visualElement);
            AssociatedObject = visualElement;

            if (visualElement.BindingContext != null)
            {
                BindingContext = visualElement.BindingContext;
            }

            // Removed again in OnDetachingFrom, so a detached behavior stops receiving context
            // changes.
            visualElement.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnDetachingFrom(T view)
        {
            view.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
