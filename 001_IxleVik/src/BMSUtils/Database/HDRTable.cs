/*
 * Builds an in-memory HDR description of models in two ways: ReadHDRTable parses an existing
 * binary HDR file, and CreateHDRTableNewStyle assembles one from a directory tree with one
 * numbered subdirectory per parent. The binary reader walks a single running offset through
 * fixed-order sections (colors, palettes, textures, LODs, parents), skipping blocks it does not
 * keep. The directory builder calls GetParentData for each numbered subdirectory, which parses a
 * "key = value" text file into one parent record. Neither path keeps state between calls; each
 * call returns a fresh HDR value.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BMSUtils;

public class HDRTable
{
    /// <summary>
    /// Returns a default HDR, with every array null, when the file does not exist; otherwise reads
    /// the whole file into memory and decodes it sequentially, so each section's position depends
    /// on the counts read before it.
    /// </summary>
    public F4Structs.HDR ReadHDRTable(string HDRTableFilePath)
    {
        F4Structs.HDR result;
        if (!File.Exists(HDRTableFilePath))
        {
            result = default(F4Structs.HDR);
        }
        else
        {
            FileStream fsFile = new FileStream(HDRTableFilePath, FileMode.Open, FileAccess.Read);
            // The buffer is one byte longer than the file.
            byte[] arbuf = new byte[checked((int)fsFile.Length + 1)];
            fsFile.Read(arbuf, 0, checked((int)fsFile.Length));
            fsFile.Close();
            int offset = 0;
            F4Structs.HDR hdr = default(F4Structs.HDR);
            // The version word decides whether texture and LOD offsets and sizes are stored as
            // 8-byte or 4-byte values.
            hdr.Version = BitConverter.ToUInt32(arbuf, offset);
            offset = checked(offset + 4);
            bool longOffset = false;
            // The first version value selects 4-byte fields and the second selects 8-byte fields;
            // any other value falls through and keeps 4-byte fields.
            switch (hdr.Version)
            {
                case 50884608u:
                    longOffset = false;
                    break;
                case 50884609u:
                    longOffset = true;
                    break;
            }
            hdr.nColors = BitConverter.ToInt32(arbuf, offset);
            offset = checked(offset + 4);
            hdr.NoDarkColors = BitConverter.ToInt32(arbuf, offset);
            offset = checked(offset + 4);
            // Each color is four consecutive floats (red, green, blue, alpha), 16 bytes per entry.
            Array.Resize(ref hdr.Colors, hdr.nColors);
            int loopTo = checked(hdr.nColors - 1);
            for (int i = 0; i <= loopTo; i = checked(i + 1))
            {
                hdr.Colors[i].Red = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Colors[i].Green = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Colors[i].Blue = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Colors[i].Alpha = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
            }
            // Palettes are not stored; the offset skips 1024 + 8 = 1032 bytes for each one, so
            // three palettes advance it by 3096.
            int num = BitConverter.ToInt32(arbuf, offset);
            offset = checked(offset + 4);
            int numpals = checked(num - 1);
            for (int i = 0; i <= numpals; i = checked(i + 1))
            {
                offset = checked(offset + 1024);
                offset = checked(offset + 8);
            }
            // The texture count is followed by 4 bytes that are skipped.
            int num2 = BitConverter.ToInt32(arbuf, offset);
            offset = checked(offset + 4);
            offset = checked(offset + 4);
            Array.Resize(ref hdr.Textures, num2);
            int numTEx = checked(num2 - 1);
            for (int i = 0; i <= numTEx; i = checked(i + 1))
            {
                // A texture entry takes 8+8+28+2+2 = 48 bytes with long offsets and 4+4+28+2+2 =
                // 40 bytes otherwise; the 28-byte block between size and palID is skipped.
                if (longOffset)
                {
                    hdr.Textures[i].fileOffset = BitConverter.ToInt64(arbuf, offset);
                    offset = checked(offset + 8);
                    hdr.Textures[i].fileSize = BitConverter.ToInt64(arbuf, offset);
                    offset = checked(offset + 8);
                }
                else
                {
                    hdr.Textures[i].fileOffset = BitConverter.ToInt32(arbuf, offset);
                    offset = checked(offset + 4);
                    hdr.Textures[i].fileSize = BitConverter.ToInt32(arbuf, offset);
                    offset = checked(offset + 4);
                }
                offset = checked(offset + 28);
                hdr.Textures[i].palID = BitConverter.ToInt16(arbuf, offset);
                offset = checked(offset + 2);
                hdr.Textures[i].refCount = BitConverter.ToInt16(arbuf, offset);
                offset = checked(offset + 2);
            }
            // 4 bytes are skipped before the LOD count.
            offset = checked(offset + 4);
            int numLod = BitConverter.ToInt32(arbuf, offset);
            offset = checked(offset + 4);
            Array.Resize(ref hdr.Lods, numLod);
            int num3 = checked(numLod - 1);
            for (int i = 0; i <= num3; i = checked(i + 1))
            {
                // The first 12 bytes of each LOD entry are skipped, so an entry is 28 bytes with
                // long offsets and 20 bytes otherwise.
                offset = checked(offset + 12);
                if (longOffset)
                {
                    hdr.Lods[i].fileoffset = BitConverter.ToUInt64(arbuf, offset);
                    offset = checked(offset + 8);
                    hdr.Lods[i].filesize = BitConverter.ToUInt64(arbuf, offset);
                    offset = checked(offset + 8);
                }
                else
                {
                    hdr.Lods[i].fileoffset = BitConverter.ToUInt32(arbuf, offset);
                    offset = checked(offset + 4);
                    hdr.Lods[i].filesize = BitConverter.ToUInt32(arbuf, offset);
                    offset = checked(offset + 4);
                }
            }
            // Parents are stored in two passes: first a fixed 48-byte header for every parent
            // (nine floats, two shorts, four bytes, one int), then all variable-length data.
            int num4 = BitConverter.ToInt32(arbuf, offset);
            offset = checked(offset + 4);
            Array.Resize(ref hdr.Parents, num4);
            int numParent = checked(num4 - 1);
            for (int i = 0; i <= numParent; i = checked(i + 1))
            {
                hdr.Parents[i].radius = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].minX = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].maxX = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].minY = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].maxY = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].minZ = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].maxZ = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].RadarSign = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].IRSign = BitConverter.ToSingle(arbuf, offset);
                offset = checked(offset + 4);
                hdr.Parents[i].nTextureSets = BitConverter.ToInt16(arbuf, offset);
                offset = checked(offset + 2);
                hdr.Parents[i].nDynamicCoords = BitConverter.ToInt16(arbuf, offset);
                offset = checked(offset + 2);
                hdr.Parents[i].nLODs = Buffer.GetByte(arbuf, offset);
                offset = checked(offset + 1);
                hdr.Parents[i].nSwitches = Buffer.GetByte(arbuf, offset);
                offset = checked(offset + 1);
                hdr.Parents[i].nDOFs = Buffer.GetByte(arbuf, offset);
                offset = checked(offset + 1);
                hdr.Parents[i].nSlots = Buffer.GetByte(arbuf, offset);
                offset = checked(offset + 1);
                hdr.Parents[i].Unused = BitConverter.ToInt32(arbuf, offset);
                offset = checked(offset + 4);
            }
            // The second pass must follow the first, because it sizes each parent's arrays from
            // the nSlots, nDynamicCoords and nLODs counts read there; each parent's data is read
            // in the order slots, dynamic coordinates, LODs.
            int numTemp = checked(num4 - 1);
            for (int i = 0; i <= numTemp; i = checked(i + 1))
            {
                // Slots and dynamic coordinates are 12 bytes each (X, Y, Z floats) and LOD entries
                // 8 bytes, so a parent with 2 slots, 1 dynamic coordinate and 3 LODs consumes 24 +
                // 12 + 24 = 60 bytes here.
                Array.Resize(ref hdr.Parents[i].Slot, (int)hdr.Parents[i].nSlots);
                int loopTo14 = checked(hdr.Parents[i].nSlots - 1);
                int j;
                for (j = 0; j <= loopTo14; j = checked(j + 1))
                {
                    hdr.Parents[i].Slot[j].X = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                    hdr.Parents[i].Slot[j].Y = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                    hdr.Parents[i].Slot[j].Z = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                }
                Array.Resize(ref hdr.Parents[i].Dymanic, (int)hdr.Parents[i].nDynamicCoords);
                int loopTo15 = checked(hdr.Parents[i].nDynamicCoords - 1);
                for (j = 0; j <= loopTo15; j = checked(j + 1))
                {
                    hdr.Parents[i].Dymanic[j].X = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                    hdr.Parents[i].Dymanic[j].Y = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                    hdr.Parents[i].Dymanic[j].Z = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                }
                Array.Resize(ref hdr.Parents[i].Lods, (int)hdr.Parents[i].nLODs);
                int loopTo16 = checked(hdr.Parents[i].nLODs - 1);
                for (j = 0; j <= loopTo16; j = checked(j + 1))
                {
                    // The stored LOD value is turned into a number by subtracting one and halving,
                    // so a stored 7 becomes (7 - 1) / 2 = 3.
                    hdr.Parents[i].Lods[j].Nr = checked((int)Math.Round((double)(BitConverter.ToInt32(arbuf, offset) - 1) / 2));
                    offset = checked(offset + 4);
                    hdr.Parents[i].Lods[j].MaxRange = BitConverter.ToSingle(arbuf, offset);
                    offset = checked(offset + 4);
                }
            }
            result = hdr;
        }
        return result;
    }
    /// <summary>
    /// Returns a default HDR when ModelPath has no subdirectories; otherwise sizes Parents to the
    /// number of subdirectories and fills the entries whose slots match a directory name.
    /// </summary>
    public F4Structs.HDR CreateHDRTableNewStyle(string ModelPath)
    {
        DirectoryInfo DirInfo = new DirectoryInfo(ModelPath);
        DirectoryInfo[] SubDirs = DirInfo.GetDirectories();
        F4Structs.HDR result;
        if (SubDirs.Length < 1)
        {
            result = default(F4Structs.HDR);
        }
        else
        {
            F4Structs.HDR NewHDRTable = default(F4Structs.HDR);
            Array.Resize(ref NewHDRTable.Parents, SubDirs.Length);
            // Only the count of subdirectories matters for sizing, not their names, so non-numeric
            // directories still reserve a slot.
            int loopTo = checked(unchecked(SubDirs.Length) - 1);
            for (int i = 0; i <= loopTo; i = checked(i + 1))
            {
                string ParentNumber = SubDirs[i].Name;
                // Directories whose names are numeric and within 0 to count - 1 are used as the
                // parent index; for subdirectories "0", "1" and "x", "x" is skipped and Parents[2]
                // stays default.
                if (Versioned.IsNumeric(ParentNumber))
                {
                    int ParentNr = Conversions.ToInteger(ParentNumber);
                    if (ParentNr >= 0 & ParentNr < SubDirs.Length)
                    {
                        // The subdirectory name is appended directly to ModelPath, so ModelPath
                        // must already end with a path separator.
                        string SubDirPath = ModelPath + ParentNumber + @"\";
                        F4Structs.HdrParent ParentData = GetParentData(SubDirPath);
                        NewHDRTable.Parents[ParentNr] = ParentData;
                    }
                }
            }
            result = NewHDRTable;
        }
        return result;
    }

    /// <summary>
    /// Reads parent.dat in ParentDir line by line and fills one parent record; a missing file
    /// yields a default record, and unknown keys or lines without "=" are ignored.
    /// </summary>
    private F4Structs.HdrParent GetParentData(string ParentDir)
    {
        // Parsing uses en-US formatting with "." as decimal separator so values like "1.5" convert
        // as expected; the culture remains set on the calling thread after return.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
        string filename = ParentDir + "parent.dat";
        F4Structs.HdrParent result;
        if (!File.Exists(filename))
            result = default(F4Structs.HdrParent);
        else
        {
            using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            StreamReader Massives = new StreamReader(fs);
            F4Structs.HdrParent hdrpart = default(F4Structs.HdrParent);
            while (!Massives.EndOfStream)
            {
                string line = Massives.ReadLine();
                line = Strings.Trim(line);
                string Typ = "";
                // The key is the trimmed, lowercased text before the first "=", so "Dimensions =
                // ..." and "dimensions=..." both match; a line with no "=" leaves Typ empty.
                string[] zeilensplit = Strings.Split(line, "=");
                if (zeilensplit.Length > 1)
                {
                    Typ = Strings.Trim(zeilensplit[0]);
                    Typ = Strings.LCase(Typ);
                }

                if (Operators.CompareString(Typ, "dimensions", false) == 0)
                {
                    // IndexOf is zero-based while Strings.Mid is one-based, so adding 2 starts
                    // just after "="; for "dofs = 3", "=" is at index 5, Mid starts at position 7
                    // and returns " 3", trimmed to "3".
                    int start = checked(line.IndexOf("=") + 2);
                    string trimss = Strings.Trim(Strings.Mid(line, start, line.Length));
                    string[] INTStrings = Strings.Split(trimss, " ");
                    // The value must have at least seven space-separated tokens, taken by position
                    // as radius, minX, maxX, minY, maxY, minZ, maxZ; a non-numeric token leaves
                    // that field at zero.
                    if (INTStrings.Length > 6)
                    {
                        if (Versioned.IsNumeric(INTStrings[0]))
                        {
                            hdrpart.radius = Conversions.ToSingle(INTStrings[0]);
                        }

                        if (Versioned.IsNumeric(INTStrings[1]))
                        {
                            hdrpart.minX = Conversions.ToSingle(INTStrings[1]);
                        }

                        if (Versioned.IsNumeric(INTStrings[2]))
                        {
                            hdrpart.maxX = Conversions.ToSingle(INTStrings[2]);
                        }

                        if (Versioned.IsNumeric(INTStrings[3]))
                        {
                            hdrpart.minY = Conversions.ToSingle(INTStrings[3]);
                        }

                        if (Versioned.IsNumeric(INTStrings[4]))
                        {
                            hdrpart.maxY = Conversions.ToSingle(INTStrings[4]);
                        }

                        if (Versioned.IsNumeric(INTStrings[5]))
                        {
                            hdrpart.minZ = Conversions.ToSingle(INTStrings[5]);
                        }

                        if (Versioned.IsNumeric(INTStrings[6]))
                        {
                            hdrpart.maxZ = Conversions.ToSingle(INTStrings[6]);
                        }
                    }
                }
                else if (Operators.CompareString(Typ, "texturesets", false) == 0)
                {
                    int start2 = checked(line.IndexOf("=") + 2);
                    // Only the first token counts for texturesets, switches and dofs; later tokens
                    // are ignored.
                    string[] INTStrings2 = Strings.Split(Strings.Trim(Strings.Mid(line, start2, line.Length)), " ");
                    if (INTStrings2.Length != 0 && Versioned.IsNumeric(INTStrings2[0]))
                    {
                        hdrpart.nTextureSets = Conversions.ToShort(INTStrings2[0]);
                    }
                }
                else if (Operators.CompareString(Typ, "switches", false) == 0)
                {
                    int start3 = checked(line.IndexOf("=") + 2);
                    string[] INTStrings3 = Strings.Split(Strings.Trim(Strings.Mid(line, start3, line.Length)), " ");
                    if (INTStrings3.Length != 0 && Versioned.IsNumeric(INTStrings3[0]))
                    {
                        // Conversions.ToByte throws when the value does not fit in 0..255.
                        hdrpart.nSwitches = Conversions.ToByte(INTStrings3[0]);
                    }
                }
                else if (Operators.CompareString(Typ, "dofs", false) == 0)
                {
                    int start4 = checked(line.IndexOf("=") + 2);
                    string[] INTStrings4 = Strings.Split(Strings.Trim(Strings.Mid(line, start4, line.Length)), " ");
                    if (INTStrings4.Length != 0 && Versioned.IsNumeric(INTStrings4[0]))
                    {
                        hdrpart.nDOFs = Conversions.ToByte(INTStrings4[0]);
                    }
                }
                else if (Operators.CompareString(Typ, "addslot", false) == 0)
                {
                    // Each addslot line appends one slot, in file order, so the slot index equals
                    // the number of preceding addslot lines.
                    if (hdrpart.Slot == null)
                        Array.Resize(ref hdrpart.Slot, 1);
                    else
                        Array.Resize(ref hdrpart.Slot, checked(unchecked(hdrpart.Slot.Length) + 1));
                    int index = checked(unchecked(hdrpart.Slot.Length) - 1);
                    int start5 = checked(line.IndexOf("=") + 2);
                    string[] INTStrings5 = Strings.Split(Strings.Trim(Strings.Mid(line, start5, line.Length)), " ");
                    // The array grows even when the line has fewer than three tokens, but then
                    // nSlots is not updated, so nSlots can end up smaller than Slot.Length.
                    if (INTStrings5.Length > 2)
                    {
                        if (Versioned.IsNumeric(INTStrings5[0]))
                        {
                            hdrpart.Slot[index].X = Conversions.ToSingle(INTStrings5[0]);
                        }

                        if (Versioned.IsNumeric(INTStrings5[1]))
                        {
                            hdrpart.Slot[index].Y = Conversions.ToSingle(INTStrings5[1]);
                        }

                        if (Versioned.IsNumeric(INTStrings5[2]))
                        {
                            hdrpart.Slot[index].Z = Conversions.ToSingle(INTStrings5[2]);
                        }

                        // The checked cast throws an OverflowException once a parent has more than
                        // 255 slots.
                        hdrpart.nSlots = checked((byte)(index + 1));
                    }
                }
                else if (Operators.CompareString(Typ, "addlod", false) == 0)
                {
                    // LODs accumulate the same way as slots: one entry per addlod line, with nLODs
                    // set only when the line has at least two tokens.
                    if (hdrpart.Lods == null)
                        Array.Resize(ref hdrpart.Lods, 1);
                    else
                        Array.Resize(ref hdrpart.Lods, checked(unchecked(hdrpart.Lods.Length) + 1));
                    int Index = checked(unchecked(hdrpart.Lods.Length) - 1);
                    int start6 = checked(line.IndexOf("=") + 2);
                    string[] INTStrings6 = Strings.Split(Strings.Trim(Strings.Mid(line, start6, line.Length)), " ");
                    if (INTStrings6.Length > 1)
                    {
                        // A model file name such as "Model_12.BML" is lowercased and stripped of
                        // "model_" and ".bml", leaving "12" as the LOD number; the second token is
                        // the maximum range.
                        string nrString = Strings.LCase(INTStrings6[0]);
                        nrString = nrString.Replace("model_", "");
                        nrString = nrString.Replace(".bml", "");
                        if (Versioned.IsNumeric(nrString))
                        {
                            hdrpart.Lods[Index].Nr = Conversions.ToInteger(nrString);
                        }

                        if (Versioned.IsNumeric(INTStrings6[1]))
                        {
                            hdrpart.Lods[Index].MaxRange = Conversions.ToSingle(INTStrings6[1]);
                        }

                        hdrpart.nLODs = checked((byte)(Index + 1));
                    }
                }
            }

            // The reader wraps fs, so the stream is closed here after the whole file has been
            // consumed; the using declaration disposes it again on leaving the block.
            fs.Flush();
            fs.Close();
            fs.Dispose();

            result = hdrpart;
        }

        return result;
    }
}
