namespace BMSUtils
{
    public partial class F4Structs
    {
        // Falcon's VU entity type: classInfo_ holds domain, class, type, subtype, specific, owner and two spare bytes
        public struct VuEntityType
        {
            public byte[] classInfo_;
        }

        // an entry of Falcon's class table (FALCON4.CT): its entity type and the index of its data in the unit, vehicle, weapon, feature or objective table
        public struct Falcon4EntityClassType
        {
            public VuEntityType vuClassData;
            public ushort dataType;
        }
    }
}
