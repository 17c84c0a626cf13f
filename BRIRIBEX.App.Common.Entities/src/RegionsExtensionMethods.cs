/*
 * Translates between the Regions enum and outside representations. A dictionary pairs each region
 * with a three-letter ISO 3166 style code, and a switch turns a two-letter string into a region. A
 * list of two-letter ISO 639-1 language codes answers simple membership checks, and a second
 * switch gives each region a representative latitude and longitude wrapped in the nested RegionGps
 * class. The pieces do not call one another, and the two static collections are built once at type
 * initialization. GetRegionByString accepts a mix of country and language codes and maps any
 * string it does not recognize to Germany.
 */
using System;
using System.Collections.Generic;

namespace BRIRIBEX.App.Common.Entities
{
    /// <summary>
    /// The extension methods here attach to string (lookups by code) and to Regions (coordinates),
    /// so callers write "de".GetRegionByString() or region.ToDefaultGpsCoordinates().
    /// </summary>
    public static class RegionsExtensionMethods
    {
        /// <summary>
        /// Every Regions member has exactly one entry. Most values are ISO 3166-1 alpha-3 codes,
        /// but Undefined maps to an empty string and Greenhouse to the longer "GREENHOUSE", so
        /// callers cannot assume three characters. Japan and JapanEnglish both map to "JPN", so
        /// inverting this dictionary into code-to-region would hit a duplicate key. A new enum
        /// member needs an entry added here by hand. A duplicated key in this initializer would
        /// throw while the class initializes, and every member of the class would then be unusable.
        /// </summary>
        internal static readonly Dictionary<Regions,string> RegionsToThreeLetterIsoCodesMappings = new Dictionary<Regions, string>()
        {
             {Regions.Undefined, string.Empty},
             {Regions.Argentina, "ARG"},
             {Regions.Australia, "AUS"},
             {Regions.Austria, "AUT"},
             {Regions.Bahrain, "BHR"},
             {Regions.Belgium, "BEL"},
             {Regions.Bolivia, "BOL"},
             {Regions.Brazil, "BRA"},
             {Regions.Canada, "CAN"},
             {Regions.China, "CHN"},
             {Regions.Chile, "CHL"},
             {Regions.CostaRica, "CRI"},
             {Regions.Denmark, "DNK"},
             {Regions.Ethiopia, "ETH"},
             {Regions.Egypt, "EGY"},
             {Regions.Estonia, "EST"},
             {Regions.France, "FRA"},
             {Regions.Finland, "FIN"},
             {Regions.Germany, "DEU"},
             {Regions.Greece, "GRC"},
             {Regions.Greenhouse, "GREENHOUSE"},
             {Regions.Guatemala, "GTM"},
             {Regions.Hungary, "HUN"},
             {Regions.India, "IND"},
             {Regions.Irak, "IRQ"},
             {Regions.Israel, "ISR"},
             {Regions.Indonesia, "IDN"},
             {Regions.Italy, "ITA"},
             {Regions.Jordan, "JOR"},
             {Regions.Japan, "JPN"},
             {Regions.JapanEnglish, "JPN"},
             {Regions.Kenya, "KEN"},
             {Regions.Korea, "KOR"},
             {Regions.Kuwait, "KWT"},
             {Regions.Latvia, "LVA"},
             {Regions.Libanon, "LBN"},
             {Regions.Libya, "LBY"},
             {Regions.Lithuania, "LTU"},
             {Regions.Malaysia, "MYS"},
             {Regions.Netherlands, "NLD"},
             {Regions.NewZealand, "NZL"},
             {Regions.Norway, "NOR"},
             {Regions.Oman, "OMN"},
             {Regions.Poland, "POL"},
             {Regions.Portugal, "PRT"},
             {Regions.Pakistan, "PAK"},
             {Regions.Philippines, "PHL"},
             {Regions.Paraguay, "PRY"},
             {Regions.Qatar, "QAT"},
             {Regions.Romania, "ROU"},
             {Regions.Russia, "RUS"},
             {Regions.Rwanda, "RWA"},
             {Regions.Spain, "ESP"},
             {Regions.SouthAfrica, "ZAF"},
             {Regions.SriLanka, "LKA"},
             {Regions.SaudiArabia, "SAU"},
             {Regions.Sudan, "SDN"},
             {Regions.Sweden, "SWE"},
             {Regions.Tanzania, "TZA"},
             {Regions.Turkey, "TUR"},
             {Regions.Thailand, "THA"},
             {Regions.UAE, "ARE"},
             {Regions.Uganda, "UGA"},
             {Regions.US, "USA"},
             {Regions.UK, "GBR"},
             {Regions.Ukraine, "UKR"},
             {Regions.Uruguay, "URY"},
             {Regions.Vietnam, "VNM"},
             {Regions.Yemen, "YEM"} 
        };

