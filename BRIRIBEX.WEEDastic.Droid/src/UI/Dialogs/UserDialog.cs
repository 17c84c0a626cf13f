/*
 * Shows a native Android single-choice dialog on the Xamarin.Forms context and passes the index of
 * the picked row to the caller's handler before the dialog closes.
 */
using System;
using BRIRIBEX.WEEDastic.UI.Controls;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using System.Linq;
using Xamarin.Forms;
using Android.Support.V7.Widget;

namespace BRIRIBEX.WEEDastic.UI.Dialogs
{
    public class UserDialog: IUserDialog
    {
        public void ShowSingleChoice(List<string> choiceOptionsList, string choiceCancelText, int selectedIndex, EventHandler<int> selectedHandler, string captionText)
		{
	        var builder = new AlertDialog.Builder(Forms.Context);
            // A null or empty cancel text adds no negative button. When the button is present, it
            // only dismisses the dialog and never calls selectedHandler.
            if (!string.IsNullOrEmpty(choiceCancelText))
            {
                builder.SetNegativeButton(choiceCancelText, (senderAlert, args) => {
                    (senderAlert as AlertDialog).Dismiss();
                });
            }
	        builder.SetTitle(captionText);

            // The handler runs before the dialog is dismissed; an exception thrown by it leaves
            // the dialog open.
            builder.SetSingleChoiceItems(choiceOptionsList.ToArray(), selectedIndex, (senderAlert, args) =>
                {
                    // args.Which is the tapped row's index in choiceOptionsList, for example 2 for
                    // the third string.
                    selectedHandler(this, args.Which);
                    (senderAlert as AlertDialog).Dismiss();
                });
            builder.Show();

        }
    }
}
