/*
 * Reads a ground unit's fields from a campaign byte buffer: the base constructor consumes the
 * shared unit fields first, then orders (1 byte), division (2 bytes) and aobj (two 4-byte values),
 * advancing offset by 11.
 */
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
        orders = bytes[offset];
        offset += 1;
        division = BitConverter.ToInt16(bytes, offset);
        offset += 2;
        aobj = default(F4Structs.VU_ID);
        aobj.num_ = BitConverter.ToUInt32(bytes, offset);
        offset += 4;
        aobj.creator_ = BitConverter.ToUInt32(bytes, offset);
        offset += 4;
    }
}
