/*
 * Five feedback kinds, Undefined (0) through SelectedWeedNotFound (4).
 */
namespace BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos
{
    public enum RecognitionFeedbackType
    {
        Undefined,
        SeletedFromList,
        SelectedFromListAfterAll,
        SelectedFromAll,
        SelectedWeedNotFound
    }
}
