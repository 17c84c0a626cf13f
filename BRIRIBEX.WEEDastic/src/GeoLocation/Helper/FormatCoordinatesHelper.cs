/*
 * Turns signed decimal-degree latitude and longitude into text made of a direction letter, whole
 * degrees, whole minutes and seconds to three decimals. The two public methods pick the hemisphere
 * from the sign and pass the value on as decimal. The shared formatter drops the sign and splits
 * the fraction twice by 60.
 */
using System;

namespace BRIRIBEX.WEEDastic.GeoLocation.Helper
{
    public class FormatCoordinatesHelper
    {
        public const string North = "N";
        public const string East = "E";
        public const string West = "W";
        public const string South = "S";

        public static string LatitudeToString(double value)
        {
            // Negative latitudes count as south, and zero or positive ones as north. Longitude
            // below follows the same rule with west and east.
            var direction = value < 0 ? CoordinateDirection.South : CoordinateDirection.North;
            // The decimal cast keeps the minute and second arithmetic exact in base ten. A NaN or
            // infinite double throws OverflowException here.
            return CoordinateToString((decimal)value, direction);
        }

        public static string LongitudeToString(double value)
        {
            var direction = value < 0 ? CoordinateDirection.West : CoordinateDirection.East;
            return CoordinateToString((decimal)value, direction);
        }

        private static string CoordinateToString(decimal value, CoordinateDirection direction)
        {
            // The sign is dropped because the direction letter already carries it. An input of
            // exactly zero therefore returns an empty string, not "N 0° 0'0.000\"".
            value = Math.Abs(value);
            if (value <= 0)
                return string.Empty;

            var degrees = Math.Truncate(value);

            // Example: 50.7746 gives degrees 50, then 0.7746 * 60 = 46.476, so min is 46, and sec
            // is 0.476 * 60 = 28.56, printed as N 50° 46'28.560".
            value = (value - degrees) * 60;
            var min = Math.Truncate(value);

            var sec = (value - min) * 60;
            return string.Format("{0} {1}° {2}'{3:0.000}\"", DirectionToString(direction), degrees, min, sec);
        }

        private static string DirectionToString(CoordinateDirection direction)
        {
            switch (direction)
            {
                case CoordinateDirection.North:
                    return North;
                case CoordinateDirection.South:
                    return South;
                case CoordinateDirection.West:
                    return West;
                case CoordinateDirection.East:
                    return East;
                default:
                    // Neither public method reaches this branch, because each passes one of the
                    // four handled directions.
                    return string.Empty;
            }
        }
    }
}
