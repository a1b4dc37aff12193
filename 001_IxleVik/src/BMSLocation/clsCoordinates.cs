/*
 * Turns a Falcon sim position, given as feet north and east, into latitude and longitude, and
 * formats those as degrees and decimal minutes. clsCoordinates is filled from a FalconArea or
 * through its public fields. FeetToCoords then picks one of two models: an inverse transverse
 * Mercator on WGS84 when EnableNewTerrain is set and METER_RES is positive, or otherwise a
 * flat-earth conversion built on clsPhyconst's constants. The Position it returns holds unsigned
 * degrees with hemisphere letters, which GetNorthDeg and GetEastDeg render.
 * Location.DistanceBetween is a separate haversine helper that works on the same decimal degrees.
 */
using System;
using System.Globalization;

namespace BMSLocation
{
    // the new terrain's transverse Mercator projection, from its heightmap and NewTerrain\Theater.txt
    public struct TransverseMercatorMeta
    {
        public string theaterName;
        public uint theaterSizeInMeters;
        /// <summary>
        /// Latitude of origin in degrees; its meridian arc is where the projected northing counts
        /// from.
        /// </summary>
        public double centerLat;
        public double centerLon;
        /// <summary>
        /// Central meridian in degrees; the inverse adds the longitude series to it.
        /// </summary>
        public double Meridian;
        /// <summary>
        /// Subtracted from the projected easting before inversion (offsetY likewise from the
        /// northing).
        /// </summary>
        public double offsetX;
        public double offsetY;
        public float HEIGHTMAP_SIZE;
        /// <summary>
        /// Metres per grid unit; FeetToCoords uses the projection only when this is above zero, so
        /// a zeroed struct falls back to flat earth.
        /// </summary>
        public float METER_RES;
        public float GRID_TO_FT;
        /// <summary>
        /// Multiplied with METER_RES to turn sim feet into projected metres.
        /// </summary>
        public float FT_TO_GRID;
        public float GRID_OFFSET;
    }

    // a theater's place on the earth: what clsCoordinates needs to turn its feet into latitude and longitude
    public struct FalconArea
    {
        /// <summary>
        /// Decimal degrees; the flat-earth branch offsets from this origin.
        /// </summary>
        public double FALCON_ORIGIN_LAT;
        public double FALCON_ORIGIN_LONG;
        public double CampW;
        public double CampH;
        /// <summary>
        /// Selects the projection only together with a positive TransverseMercatorMeta.METER_RES.
        /// </summary>
        public bool EnableNewTerrain;
        public TransverseMercatorMeta TransverseMercatorMeta;
    }

    // a latitude and longitude in decimal degrees, with their hemispheres
    public struct Position
    {
        public double Latitude;
        public double Longitude;
        public string NorthSouth;
        public string EastWest;

        public Position(double latitude, double longitude, string northSouth, string eastWest)
        {
            Latitude = latitude;
            Longitude = longitude;
            NorthSouth = northSouth;
            EastWest = eastWest;
        }
    }

