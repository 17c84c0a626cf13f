/*
 * Response type with no members, so nothing from the reply is mapped.
 */
namespace BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos
{
    public class RecognitionFeedbackResponse
    {
    }
}
