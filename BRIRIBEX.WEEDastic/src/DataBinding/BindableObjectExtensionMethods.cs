using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.DataBinding
{
    /// <summary>
    /// Extension methods for <see cref="BindableObject"/>.
    /// </summary>
    public static class BindableObjectExtensionMethods
    {
        /// <summary>
        /// Gets the value of <paramref name="property"/> typed as <typeparamref name="T"/>.
        /// </summary>
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T)bindableObject.GetValue(property);
        }
    }
}