        /// <summary>
        /// Holds 32 lowercase ISO 639-1 language codes, not country codes. Lookups against it are
        /// case-sensitive, so entries must stay lowercase to match lowercase input. Being listed
        /// here says nothing about GetRegionByString: "en", "zh" and "ko" are present but have no
        /// case there and end at its Germany default, while "sv", "da" and "ja" appear in both.
        /// </summary>
        internal static readonly List<string> KnownTwoLetterISOLanguageNamesForRegions = new List<string>()
        {
            "af",
            "ar",
            "da",
            "de",
            "el",
            "en",
            "es",
            "et",
            "fa",
            "fi",
            "fr",
            "he",
            "hu",
            "id",
            "it",
            "ja",
            "ko",
            "lt",
            "lv",
            "nb",
            "nl",
            "pl",
            "pt",
            "ro",
            "ru",
            "sv",
            "th",
            "tr",
            "uk",
            "ur",
            "vi",
            "zh"
        };
        

        /// <summary>
        /// Lowercases the input and matches it against a fixed set of two-letter strings, returning
        /// the matching region. For example "GB" becomes "gb" and yields UK, and "Nn" becomes "nn"
        /// and yields Norway. The keys mix country codes such as "gb" and "us" with language codes
        /// such as "da", "sv", "nb", "nn" and "ja". No case returns Japan, Greenhouse or Undefined.
        /// A null receiver throws a NullReferenceException at the ToLower call, because an
        /// extension method can be invoked on a null string.
        /// </summary>
        public static Regions GetRegionByString(this string twoLetterCountryCode)
        {
            // ToLower uses the current culture, which makes matching ignore case for these ASCII
            // codes. Nothing is trimmed, so " de" does not match "de".
            switch (twoLetterCountryCode.ToLower())
            {
                // Cases are independent, so their order does not affect results, and each key can
                // appear only once because C# rejects duplicate constant case labels.
                case "ar":
                    return Regions.Argentina;
                case "au":
                    return Regions.Australia;
                case "at":
                    return Regions.Austria;
                case "bh":
                    return Regions.Bahrain;
                case "br":
                    return Regions.Brazil;
                case "be":
                    return Regions.Belgium;
                case "bo":
                    return Regions.Bolivia;
                case "ca":
                    return Regions.Canada;
                case "cn":
                    return Regions.China;
                case "cl":
                    return Regions.Chile;
                case "cr":
                    return Regions.CostaRica;
                // Denmark is reached through "da"; "dk" has no case and lands on the default.
                case "da":
                    return Regions.Denmark;
                case "eg":
                    return Regions.Egypt;
                case "ee":
                    return Regions.Estonia;
                // Here "et" selects Ethiopia, while Estonia is reached only through "ee" above.
                case "et":
                    return Regions.Ethiopia;
                case "fr":
                    return Regions.France;
                case "fi":
                    return Regions.Finland;
                case "gr":
                    return Regions.Greece;
                case "de":
                    return Regions.Germany;
                case "gt":
                    return Regions.Guatemala;
                case "hu":
                    return Regions.Hungary;
                case "in":
                    return Regions.India;
                case "id":
                    return Regions.Indonesia;
                case "iq":
                    return Regions.Irak;
                case "il":
                    return Regions.Israel;
                case "it":
                    return Regions.Italy;
                // The only Japanese key gives JapanEnglish; the plain Japan member is never
                // produced by this method.
                case "ja":
                    return Regions.JapanEnglish;
                case "jo":
                    return Regions.Jordan;
                case "ke":
                    return Regions.Kenya;
                case "kr":
                    return Regions.Korea;
                case "kw":
                    return Regions.Kuwait;
                case "lv":
                    return Regions.Latvia;
                case "lt":
                    return Regions.Lithuania;
                case "lb":
                    return Regions.Libanon;
                case "ly":
                    return Regions.Libya;
                case "my":
                    return Regions.Malaysia;
                case "nl":
                    return Regions.Netherlands;
                case "nz":
                    return Regions.NewZealand;
                // Both "nb" and "nn" lead to Norway, so two inputs share one result.
                case "nb":
                    return Regions.Norway;
                case "nn":
                    return Regions.Norway;
                case "om":
                    return Regions.Oman;
                case "pk":
                    return Regions.Pakistan;
                case "ph":
                    return Regions.Philippines;
                case "py":
                    return Regions.Paraguay;
                case "pl":
                    return Regions.Poland;
                case "pt":
                    return Regions.Portugal;
                case "qa":
                    return Regions.Qatar;
                case "ru":
                    return Regions.Russia;
                case "ro":
                    return Regions.Romania;
                case "rw":
                    return Regions.Rwanda;
                case "es":
                    return Regions.Spain;
                case "za":
                    return Regions.SouthAfrica;
                case "lk":
                    return Regions.SriLanka;
                case "sa":
                    return Regions.SaudiArabia;
                case "sd":
                    return Regions.Sudan;
                // "sv" gives Sweden; "se" has no case and falls to the default.
                case "sv":
                    return Regions.Sweden;
                case "tz":
                    return Regions.Tanzania;
                case "tr":
                    return Regions.Turkey;
                case "th":
                    return Regions.Thailand;
                case "ae":
                    return Regions.UAE;
                case "ug":
                    return Regions.Uganda;
                case "us":
                    return Regions.US;
                // Britain is keyed as "gb"; "uk" has no case and returns Germany.
                case "gb":
                    return Regions.UK;
                case "uy":
                    return Regions.Uruguay;
                case "ua":
                    return Regions.Ukraine;
                case "vn":
                    return Regions.Vietnam;
                case "ye":
                    return Regions.Yemen;
                // Every string not matched above returns Germany, including the empty string and
                // three-letter codes like "deu". A Germany result therefore cannot tell "de" apart
                // from unknown input, so callers that need the distinction must check the string
                // themselves.
                default:
                    return Regions.Germany;
            }
        }

