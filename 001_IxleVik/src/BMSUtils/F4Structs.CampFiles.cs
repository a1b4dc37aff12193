/*
 * Holds the records for the campaign side files as public fields, with no methods and no checks.
 * Strings start as null and numbers as 0 until something sets them.
 */
namespace BMSUtils
{
    // records MyCamp reads from a campaign's side files (CampObjData.XML, ValidAc.act, InvalidAcTypes.xml, teplanes.lst, teunits.lst, squadron texture sets, off-map airbases)
    public partial class F4Structs
    {
        public struct CampObjData
        {
            public int CampId;
            public string CampName;
            public int OcdIndex;
            /// <summary>
            /// The map position is kept in doubles, while the height and heading are floats.
            /// </summary>
            public double PositionX;
            public double PositionY;
            public float PositionZ;
            public float Heading;
        }

        /// <summary>
        /// An aircraft type given by its Domain, eClass, Type, SubType and Specific fields plus
        /// three Extra fields, with its data index and name.
        /// </summary>
        public struct ValidPlane
        {
            public int Domain;
            public int eClass;
            public int Type;
            public int SubType;
            public int Specific;
            public int Extra_1;
            public int Extra_2;
            public int Extra_3;
            public int DataType;
            public string Name;
        }

        public struct InValidPlane
        {
            public string SqType;
            public int Ct;
        }

        public struct TePlanes
        {
            public int Type;
            public int SubType;
            public int Specific;
            public int UnitSubType;
            public int ID;
            public int text;
            public int UnitIcon;
            public string Name;
        }

        public struct TeUnits
        {
            public int Side;
            public int SubType;
            public int Specific;
            public string Name;
        }

        public struct TeNavalUnits
        {
        }

        public struct SqTexSet
        {
            public int team;
            public int type;
            public int SubType;
            public int Specific;
            public int sq;
            public int tex;
        }

        public struct OffMapAb
        {
            public string Name;
            /// <summary>
            /// Unlike the double position in CampObjData, these coordinates are whole numbers.
            /// </summary>
            public int X;
            public int Y;
            public int Side;
        }

        // a flight callsign's name, by callsign id
        public struct Callsigns
        {
            public string Name;
        }
    }
}
