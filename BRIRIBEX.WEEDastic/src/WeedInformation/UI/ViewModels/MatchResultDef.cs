/*
 * Three match outcomes: NoMatch (0), Match (1) and MatchUnknownItem (2).
 */
namespace BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels
{
    public enum MatchResultDef
    {
        NoMatch,
        Match,
        MatchUnknownItem
    }
}