        /// <summary>
        /// Performs an exact, case-sensitive membership test against
        /// KnownTwoLetterISOLanguageNamesForRegions. "de" gives true while "DE" gives false, even
        /// though GetRegionByString accepts both. A null argument returns false rather than
        /// throwing, because List.Contains tolerates null, unlike GetRegionByString, which throws
        /// on null.
        /// </summary>
        public static bool ExistTwoLetterISOLanguageNameForRegion(this string twoLetterCountryCode)
        {
            // Contains scans the 32 entries linearly with default string equality, which is
            // ordinal.
            if (KnownTwoLetterISOLanguageNamesForRegions.Contains(twoLetterCountryCode)) return true;
            return false;
        }

        /// <summary>
        /// Returns a representative point for the region as a new RegionGps in decimal degrees,
        /// latitude first. Negative latitude is south and negative longitude is west, as in
        /// Argentina's (-38.416097, -63.616672). Each call allocates a fresh object. Undefined and
        /// Greenhouse both give (0, 0), Japan and JapanEnglish give the same point, and a value
        /// outside the declared members throws. A new enum member must get its own case here, or it
        /// falls to the default and throws.
        /// </summary>
        public static RegionGps ToDefaultGpsCoordinates(this Regions region)
        {
            // This starting value is what Undefined returns, since its case assigns nothing.
            RegionGps defaultGpsCoordinates = new RegionGps(0,0);

            switch (region)
            {
                // Each case overwrites the initial (0, 0) with a latitude, longitude pair and
                // breaks.
                case Regions.Argentina:
                    defaultGpsCoordinates = new RegionGps(-38.416097, -63.616672);
                    break;
                case Regions.Australia:
                    defaultGpsCoordinates = new RegionGps(-25.274398, 133.775136);
                    break;
                case Regions.Austria:
                    defaultGpsCoordinates = new RegionGps(47.516231, 14.550072);
                    break;
                case Regions.Bahrain:
                    defaultGpsCoordinates = new RegionGps(25.930414, 50.637772);
                    break;
                case Regions.Belgium:
                    defaultGpsCoordinates = new RegionGps(50.503887, 4.469936);
                    break;
                case Regions.Bolivia:
                    defaultGpsCoordinates = new RegionGps(-16.290154, -63.588653);
                    break;
                case Regions.Brazil:
                    defaultGpsCoordinates = new RegionGps(-14.235004, -51.925280);
                    break;
                case Regions.Canada:
                    defaultGpsCoordinates = new RegionGps(56.130366, -106.346771);
                    break;
                case Regions.Chile:
                    defaultGpsCoordinates = new RegionGps(-35.675147, -71.542969);
                    break;
                case Regions.China:
                    defaultGpsCoordinates = new RegionGps(35.86166, 104.195397);
                    break;
                case Regions.CostaRica:
                    defaultGpsCoordinates = new RegionGps(9.748917, -83.753428);
                    break;
                case Regions.Denmark:
                    defaultGpsCoordinates = new RegionGps(56.26392, 9.501785);
                    break;
                case Regions.Egypt:
                    defaultGpsCoordinates = new RegionGps(26.820553, 30.802498);
                    break;
                case Regions.Estonia:
                    defaultGpsCoordinates = new RegionGps(58.595272, 25.013607);
                    break;
                case Regions.Ethiopia:
                    defaultGpsCoordinates = new RegionGps(9.145, 40.489673);
                    break;
                case Regions.Finland:
                    defaultGpsCoordinates = new RegionGps(61.92411, 25.748151);
                    break;
                case Regions.France:
                    defaultGpsCoordinates = new RegionGps(46.227638, 2.213749);
                    break;
                case Regions.Germany:
                    defaultGpsCoordinates = new RegionGps(51.165691, 10.451526);
                    break;
                case Regions.Greece:
                    defaultGpsCoordinates = new RegionGps(39.074208, 21.824312);
                    break;
                // Greenhouse is set explicitly to (0, 0), the same as Undefined, so the returned
                // coordinates alone cannot distinguish the two.
                case Regions.Greenhouse:
                    defaultGpsCoordinates = new RegionGps(0, 0);
                    break;
                case Regions.Guatemala:
                    defaultGpsCoordinates = new RegionGps(15.783471, -90.230759);
                    break;
                case Regions.Hungary:
                    defaultGpsCoordinates = new RegionGps(47.162494, 19.503304);
                    break;
                case Regions.India:
                    defaultGpsCoordinates = new RegionGps(20.593684, 78.96288);
                    break;
                case Regions.Indonesia:
                    defaultGpsCoordinates = new RegionGps(-0.789275, 113.921327);
                    break;
                case Regions.Irak:
                    defaultGpsCoordinates = new RegionGps(33.223191, 43.679291);
                    break;
                case Regions.Israel:
                    defaultGpsCoordinates = new RegionGps(31.046051, 34.851612);
                    break;
                case Regions.Italy:
                    defaultGpsCoordinates = new RegionGps(41.87194, 12.56738);
                    break;
                case Regions.Japan:
                    defaultGpsCoordinates = new RegionGps(36.204824, 138.252924);
                    break;
                case Regions.JapanEnglish:
                    defaultGpsCoordinates = new RegionGps(36.204824, 138.252924);
                    break;
                case Regions.Jordan:
                    defaultGpsCoordinates = new RegionGps(30.585164, 36.238414);
                    break;
                case Regions.Kenya:
                    defaultGpsCoordinates = new RegionGps(-0.023559, 37.906193);
                    break;
                case Regions.Korea:
                    defaultGpsCoordinates = new RegionGps(35.907757, 127.766922);
                    break;
                case Regions.Kuwait:
                    defaultGpsCoordinates = new RegionGps(29.31166, 47.481766);
                    break;
                case Regions.Latvia:
                    defaultGpsCoordinates = new RegionGps(56.879635, 24.603189);
                    break;
                case Regions.Libanon:
                    defaultGpsCoordinates = new RegionGps(33.854721, 35.862285);
                    break;
                case Regions.Libya:
                    defaultGpsCoordinates = new RegionGps(26.3351, 17.228331);
                    break;
                case Regions.Lithuania:
                    defaultGpsCoordinates = new RegionGps(55.169438, 23.881275);
                    break;
                case Regions.Malaysia:
                    defaultGpsCoordinates = new RegionGps(4.210484, 101.975766);
                    break;
                case Regions.Netherlands:
                    defaultGpsCoordinates = new RegionGps(52.132633, 5.291266);
                    break;
                case Regions.NewZealand:
                    defaultGpsCoordinates = new RegionGps(-40.900557, 174.885971);
                    break;
                case Regions.Norway:
                    defaultGpsCoordinates = new RegionGps(60.472024, 8.468946);
                    break;
                case Regions.Oman:
                    defaultGpsCoordinates = new RegionGps(21.512583, 55.923255);
                    break;
                case Regions.Pakistan:
                    defaultGpsCoordinates = new RegionGps(30.375321, 69.345116);
                    break;
                case Regions.Paraguay:
                    defaultGpsCoordinates = new RegionGps(-23.442503, -58.443832);
                    break;
                case Regions.Philippines:
                    defaultGpsCoordinates = new RegionGps(12.879721, 121.774017);
                    break;
                case Regions.Poland:
                    defaultGpsCoordinates = new RegionGps(51.919438, 19.145136);
                    break;
                case Regions.Portugal:
                    defaultGpsCoordinates = new RegionGps(39.399872, -8.224454);
                    break;
                case Regions.Qatar:
                    defaultGpsCoordinates = new RegionGps(25.354826, 51.183884);
                    break;
                case Regions.Romania:
                    defaultGpsCoordinates = new RegionGps(45.943161, 24.96676);
                    break;
                case Regions.Russia:
                    defaultGpsCoordinates = new RegionGps(61.52401, 105.318756);
                    break;
                case Regions.Rwanda:
                    defaultGpsCoordinates = new RegionGps(-1.940278, 29.873888);
                    break;
                case Regions.SaudiArabia:
                    defaultGpsCoordinates = new RegionGps(23.885942, 45.079162);
                    break;
                case Regions.SouthAfrica:
                    defaultGpsCoordinates = new RegionGps(-30.559482, 22.937506);
                    break;
                case Regions.Spain:
                    defaultGpsCoordinates = new RegionGps(40.463667, -3.74922);
                    break;
                case Regions.SriLanka:
                    defaultGpsCoordinates = new RegionGps(7.873054, 80.771797);
                    break;
                case Regions.Sudan:
                    defaultGpsCoordinates = new RegionGps(12.862807, 30.217636);
                    break;
                case Regions.Sweden:
                    defaultGpsCoordinates = new RegionGps(60.128161, 18.643501);
                    break;
                case Regions.Tanzania:
                    defaultGpsCoordinates = new RegionGps(-6.369028, 34.888822);
                    break;
                case Regions.Thailand:
                    defaultGpsCoordinates = new RegionGps(15.870032, 100.992541);
                    break;
                case Regions.Turkey:
                    defaultGpsCoordinates = new RegionGps(38.963745, 35.243322);
                    break;
                case Regions.UAE:
                    defaultGpsCoordinates = new RegionGps(23.424076, 53.847818);
                    break;
                case Regions.Uganda:
                    defaultGpsCoordinates = new RegionGps(1.373333, 32.290275);
                    break;
                case Regions.UK:
                    defaultGpsCoordinates = new RegionGps(55.378051, -3.435973);
                    break;
                case Regions.Ukraine:
                    defaultGpsCoordinates = new RegionGps(48.379433, 31.16558);
                    break;
                case Regions.Uruguay:
                    defaultGpsCoordinates = new RegionGps(-32.522779, -55.765835);
                    break;
                case Regions.US:
                    defaultGpsCoordinates = new RegionGps(37.09024, -95.712891);
                    break;
                case Regions.Vietnam:
                    defaultGpsCoordinates = new RegionGps(14.058324, 108.277199);
                    break;
                case Regions.Yemen:
                    defaultGpsCoordinates = new RegionGps(15.552727, 48.516388);
                    break;
                // Undefined needs this empty case: without it the value would reach the default
                // branch and throw instead of returning (0, 0).
                case Regions.Undefined:
                    break;
                default:
                    // Reached by integer casts with no matching member, such as (Regions)999, or
                    // by members added to the enum but not to this switch. The exception names the
                    // parameter "region" and carries the offending value.
                    throw new ArgumentOutOfRangeException("region", region, null);
            }

            // Only reached when no exception was thrown, so the result is never null.
            return defaultGpsCoordinates;
        }

        /// <summary>
        /// Immutable pair of coordinates, because both properties are get-only and set only in the
        /// constructor. It is a class without overridden equality, so two calls for the same region
        /// return distinct objects that compare unequal with ==; compare Latitude and Longitude
        /// instead.
        /// </summary>
        public class RegionGps
        {
            /// <summary>
            /// Takes latitude before longitude, the order used throughout ToDefaultGpsCoordinates,
            /// and stores any double as given.
            /// </summary>
            public RegionGps(double lat, double lng)
            {
                Latitude = lat;
                Longitude = lng;
            }

            /// <summary>
            /// Degrees north of the equator; negative values lie south.
            /// </summary>
            public double Latitude { get; }
            /// <summary>
            /// Degrees east of Greenwich; negative values lie west, as with every region in the
            /// Americas here.
            /// </summary>
            public double Longitude { get; } 
        }
    }
}
