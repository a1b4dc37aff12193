using System;
namespace BMSUtils;

public class GroundUnit : Unit
{
    public byte orders;

    public short division;

    public F4Structs.VU_ID aobj;

    protected GroundUnit()
    {
    }

    public GroundUnit(byte[] bytes, ref int offset, int version)
        : base(bytes, ref offset, version)
    {
        int num = offset;
        orders = bytes[num];
        offset += 1;
        num = offset;
        division = BitConverter.ToInt16(bytes, num);
        offset += 2;
        aobj = default(F4Structs.VU_ID);
        num = offset;
        aobj.num_ = BitConverter.ToUInt32(bytes, num);
        offset += 4;
        num = offset;
        aobj.creator_ = BitConverter.ToUInt32(bytes, num);
        offset += 4;
    }
}
