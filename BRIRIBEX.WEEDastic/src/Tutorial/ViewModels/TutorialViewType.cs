/*
 * Six tutorial pages, TutorialPage1 (0) through TutorialPage6 (5).
 */
namespace BRIRIBEX.WEEDastic.Tutorial.ViewModels
{
    public enum TutorialViewType
    {
        TutorialPage1,
        TutorialPage2,
        TutorialPage3,
        TutorialPage4,
        TutorialPage5,
        TutorialPage6
    }
}
