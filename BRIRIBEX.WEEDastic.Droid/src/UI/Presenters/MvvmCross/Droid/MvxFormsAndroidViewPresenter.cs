/*
 * Gives MvvmCross on Android a view presenter by joining the shared Forms presenter base with the
 * Android presenter interface. The constructor only forwards the Forms app and the view-name
 * suffix.
 */
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.Json;
using MobiliTips.MvxPlugins.MvxForms;
using MobiliTips.MvxPlugins.MvxForms.Platform.Droid;

namespace BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross.Droid
{
    public class MvxFormsAndroidViewPresenter : MvxFormsBaseViewPresenter, IMvxAndroidViewPresenter
    {
#region Constructor

		public MvxFormsAndroidViewPresenter(MvxFormsApp mvxFormsApp, string viewSuffix = "View")
			: base(mvxFormsApp, viewSuffix)
		{ }

#endregion
	}
}
