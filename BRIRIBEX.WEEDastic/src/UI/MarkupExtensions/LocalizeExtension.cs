using System;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using MvvmCross.Platform;
using Xamarin.Forms.Xaml;

namespace BRIRIBEX.WEEDastic.UI.MarkupExtensions
{
    /// <summary>
    /// Markup extension for localizations.
    /// </summary>
    public class LocalizeExtension : IMarkupExtension
    {
        private readonly ILocalizationManager _localizationManager;

        /// <summary>
        /// Initializes a new instance of the BRIRIBEX.WEEDastic.UI.MarkupExtensions.LocalizeExtension class for XAML.
        /// </summary>
        public LocalizeExtension()
        {
            // Resolved at construction, so the Mvx container must be ready before XAML using this
            // extension loads.
            _localizationManager = Mvx.Resolve<ILocalizationManager>();
        }

        /// <summary>
        /// Initializes a new instance of the BRIRIBEX.WEEDastic.UI.MarkupExtensions.LocalizeExtension class with a custom localization manager for UI testing.
        /// </summary>
        public LocalizeExtension([NotNull] ILocalizationManager localizationManager)
        {
            if (localizationManager == null)
            {
                throw new ArgumentNullException(nameof(localizationManager));
            }
            _localizationManager = localizationManager;
        }
        public string Text { get; set; }

        /// <summary>
        /// Provides a value for the specified type.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The localized text for the specified Text.</returns>
        public object ProvideValue( IServiceProvider serviceProvider )
        {
            // A missing Text yields an empty string, not null.
            if (Text == null)
            {
                return string.Empty;
            }
            string value = _localizationManager.GetLocalizedString(Text);

            // A key with no translation logs a warning and falls back to the key itself, so the
            // text is never blank.
            if (value == null)
            {
                Trace.TraceWarning("Key '{0}' was not found in resources for culture '{1}'.", Text, _localizationManager.LocalizationCulture);
                value = Text;
            }
            return value;
        }
    }
}
