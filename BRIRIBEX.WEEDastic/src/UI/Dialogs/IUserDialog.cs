/*
 * Shows a captioned single-choice list with a preselected index and reports the chosen index via
 * EventHandler<int>.
 */
using System;
using System.Collections.Generic;

namespace BRIRIBEX.WEEDastic.UI.Dialogs
{
    public interface IUserDialog
    {
        void ShowSingleChoice(List<string> choiceOptionsList, string choiceCancelText, int selectedIndex, EventHandler<int> selectedHandler, string captionText);
    }
}
