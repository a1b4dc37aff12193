using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // the racks and rack groups of a rack file (RackTable.LoadRack)
    public class BMSRacks
    {
        public Rack[] Racks;
        public BmsRackGroup[] RackGroups;
    }
}
