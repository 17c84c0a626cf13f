// Stand-in for the phone's screen of dialogs (part of the Android stand-in): the AlertDialogs the app shows.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs.Android
{
    public static class DialogManager
    {
        private static readonly object Lock = new object();
        private static readonly List<ShownDialog> OpenDialogs = new List<ShownDialog>();

        /// <summary>Dialogs on screen, oldest first (the last one is on top).</summary>
        public static IReadOnlyList<ShownDialog> Open
        {
            get
            {
                lock (Lock)
                    return OpenDialogs.ToList();
            }
        }

        public static event Action Changed;

        internal static void Clear()
        {
            lock (Lock)
                OpenDialogs.Clear();
        }

        internal static void Add(ShownDialog dialog)
        {
            lock (Lock)
            {
                if (OpenDialogs.Contains(dialog))
                    return;
                OpenDialogs.Add(dialog);
            }

            Changed?.Invoke();
        }

        internal static void Remove(ShownDialog dialog)
        {
            bool removed;
            lock (Lock)
                removed = OpenDialogs.Remove(dialog);
            if (removed)
                Changed?.Invoke();
        }
    }

    public class ShownDialog
    {
        internal ShownDialog(global::Android.App.AlertDialog dialog)
        {
            Dialog = dialog;
        }

        internal global::Android.App.AlertDialog Dialog { get; }

        public string Title, Message;

        /// <summary>Single-choice items, if any.</summary>
        public IReadOnlyList<string> Items;

        public int CheckedItem;

        /// <summary>Positive, negative (those that are set), in that order.</summary>
        public IReadOnlyList<string> ButtonTexts;

        /// <summary>
        /// "ok"/"yes" = positive, "no" = negative, "cancel" = negative (or cancelling the dialog when it has none),
        /// a number K = item K (0-based) of the list or else button K. The app's callbacks run on the MainLooper.
        /// </summary>
        public void Answer(string answer)
        {
            var choice = Dialog.ParseAnswer(answer);
            MainLooper.Instance.Post(() => Dialog.Perform(choice));
        }

        public override string ToString() =>
            (Title ?? "") + (string.IsNullOrEmpty(Message) ? "" : ": " + Message);
    }
}
