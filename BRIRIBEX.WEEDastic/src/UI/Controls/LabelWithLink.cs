/*
 * Holds text in which one clickable segment is wrapped in <c> and </c>, plus a command for that
 * segment. Static helpers strip the markers and find where the segment sits in the stripped text.
 * Each change of TextToFormat is passed, as a string, to whatever delegate is stored in
 * OnTextChanging.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.Testability;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    [ExcludeFromCodeCoverage]
    public class LabelWithLink : View
    {
        public const string OpenClickableTag = "<c>";
        public const string CloseClickableTag = "</c>";

        /// <summary>
        /// This is a single assignable delegate, not an event, so setting it replaces any earlier
        /// handler, and while it is null, text changes go nowhere.
        /// </summary>
        public Action<string> OnTextChanging { get; set; }

        public static BindableProperty ClickableTextCommandProperty = BindableProperty.Create(
            "ClickableTextCommand",
            typeof(ICommand),
            typeof(LabelWithLink),
            null,
            propertyChanged: null,
            defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty TextToFormatProperty = BindableProperty.Create(
            "TextToFormat",
            typeof(string),
            typeof(LabelWithLink),
            string.Empty,
            propertyChanged: OnTextChanged,
            defaultBindingMode: BindingMode.OneWay);

        public ICommand ClickableTextCommand
        {
            get
            {
                return (ICommand)GetValue(ClickableTextCommandProperty);
            }
            set
            {
                SetValue(ClickableTextCommandProperty, value);
            }
        }

        public string TextToFormat
        {
            get
            {
                return (string)GetValue(TextToFormatProperty);
            }

            set
            {
                SetValue(TextToFormatProperty, value);
            }
        }

        static void OnTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var label = bindable as LabelWithLink;
            label?.OnTextChanging?.Invoke(newvalue as string);
        }

        public static string GetTextToShow(string text)
        {
            return text.Replace(OpenClickableTag, string.Empty).Replace(CloseClickableTag, string.Empty);
        }

        /// <summary>
        /// With one marked segment, nothing before the open marker is stripped, so its index in the
        /// tagged text is also the segment's start in the stripped text; this is -1 when there is
        /// no marker.
        /// </summary>
        public static int GetBeginSpanFromText(string text)
        {
            return text.IndexOf(OpenClickableTag, StringComparison.Ordinal);
        }

        public static int GetEndSpanFromText(string text)
        {
            // Subtracting the open marker's length turns the close marker's index into the
            // exclusive end in stripped text: in "Read <c>terms</c> now" the close marker is at
            // 13, giving 10, and "terms" covers 5 to 10 of "Read terms now".
            return text.IndexOf(CloseClickableTag, StringComparison.Ordinal) - OpenClickableTag.Length;
        }


    }
}
