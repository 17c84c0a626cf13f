/*
 * Registers non-null navigation controllers and answers whether the user can navigate back.
 */
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.UI.Navigation
{
    public interface INavigationControllerRegistry
    { 
        void RegisterController([NotNull] INavigationController controller);

        bool CheckIfUserCanNavigateBack();
    }
}
