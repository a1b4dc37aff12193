namespace BMSLocation
{
    // Falcon's physical constants (phyconst.h) that the position conversions use
    public class clsPhyconst
    {
        public float KM_TO_FT = 3279.98f;

        public float EARTH_RADIUS_FT = 2.09257E+07f;

        public float FT_PER_DEGREE = 6087.0312f * 60f;

        public float DTR = 0.01745329f;

        public float RTD = 57.29578f;
    }
}