    public static class Location
    {
        // great-circle distance in km between two positions in decimal degrees
        public static double DistanceBetween(double lat1, double long1, double lat2, double long2)
        {
            // Haversine: h is the squared sine of half the central angle, and 2·R·asin(√h) gives
            // the arc with R = 6371 km. Example: two points 1° apart on the equator give dLong ≈
            // 0.017453 rad, h ≈ 7.6e-5 and a result of about 111.19 km.
            double dLat = (lat2 - lat1) * Math.PI / 180.0;
            double dLong = (long2 - long1) * Math.PI / 180.0;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * Math.PI / 180.0) * Math.Cos(lat2 * Math.PI / 180.0) * Math.Pow(Math.Sin(dLong / 2), 2);
            return 2 * 6371.0 * Math.Asin(Math.Sqrt(h));
        }
    }

    // Falcon's sim position (feet north and east of the theater's south-west corner) as the latitude and longitude a pilot reads
    public class clsCoordinates
    {
        public double CampW;
        public double CampH;
        public double FALCON_ORIGIN_LAT;
        public double FALCON_ORIGIN_LONG;
        public bool EnableNewTerrain;
        public TransverseMercatorMeta TransverseMercatorMeta;

        /// <summary>
        /// Supplies FT_PER_DEGREE, EARTH_RADIUS_FT, DTR and RTD to the flat-earth branch.
        /// </summary>
        private readonly clsPhyconst P = new clsPhyconst();

        /// <summary>
        /// Leaves every field at its default, so the caller must set the origin and terrain fields
        /// before FeetToCoords, or the flat branch works from latitude 0, longitude 0.
        /// </summary>
        public clsCoordinates()
        {
        }

        public clsCoordinates(FalconArea falconArea)
        {
            FALCON_ORIGIN_LAT = falconArea.FALCON_ORIGIN_LAT;
            FALCON_ORIGIN_LONG = falconArea.FALCON_ORIGIN_LONG;
            CampW = falconArea.CampW;
            CampH = falconArea.CampH;
            EnableNewTerrain = falconArea.EnableNewTerrain;
            TransverseMercatorMeta = falconArea.TransverseMercatorMeta;
        }

        /// <summary>
        /// Returns magnitudes in degrees with hemisphere letters instead of signed degrees.
        /// </summary>
        public Position FeetToCoords(double northFeet, double eastFeet)
        {
            double lat;
            double lon;
            if (EnableNewTerrain && TransverseMercatorMeta.METER_RES > 0)
            {
                InverseTransverseMercator(northFeet, eastFeet, out lat, out lon);
            }
            else
            {
                // Falcon's flat earth, as its ICP shows it: the origin moved by the feet, east scaled by the latitude
                lat = (FALCON_ORIGIN_LAT * P.FT_PER_DEGREE + northFeet) / P.EARTH_RADIUS_FT;
                // The cosine is taken at the shifted latitude, still in radians, not at the
                // origin, so an east offset counts for more degrees of longitude the further the
                // position is from the equator.
                double cosLat = Math.Cos(lat);
                // The origin longitude becomes feet along that parallel, the east offset is added,
                // and dividing by the parallel's radius gives radians again.
                lon = (FALCON_ORIGIN_LONG * P.DTR * P.EARTH_RADIUS_FT * cosLat + eastFeet) / (P.EARTH_RADIUS_FT * cosLat);
                lat *= P.RTD;
                lon *= P.RTD;
            }

            // A negative latitude becomes "S" and a negative longitude "W"; zero counts as north
            // and east.
            return new Position(Math.Abs(lat), Math.Abs(lon), lat < 0 ? "S" : "N", lon < 0 ? "W" : "E");
        }

        // "DD MM.mmm"
        public string GetNorthDeg(Position position)
        {
            return DegreesMinutes(position.Latitude, "00");
        }

        // "DDD MM.mmm"
        public string GetEastDeg(Position position)
        {
            return DegreesMinutes(position.Longitude, "000");
        }

        private static string DegreesMinutes(double degrees, string degreesFormat)
        {
            // Rounds to thousandths of a minute before splitting, so minutes that round up to 60
            // carry into the degrees. Example: 37.5 gives 2,250,000, printed "37 30.000";
            // 37.99999999 rounds to 2,280,000, printed "38 00.000".
            long thousandths = (long)Math.Round(Math.Abs(degrees) * 60000.0);
            // The invariant culture keeps the dot as the decimal separator whatever the thread's
            // culture is.
            return (thousandths / 60000).ToString(degreesFormat, CultureInfo.InvariantCulture) + " " +
                   (thousandths % 60000 / 1000.0).ToString("00.000", CultureInfo.InvariantCulture);
        }

        // the grid's metres less Theater.txt's +x_0/+y_0, inverted on WGS84 about centerLat and the meridian (scale 1, proj's default)
        private void InverseTransverseMercator(double northFeet, double eastFeet, out double lat, out double lon)
        {
            // WGS84 semi-major axis in metres and flattening; e2 is the first eccentricity squared
            // and ep2 the second.
            const double a = 6378137.0;
            const double f = 1 / 298.257223563;
            const double rad = Math.PI / 180.0;
            double e2 = f * (2 - f);
            double ep2 = e2 / (1 - e2);
            // Easting in metres from the central meridian; it enters the series below only through
            // d = x / n.
            double x = eastFeet * TransverseMercatorMeta.FT_TO_GRID * TransverseMercatorMeta.METER_RES - TransverseMercatorMeta.offsetX;
            double y = northFeet * TransverseMercatorMeta.FT_TO_GRID * TransverseMercatorMeta.METER_RES - TransverseMercatorMeta.offsetY;

            // Meridian distance of the footpoint: the arc from the equator to centerLat plus the
            // northing, because y is measured from the origin latitude.
            double m = MeridianArc(TransverseMercatorMeta.centerLat * rad, a, e2) + y;
            // mu is the rectifying latitude for that arc; the series in e1 turns it into phi1, the
            // latitude whose meridian arc equals m.
            double mu = m / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                             + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                             + 151 * Math.Pow(e1, 3) / 96 * Math.Sin(6 * mu)
                             + 1097 * Math.Pow(e1, 4) / 512 * Math.Sin(8 * mu);

            double sin = Math.Sin(phi1);
            double cos = Math.Cos(phi1);
            double tan = Math.Tan(phi1);
            // Curvature terms at the footpoint: n is the prime vertical radius, r the meridian
            // radius, and d the easting scaled by n.
            double c = ep2 * cos * cos;
            double t = tan * tan;
            double w = 1 - e2 * sin * sin;
            double n = a / Math.Sqrt(w);
            double r = a * (1 - e2) / (w * Math.Sqrt(w));
            double d = x / n;

            // Corrects the footpoint latitude down to the point's latitude with even powers of d
            // up to the sixth.
            lat = phi1 - n * tan / r * (d * d / 2
                                        - (5 + 3 * t + 10 * c - 4 * c * c - 9 * ep2) * Math.Pow(d, 4) / 24
                                        + (61 + 90 * t + 298 * c + 45 * t * t - 252 * ep2 - 3 * c * c) * Math.Pow(d, 6) / 720);
            // The longitude difference uses odd powers of d up to the fifth, is divided by
            // cos(phi1) and is added to the central meridian in radians; both results go back to
            // degrees below.
            lon = TransverseMercatorMeta.Meridian * rad + (d - (1 + 2 * t + c) * Math.Pow(d, 3) / 6
                                                           + (5 - 2 * c + 28 * t - 3 * c * c + 8 * ep2 + 24 * t * t) * Math.Pow(d, 5) / 120) / cos;
            lat /= rad;
            lon /= rad;
        }

        /// <summary>
        /// Arc length in metres along the meridian from the equator to phi in radians, as a series
        /// in e2; phi of zero gives zero.
        /// </summary>
        private static double MeridianArc(double phi, double a, double e2)
        {
            double e4 = e2 * e2;
            double e6 = e4 * e2;
            return a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi
                        - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * phi)
                        + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * phi)
                        - 35 * e6 / 3072 * Math.Sin(6 * phi));
        }
    }
}
