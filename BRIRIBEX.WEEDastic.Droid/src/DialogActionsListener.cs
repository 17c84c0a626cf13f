/*
 * Connects an Android dialog's dismiss and button-click callbacks to optional C# actions. It
 * derives from Java.Lang.Object so it can be passed to the Java side as the listener. When a set
 * action runs, all three actions are cleared, so later events do nothing unless actions are
 * assigned again.
 */
using System;
using Android.Content;
using Android.Runtime;

#nullable enable

namespace BRIRIBEX.WEEDastic
{
    internal class DialogActionsListener : Java.Lang.Object, IDialogInterfaceOnDismissListener, IDialogInterfaceOnClickListener
    {
        public Action? OnDismiss { get; set; }
        public Action? OnNegativeButton { get; set; }
        public Action? OnPositiveButton { get; set; }

        void IDialogInterfaceOnDismissListener.OnDismiss(IDialogInterface? dialog)
        {
            if (OnDismiss != null)
            {
                OnDismiss();
                DisableAllActions();
            }
        }

        void IDialogInterfaceOnClickListener.OnClick(IDialogInterface? dialog, int which)
        {
            switch (which)
            {
                // The `which` values other than negative and positive, such as a neutral button,
                // match no case and are ignored.
                case (int)DialogButtonType.Negative:
                    ReactionOnNegativeButton();
                    break;

                case (int)DialogButtonType.Positive:
                    ReactionOnPositiveButton();
                    break;
            }
        }

        private void DisableAllActions()
        {
            OnNegativeButton = null;
            OnPositiveButton = null;
            OnDismiss = null;
        }

        private void ReactionOnPositiveButton()
        {
            if (OnPositiveButton != null)
            {
                OnPositiveButton();
                // Clearing here means the dismiss that may follow this click finds OnDismiss null
                // and runs nothing.
                DisableAllActions();
            }
        }

        private void ReactionOnNegativeButton()
        {
            if (OnNegativeButton != null)
            {
                OnNegativeButton();
                DisableAllActions();
            }
        }
    }
}
