// Stand-in for MobiliTips.MvxPlugins.MvxForms: the Forms application that the presenter puts its pages in.
using Xamarin.Forms;

namespace MobiliTips.MvxPlugins.MvxForms
{
    /// <summary>An empty Xamarin.Forms Application; the presenter sets MainPage.</summary>
    public class MvxFormsApp : Application
    {
    }
}
