/*
 * Enumerates the regions the app tells apart: mostly countries, plus Undefined, a non-country
 * Greenhouse entry and a JapanEnglish entry beside Japan.
 */
namespace BRIRIBEX.App.Common.Entities
{
    /// <summary>
    /// Members carry no explicit values, so each is numbered by position (Undefined 0, Argentina 1,
    /// Australia 2), and inserting a member renumbers every later one.
    /// </summary>
    public enum Regions
    {
        /// <summary>
        /// Being 0, this is also default(Regions).
        /// </summary>
        Undefined,
        Argentina,
        Australia,
        Austria,
        Bahrain,
        Belgium,
        Bolivia,
        Brazil,
        Canada,
        Chile,
        China,
        CostaRica,
        Denmark,
        Egypt,
        Estonia,
        Ethiopia,
        Finland,
        France,
        Germany,
        Greece,
        Greenhouse,
        Guatemala,
        Hungary,
        India,
        Indonesia,
        Irak,
        Israel,
        Italy,
        Japan,
        /// <summary>
        /// Shares Japan's ISO code and coordinates.
        /// </summary>
        JapanEnglish,
        Jordan,
        Kenya,
        Korea,
        Kuwait,
        Latvia,
        Libanon,
        Libya,
        Lithuania,
        Malaysia,
        Netherlands,
        NewZealand,
        Norway,
        Oman,
        Pakistan,
        Paraguay,
        Philippines,
        Poland,
        Portugal,
        Qatar,
        Romania,
        Russia,
        Rwanda,
        SaudiArabia,
        SouthAfrica,
        Spain,
        SriLanka,
        Sudan,
        Sweden,
        Tanzania,
        Thailand,
        Turkey,
        UAE,
        Uganda,
        UK,
        Ukraine,
        Uruguay,
        US,
        Vietnam,
        Yemen
    }
}
