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

        // a unit (FALCON4.UCD): its class table index, name and the class table indexes of its vehicle groups
        public struct UnitClassDataType
        {
            public short Index;
            public char[] Name;
            public short[] VehicleType;
        }

        // a vehicle (FALCON4.VCD); a ship's HighAlt holds the class table index of the objective it carries
        public struct VehicleClassDataType
        {
            public short Index;
            public char[] Name;
            public short HighAlt;
        }

        // a weapon (FALCON4.WCD)
        public struct WeaponClassDataType
        {
            public short Index;
            public char[] Name;
        }

        // a feature (FALCON4.FCD)
        public struct FeatureClassDataType
        {
            public short Index;
            public char[] Name;
        }

        // a feature of an objective (FALCON4.FED): the feature's class table index
        public struct FeatureEntry
        {
            public short Index;
        }

        // an objective (FALCON4.OCD): its features are FeatureEntry FirstFeature on, its point headers PtDataIndex on
        public struct ObjClassDataType
        {
            public char[] Name;
            public byte Features;
            public int FirstFeature;
            public short PtDataIndex;
        }

        // a point list header (FALCON4.PHD): its points in the point table, first on
        public struct PtHeaderDataType
        {
            public int first;
            public int count;
        }

        // a squadron's stores (FALCON4.SSD): the count of each weapon (by weapon table index) and the unlimited flags
        public struct SquadronStoresDataType
        {
            public byte[] Stores;
            public byte infiniteAG;
            public byte infiniteAA;
            public byte infiniteGun;
        }
    }
}
