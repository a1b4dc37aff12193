/*
 * Loads a saved campaign container into MyCamp's shared tables. The file begins with an int32
 * offset to a directory of up to 12 entries, and each entry gives a name, an offset and a size.
 * SortFiles and SortFilesOld walk that directory and pick a reader from the extension of each
 * entry's name. Each section is copied into its own buffer and passed to that reader together with
 * the version held in intFileVer. After the pass, both methods exchange squadron details between
 * SquadronTable and the campaign's SquadInfo, load objectives from a scenario file when none were
 * counted, and rebuild derived lists. A reader failure either retries with another version number,
 * shows a caution and carries on, or clears mission data through ClearMissionData, ClearObd and
 * ClearUnits and stops; CheckSectionRange guards each Array.Copy out of the file buffer.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static BMSUtils.F4Structs;
using BMSUtils;

namespace IxleVik.SolbeRio
{
    public partial class MyCamp
    {
        /// <summary>
        /// Returns without a message when SaveFile does not exist. The whole file is read into one
        /// array, so every directory offset is an index into ReadFile. Entries are handled in
        /// directory order, and some sections depend on earlier ones: the .OBD pass looks
        /// objectives up in ObjectiveTable and reads intObjFileVer, and the .POL pass uses the
        /// length of TeamTable.
        /// </summary>
        private void SortFiles()
        {
            if (File.Exists(SaveFile))
            {
                bool GroupFound = false;
                int szHeader = 0;
                int szTitle = 0;
                int szDelta = 0;
                int I;

                // FileName is a shared field; ReadTe sets it to SaveFile again and reads the file
                // a second time.
                FileName = SaveFile;
                // This equals the file length. The checked conversion throws OverflowException for
                // a file longer than int.MaxValue bytes instead of wrapping to a negative array
                // size.
                int intLenOfArray = checked((int)(new FileInfo(FileName).Length - 1) + 1);
                byte[] ReadFile = new byte[intLenOfArray];
                try
                {
                    // FileStream with only FileMode.Open asks for read and write access, so a
                    // read-only file or one another process holds for writing ends in the catch
                    // below.
                    using (FileStream fs = new FileStream(FileName, FileMode.Open))
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        fs.Read(ReadFile, 0, intLenOfArray);
                        fs.Close();
                        fs.Dispose();
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to open file: " + FileName, "Error");
                    return;
                }

                // The first four bytes give the directory offset. At that offset an int32 entry
                // count follows, capped by Math.Min: a stored count of 15 reads only 12 entries,
                // and a count of 3 reads 3.
                int pntr = BitConverter.ToInt32(ReadFile, 0);
                int maxnr = Math.Min(BitConverter.ToInt32(ReadFile, pntr), 12);
                pntr += 4;

                byte[] campData = null;
                // Each directory entry holds one length byte, that many name bytes decoded with
                // Encoding.Default, a uint32 section offset and a uint32 section size. For a
                // 5-byte name the entry spans 1 + 5 + 4 + 4 = 14 bytes, so pntr advances by 14 on
                // that turn.
                for (I = 0; I <= maxnr - 1; I++)
                {
                    // Stops early when the directory runs to the end of the file, even if fewer
                    // than maxnr entries have been handled.
                    if (pntr >= ReadFile.Length)
                    {
                        break;
                    }

                    byte nameLength = ReadFile[pntr];
                    pntr += 1;
                    string fName = Encoding.Default.GetString(ReadFile, pntr, nameLength);
                    pntr += nameLength;
                    // fPointer is an absolute offset into ReadFile. fSize is used only by the
                    // .TEA, .EVT, .POL and .PST branches; the others read their lengths from the
                    // section itself.
                    uint fPointer = BitConverter.ToUInt32(ReadFile, pntr);
                    pntr += 4;
                    uint fSize = BitConverter.ToUInt32(ReadFile, pntr);
                    pntr += 4;
                    // An empty name would make the FileInfo constructor throw ArgumentException.
                    // The substitute name has no extension that matches the checks below, so the
                    // entry is skipped.
                    if (fName.Length == 0)
                    {
                        fName = "Error";
                    }

                    // Only the extension is used. The checks below are separate ifs rather than
                    // else-ifs, but the extensions all differ, so at most one matches.
                    // Upper-casing makes the match ignore case, and CompareString with false does
                    // a binary comparison that returns 0 on equality.
                    FileInfo fx = new FileInfo(fName);
                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".TE", false) == 0)
                    {
                        try
                        {
                            // ReadTe finds its data through EmbeddedFileInfoTabel and reads the
                            // file itself, so it ignores fPointer and fSize. Any exception from it
                            // clears campaign, delta and unit data and ends the load.
                            ReadTe();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read TE data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".CMP", false) == 0)
                    {
                        // A .CMP section starts with the compressed length and then the
                        // uncompressed length, both int32, followed by the compressed bytes. The
                        // range check and the copy start after those 8 header bytes.
                        int intPointer = checked((int)fPointer);
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        int intUncomplen = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        CheckSectionRange(ReadFile, intPointer, intBuffer);
                        // The buffer is one byte longer than the data copied into it, and that
                        // extra byte stays zero.
                        byte[] CampBuffer = new byte[intBuffer + 1];
                        Array.Copy(ReadFile, intPointer, CampBuffer, 0, intBuffer);
                        // Lzss.Decompress is given the expected output length. A length mismatch
                        // is reported below, but parsing still goes ahead with whatever came back.
                        campData = Lzss.Decompress(CampBuffer, intUncomplen);

                        try
                        {
                            if (campData.Length != intUncomplen)
                            {
                                MessageBox.Show("Error uncompressing Campaing data");
                            }
                            // If parsing at intFileVer throws, the same data is parsed again as
                            // version 100, and the caution is shown after that second attempt.
                            ReadCampaign(campData, intFileVer);
                        }
                        catch (Exception)
                        {
                            ReadCampaign(campData, 100);
                            MessageBox.Show("Could not read Campaign data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                        }
                        // SetTheater(false) runs after the campaign data, whichever of the two
                        // parses produced it.
                        SetTheater(false);

                        // CancelLoad is checked only at this point, after SetTheater. When it is
                        // set, the remaining entries and all the post-processing below are
                        // skipped.
                        if (CancelLoad)
                        {
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".OBJ", false) == 0)
                    {
                        // An .OBJ section opens with an int16 objective count, an int32 header
                        // size and an int32 data length, 2 + 4 + 4 = 10 bytes in all.
                        ObjNr = 0;
                        int intPointer = checked((int)fPointer);
                        int intMaxobjective = BitConverter.ToInt16(ReadFile, intPointer);
                        intPointer += 2;
                        szHeader = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;

                        // Array.Resize keeps existing elements up to the new count and pads any
                        // added ones with defaults.
                        Array.Resize(ref ObjectiveTable, intMaxobjective);

                        // The copy takes the data length plus the 10 header bytes, starting at
                        // fPointer, so ReadObjFile parses from StartPoint 0 with the header
                        // included. The length is computed in long for the check.
                        CheckSectionRange(ReadFile, fPointer, (long)intBuffer + 10);
                        byte[] ObjBuffer = new byte[intBuffer + 10 + 1];
                        Array.Copy(ReadFile, fPointer, ObjBuffer, 0, intBuffer + 10);
                        int StartPoint = 0;
                        try
                        {
                            ReadObjFile(ObjBuffer, intFileVer, StartPoint);
                            // intObjFileVer changes only when the objective parse succeeds, and
                            // the .OBD branch reads it later.
                            intObjFileVer = intFileVer;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Objective data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                        // When intObjFileVer is 107 or more, each objective's status array is
                        // sized to the feature count of its class. entityType minus 100 indexes
                        // classTableEntries, and that entry's dataType indexes ObjectDataEntries.
                        // Example: entityType 130 gives class index 30; with 4 features and
                        // numStatuses 6, numStatuses becomes 4 and fstatus is cut to 4 elements,
                        // while 8 features would grow it with default entries. Out-of-range
                        // indices leave the objective unchanged.
                        if (intObjFileVer >= 107)
                        {
                            for (int J = 0; J <= ObjectiveTable.Length - 1; J++)
                            {
                                int eType = ObjectiveTable[J].entityType - 100;
                                // The non-short-circuit & evaluates both comparisons, but neither
                                // can throw, so the result matches &&.
                                if ((eType >= 0) & (eType < classTableEntries.Length))
                                {
                                    int dataType = classTableEntries[eType].dataType;
                                    if ((dataType >= 0) & (dataType < ObjectDataEntries.Length))
                                    {
                                        int features = ObjectDataEntries[dataType].Features;
                                        if (features != ObjectiveTable[J].numStatuses)
                                        {
                                            // The checked cast throws OverflowException for a
                                            // feature count above 255.
                                            ObjectiveTable[J].numStatuses = checked((byte)features);
                                            Array.Resize(ref ObjectiveTable[J].fstatus, features);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".OBD", false) == 0)
                    {
                        // An .OBD section's header is an int32 data length, an int16 delta count
                        // and an int32 size, 10 bytes in all. ObjectiveDeltaTable is sized to that
                        // count before reading.
                        ObdNr = 0;
                        int intPointer = checked((int)fPointer);
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);

                        intPointer += 4;
                        int tmpMaxnr = BitConverter.ToInt16(ReadFile, intPointer);
                        intPointer += 2; // maxobjdelta
                        szDelta = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;

                        // locate required fileblock and store size
                        int emb_id = GetEmbNr(".obd");
                        // The copy length comes from the .obd entry's FileSizeBytes in
                        // EmbeddedFileInfoTabel, not from the section's data length, and the range
                        // check uses that same length.
                        int eof_point = checked((int)EmbeddedFileInfoTabel[emb_id].FileSizeBytes);

                        Array.Resize(ref ObjectiveDeltaTable, tmpMaxnr);
                        CheckSectionRange(ReadFile, fPointer, eof_point);
                        byte[] OdbBuffer = new byte[intBuffer + 10 + 1];
                        Array.Copy(ReadFile, fPointer, OdbBuffer, 0, eof_point);
                        try
                        {
                            // When this parse fails, only the delta table is cleared and the load
                            // continues.
                            ReadObdFile(OdbBuffer, intFileVer, tmpMaxnr);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read ObjectiveDelta data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearObd();
                        }
                        // This applies the same feature-count sizing as for objectives, gated on
                        // intObjFileVer from the .OBJ branch. Each delta finds its objective by id
                        // through GetObjNr; a result of -1 leaves eType at -1, so that delta is
                        // skipped. The lookup uses whatever ObjectiveTable holds at this point, so
                        // it relies on an .OBJ entry earlier in the directory.
                        if (intObjFileVer >= 107)
                        {
                            for (int J = 0; J <= ObjectiveDeltaTable.Length - 1; J++)
                            {
                                VU_ID objId = ObjectiveDeltaTable[J].id;
                                int objNr = GetObjNr(objId);
                                int eType = -1;
                                if (objNr != -1)
                                {
                                    eType = ObjectiveTable[objNr].entityType - 100;
                                }

                                if ((eType >= 0) & (eType < classTableEntries.Length))
                                {
                                    int dataType = classTableEntries[eType].dataType;
                                    if ((dataType >= 0) & (dataType < ObjectDataEntries.Length))
                                    {
                                        int features = ObjectDataEntries[dataType].Features;
                                        if (features != ObjectiveDeltaTable[J].numFstatus)
                                        {
                                            ObjectiveDeltaTable[J].numFstatus = checked((byte)features);
                                            Array.Resize(ref ObjectiveDeltaTable[J].fStatus, features);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".UNI", false) == 0)
                    {
                        // A .UNI section's 10-byte header is an int32 data length, an int16 unit
                        // count and an int32 size, and the copy again includes the header.
                        int intPointer = checked((int)fPointer);
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        int intMaxUnit = BitConverter.ToInt16(ReadFile, intPointer);
                        intPointer += 2;
                        szTitle = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        CheckSectionRange(ReadFile, fPointer, (long)intBuffer + 10);
                        byte[] UniBuffer = new byte[intBuffer + 10 + 1];
                        Array.Copy(ReadFile, fPointer, UniBuffer, 0, intBuffer + 10);
                        int tmpintFileVer = intFileVer;
                        bool TryFailed;
                        try
                        {
                            // ConversionMode selects prevClassTableEntries instead of
                            // classTableEntries as the class table used for unit parsing.
                            if (ConversionMode)
                            {
                                ReadUniFile(prevClassTableEntries, intFileVer, UniBuffer, GroupFound);
                            }
                            else
                            {
                                ReadUniFile(classTableEntries, intFileVer, UniBuffer, GroupFound);
                            }
                            TryFailed = false;
                        }
                        catch (Exception)
                        {
                            // After a failure at intFileVer, the retries start from maxFileVer,
                            // not from intFileVer minus one.
                            ClearUnits();
                            tmpintFileVer = maxFileVer;
                            TryFailed = true;
                        }
                        // Each failed attempt clears the units and lowers the version by one,
                        // jumping from 99 straight to 73 and giving up at 72. With maxFileVer 102
                        // the attempts are 102, 101, 100 and then 73. A failure at 73 shows the
                        // caution and leaves units cleared, and the load goes on either way.
                        while (TryFailed)
                        {
                            try
                            {
                                if (ConversionMode)
                                {
                                    ReadUniFile(prevClassTableEntries, tmpintFileVer, UniBuffer, GroupFound);
                                }
                                else
                                {
                                    ReadUniFile(classTableEntries, tmpintFileVer, UniBuffer, GroupFound);
                                }
                                TryFailed = false;
                            }
                            catch (Exception)
                            {
                                ClearUnits();

                                tmpintFileVer = tmpintFileVer - 1;
                                if (tmpintFileVer == 99)
                                {
                                    tmpintFileVer = 73;
                                }
                                if (tmpintFileVer == 72)
                                {
                                    MessageBox.Show("Could not read Unit data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                                    break;
                                }
                            }
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".TEA", false) == 0)
                    {
                        // The remaining sections use the size from the directory entry rather than
                        // an in-section header. Each buffer again has one spare zero byte at the
                        // end.
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] TeamBuffer = new byte[checked((int)fSize + 1)];
                        Array.Copy(ReadFile, fPointer, TeamBuffer, 0, fSize);
                        bool forcereadTeamdata = false;
                        // Team data is tried at intFileVer and then at intFileVer minus one. Only
                        // when both fail are the mission tables cleared and the load stopped;
                        // CorrectTeaName runs after either success.
                        try
                        {
                            ReadTea(TeamBuffer, intFileVer);
                        }
                        catch (Exception)
                        {
                            forcereadTeamdata = true;
                        }
                        if (forcereadTeamdata)
                        {
                            try
                            {
                                ReadTea(TeamBuffer, intFileVer - 1);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Could not read Team data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                                ClearMissionData();
                                ClearObd();
                                ClearUnits();
                                return;
                            }
                        }
                        CorrectTeaName();
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".EVT", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] EvtBuffer = new byte[checked((int)fSize + 1)];

                        Array.Copy(ReadFile, fPointer, EvtBuffer, 0, fSize);
                        try
                        {
                            // When this parse fails, a caution is shown and the load ends without
                            // clearing any tables already filled.
                            ReadEvt(EvtBuffer, intFileVer);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Event data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".POL", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] PolBuffer = new byte[checked((int)fSize + 1)];
                        Array.Copy(ReadFile, fPointer, PolBuffer, 0, fSize);
                        // ReadPolitical receives the number of teams read so far, or 8 when
                        // TeamTable is empty, so a .TEA entry earlier in the directory decides
                        // this value.
                        int TeamTableLenght = 8;
                        if (TeamTable.Length != 0)
                        {
                            TeamTableLenght = TeamTable.Length;
                        }
                        try
                        {
                            ReadPolitical(PolBuffer, intFileVer, TeamTableLenght);
                        }
                        catch (Exception)
                        {
                            // A political failure only shows the caution, and the loop moves on to
                            // the next entry.
                            MessageBox.Show("Could not read Political data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".PST", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] PstBuffer = new byte[checked((int)fSize + 1)];
                        Array.Copy(ReadFile, fPointer, PstBuffer, 0, fSize);
                        try
                        {
                            // A failure here clears campaign, delta and unit data and stops, in
                            // the same way as objective and team failures.
                            ReadPst(PstBuffer, intFileVer);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Persistant data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                    }
                }
                // Squadron data is exchanged only when MinorPart is at least 35, intFileVer is at
                // least 102 and SquadInfo is not empty. campId and flags go from SquadronTable
                // into SquadInfo, while the name and texSet go the other way. Squadrons whose id
                // GetSquadNrinInfoTable maps outside SquadInfo are left unchanged.
                if (((MinorPart >= 35) & (intFileVer >= 102)) && (CampaignTable[0].SquadInfo.Length != 0))
                {
                    for (I = 0; I <= SquadronTable.Length - 1; I++)
                    {
                        int nr = GetSquadNrinInfoTable(SquadronTable[I].id);
                        if ((nr >= 0) & (nr < CampaignTable[0].SquadInfo.Length))
                        {
                            if (CampaignTable[0].SquadInfo[nr].campId != SquadronTable[I].campId)
                            {
                                CampaignTable[0].SquadInfo[nr].campId = SquadronTable[I].campId;
                            }
                            if (CampaignTable[0].SquadInfo[nr].flags != SquadronTable[I].unit_flags)
                            {
                                CampaignTable[0].SquadInfo[nr].flags = SquadronTable[I].unit_flags;
                            }
                            SquadronTable[I].squadronName = new string(CampaignTable[0].SquadInfo[nr].squadronName);
                            SquadronTable[I].texSet = CampaignTable[0].SquadInfo[nr].texSet;
                        }
                    }
                }

                // When ObjNr is still zero, objectives are loaded from campaigndir plus the
                // scenario name plus the save file's extension, with spaces removed and .trn
                // mapped to .tac. For a save x.trn and scenario s this reads campaigndir +
                // "s.tac". The .trn test is case-sensitive.
                if (ObjNr == 0)
                {
                    string tmpexten = System.IO.Path.GetExtension(SaveFile);
                    tmpexten = tmpexten.Replace(" ", "");
                    if (Operators.CompareString(tmpexten, ".trn", false) == 0)
                    {
                        tmpexten = ".tac";
                    }
                    ReadObjectives(campaigndir + CampaignTable[0].Scenario + tmpexten);
                }
                // These derived lists are rebuilt only after every section and the objective
                // fallback are in place.
                RebuildPowerStationList();
                BuildDivisionData();

                FillCamo();
                string Day = L.GetDay(CampaignTable[0].CurrentTime);
                string Hr = L.GetHour(CampaignTable[0].CurrentTime);
                string Min = L.GetMin(CampaignTable[0].CurrentTime);
                string Sec = L.GetSec(CampaignTable[0].CurrentTime);
            }
        }

        /// <summary>
        /// Uses the same directory walk and section layouts as SortFiles but handles failures
        /// differently. Campaign data falls back to version 100 without a caution, unit data is
        /// retried once at intFileVer plus one, and an .OBD failure clears all mission data and
        /// stops. There is no CancelLoad check, no sizing of status arrays to class feature counts,
        /// and intObjFileVer is left as it was.
        /// </summary>
        private void SortFilesOld()
        {
            if (File.Exists(SaveFile))
            {
                bool GroupFound = false;
                int szHeader = 0;
                int szTitle = 0;
                int szDelta = 0;
                int I;

                FileName = SaveFile;
                int intLenOfArray = checked((int)(new FileInfo(FileName).Length - 1) + 1);
                byte[] ReadFile = new byte[intLenOfArray];
                try
                {
                    using (FileStream fs = new FileStream(FileName, FileMode.Open))
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        fs.Read(ReadFile, 0, intLenOfArray);
                        fs.Close();
                        fs.Dispose();
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to open file: " + FileName, "Error");
                    return;
                }

                int pntr = BitConverter.ToInt32(ReadFile, 0);
                int maxnr = Math.Min(BitConverter.ToInt32(ReadFile, pntr), 12);
                pntr += 4;

                byte[] campData = null;
                for (I = 0; I <= maxnr - 1; I++)
                {
                    if (pntr >= ReadFile.Length)
                    {
                        break;
                    }

                    byte nameLength = ReadFile[pntr];
                    pntr += 1;
                    string fName = Encoding.Default.GetString(ReadFile, pntr, nameLength);
                    pntr += nameLength;
                    uint fPointer = BitConverter.ToUInt32(ReadFile, pntr);
                    pntr += 4;
                    uint fSize = BitConverter.ToUInt32(ReadFile, pntr);
                    pntr += 4;
                    if (fName.Length == 0)
                    {
                        fName = "Error";
                    }

                    FileInfo fx = new FileInfo(fName);
                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".TE", false) == 0)
                    {
                        try
                        {
                            ReadTe();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read TE data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".CMP", false) == 0)
                    {
                        int intPointer = checked((int)fPointer);
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        int intUncomplen = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        CheckSectionRange(ReadFile, intPointer, intBuffer);
                        byte[] CampBuffer = new byte[intBuffer + 1];
                        Array.Copy(ReadFile, intPointer, CampBuffer, 0, intBuffer);
                        // The decompressed length is not compared with intUncomplen here.
                        campData = Lzss.Decompress(CampBuffer, intUncomplen);

                        try
                        {
                            ReadCampaign(campData, intFileVer);
                        }
                        catch (Exception)
                        {
                            ReadCampaign(campData, 100);
                        }

                        SetTheater(false);
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".OBJ", false) == 0)
                    {
                        ObjNr = 0;
                        int intPointer = checked((int)fPointer);
                        int intMaxobjective = BitConverter.ToInt16(ReadFile, intPointer);
                        intPointer += 2;
                        szHeader = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;

                        Array.Resize(ref ObjectiveTable, intMaxobjective);

                        CheckSectionRange(ReadFile, fPointer, (long)intBuffer + 10);
                        byte[] ObjBuffer = new byte[intBuffer + 10 + 1];
                        Array.Copy(ReadFile, fPointer, ObjBuffer, 0, intBuffer + 10);
                        int StartPoint = 0;
                        try
                        {
                            ReadObjFile(ObjBuffer, intFileVer, StartPoint);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Objective data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".OBD", false) == 0)
                    {
                        ObdNr = 0;
                        int intPointer = checked((int)fPointer);
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);

                        intPointer += 4;
                        int tmpMaxnr = BitConverter.ToInt16(ReadFile, intPointer);
                        intPointer += 2; // maxobjdelta
                        szDelta = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;

                        // locate required fileblock and store size
                        int emb_id = GetEmbNr(".obd");
                        int eof_point = checked((int)EmbeddedFileInfoTabel[emb_id].FileSizeBytes);

                        Array.Resize(ref ObjectiveDeltaTable, tmpMaxnr);
                        CheckSectionRange(ReadFile, fPointer, eof_point);
                        byte[] OdbBuffer = new byte[intBuffer + 10 + 1];
                        Array.Copy(ReadFile, fPointer, OdbBuffer, 0, eof_point);
                        try
                        {
                            // Here a delta failure also clears campaign, objective and unit data
                            // and returns, unlike in SortFiles.
                            ReadObdFile(OdbBuffer, intFileVer, tmpMaxnr);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read ObjectiveDelta data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".UNI", false) == 0)
                    {
                        int intPointer = checked((int)fPointer);
                        int intBuffer = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        int intMaxUnit = BitConverter.ToInt16(ReadFile, intPointer);
                        intPointer += 2;
                        szTitle = BitConverter.ToInt32(ReadFile, intPointer);
                        intPointer += 4;
                        CheckSectionRange(ReadFile, fPointer, (long)intBuffer + 10);
                        byte[] UniBuffer = new byte[intBuffer + 10 + 1];
                        Array.Copy(ReadFile, fPointer, UniBuffer, 0, intBuffer + 10);

                        try
                        {
                            if (ConversionMode)
                            {
                                ReadUniFile(prevClassTableEntries, intFileVer, UniBuffer, GroupFound);
                            }
                            else
                            {
                                ReadUniFile(classTableEntries, intFileVer, UniBuffer, GroupFound);
                            }
                        }
                        catch (Exception)
                        {
                            // Units are cleared and parsed once more at intFileVer plus one. If
                            // that attempt also fails, the caution is shown and the remaining
                            // entries are still processed.
                            try
                            {
                                ClearUnits();
                                if (ConversionMode)
                                {
                                    ReadUniFile(prevClassTableEntries, intFileVer + 1, UniBuffer, GroupFound);
                                }
                                else
                                {
                                    ReadUniFile(classTableEntries, intFileVer + 1, UniBuffer, GroupFound);
                                }
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Could not read Unit data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            }
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".TEA", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] TeamBuffer = new byte[checked((int)fSize + 1)];
                        Array.Copy(ReadFile, fPointer, TeamBuffer, 0, fSize);
                        bool forcereadTeamdata = false;
                        try
                        {
                            ReadTea(TeamBuffer, intFileVer);
                        }
                        catch (Exception)
                        {
                            forcereadTeamdata = true;
                        }
                        if (forcereadTeamdata)
                        {
                            try
                            {
                                ReadTea(TeamBuffer, intFileVer - 1);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Could not read Team data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                                ClearMissionData();
                                ClearObd();
                                ClearUnits();
                                return;
                            }
                        }
                        CorrectTeaName();
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".EVT", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] EvtBuffer = new byte[checked((int)fSize + 1)];

                        Array.Copy(ReadFile, fPointer, EvtBuffer, 0, fSize);
                        try
                        {
                            ReadEvt(EvtBuffer, intFileVer);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Event data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            return;
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".POL", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] PolBuffer = new byte[checked((int)fSize + 1)];
                        Array.Copy(ReadFile, fPointer, PolBuffer, 0, fSize);
                        int TeamTableLenght = 8;
                        if (TeamTable.Length != 0)
                        {
                            TeamTableLenght = TeamTable.Length;
                        }
                        try
                        {
                            ReadPolitical(PolBuffer, intFileVer, TeamTableLenght);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Political data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                        }
                    }

                    if (Operators.CompareString(fx.Extension.ToUpperInvariant(), ".PST", false) == 0)
                    {
                        CheckSectionRange(ReadFile, fPointer, fSize);
                        byte[] PstBuffer = new byte[checked((int)fSize + 1)];
                        Array.Copy(ReadFile, fPointer, PstBuffer, 0, fSize);
                        try
                        {
                            ReadPst(PstBuffer, intFileVer);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Could not read Persistant data\r\nYour mission might be corrupted", "Caution", MessageBoxButtons.OK);
                            ClearMissionData();
                            ClearObd();
                            ClearUnits();
                            return;
                        }
                    }
                }

                if (((MinorPart >= 35) & (intFileVer >= 102)) && (CampaignTable[0].SquadInfo.Length != 0))
                {
                    for (I = 0; I <= SquadronTable.Length - 1; I++)
                    {
                        int nr = GetSquadNrinInfoTable(SquadronTable[I].id);
                        if ((nr >= 0) & (nr < CampaignTable[0].SquadInfo.Length))
                        {
                            if (CampaignTable[0].SquadInfo[nr].campId != SquadronTable[I].campId)
                            {
                                CampaignTable[0].SquadInfo[nr].campId = SquadronTable[I].campId;
                            }
                            if (CampaignTable[0].SquadInfo[nr].flags != SquadronTable[I].unit_flags)
                            {
                                CampaignTable[0].SquadInfo[nr].flags = SquadronTable[I].unit_flags;
                            }
                            SquadronTable[I].squadronName = new string(CampaignTable[0].SquadInfo[nr].squadronName);
                            SquadronTable[I].texSet = CampaignTable[0].SquadInfo[nr].texSet;
                        }
                    }
                }

                if (ObjNr == 0)
                {
                    string tmpexten = System.IO.Path.GetExtension(SaveFile);
                    tmpexten = tmpexten.Replace(" ", "");
                    if (Operators.CompareString(tmpexten, ".trn", false) == 0)
                    {
                        tmpexten = ".tac";
                    }
                    ReadObjectives(campaigndir + CampaignTable[0].Scenario + tmpexten);
                }
                RebuildPowerStationList();
                BuildDivisionData();

                FillCamo();
                string Day = L.GetDay(CampaignTable[0].CurrentTime);
                string Hr = L.GetHour(CampaignTable[0].CurrentTime);
                string Min = L.GetMin(CampaignTable[0].CurrentTime);
                string Sec = L.GetSec(CampaignTable[0].CurrentTime);
            }
        }

        /// <summary>
        /// Finds the last EmbeddedFileInfoTabel entry whose Ext is exactly ".te", reads the whole
        /// of SaveFile again and decodes text starting at that entry's FileOffset. For a .tac or
        /// .trn save with no such entry, it shows a message and returns. Both extension comparisons
        /// are case-sensitive.
        /// </summary>
        private void ReadTe()
        {
            int tmpTenr = -1;
            int I;

            // The loop does not stop at a match, so when there are several .te entries the last
            // one wins.
            for (I = 0; I <= numEmbeddedFiles - 1; I++)
            {
                if (Operators.CompareString(EmbeddedFileInfoTabel[I].Ext, ".te", false) == 0)
                {
                    tmpTenr = I;
                }
            }
            string exten = Path.GetExtension(SaveFile);
            if (((Operators.CompareString(exten, ".tac", false) == 0) | (Operators.CompareString(exten, ".trn", false) == 0)) && (tmpTenr == -1))
            {
                MessageBox.Show("No .Te file found");
                return;
            }
            else
            {
                int pntr = checked((int)EmbeddedFileInfoTabel[tmpTenr].FileOffset);
                int Lent = checked((int)EmbeddedFileInfoTabel[tmpTenr].FileSizeBytes);

                FileName = SaveFile;

                // The file is checked again here because this method can be called on its own,
                // apart from SortFiles.
                if (!File.Exists(FileName))
                {
                    MessageBox.Show("File not found: " + FileName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                byte[] ReadFile = new byte[checked((int)(new FileInfo(FileName).Length - 1) + 1)];

                try
                {
                    using (FileStream fs = new FileStream(FileName, FileMode.Open))
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        fs.Read(ReadFile, 0, ReadFile.Length);
                        fs.Close();
                        fs.Dispose();
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to open file: " + FileName, "Error");
                    return;
                }

                // Decodes the recorded size plus up to 100 extra bytes, capped at the end of the
                // file. With FileOffset 900, size 50 and a 1000-byte file, Math.Min(150, 100)
                // gives 100 bytes.
                string aText = Encoding.Default.GetString(ReadFile, pntr, Math.Min(Lent + 100, ReadFile.Length - pntr));

                char aNewline = '\n';
                char aFormfeed = '\v';
                char aBadChar = '?';
                char aOurChar = '\u00A0';

                // Line feeds, vertical tabs ('\v') and question marks all become U+00A0 before the
                // text is trimmed with Strings.Trim.
                aText = aText.Replace(aNewline, aOurChar);
                aText = aText.Replace(aFormfeed, aOurChar);
                aText = aText.Replace(aBadChar, aOurChar);

                aText = Strings.Trim(aText);

                int ColonPos = 1;
                bool First = true;
                bool bTextchangedlen = false;
                int aTextlenth = aText.Length;
                I = 1;

                // Scans one character at a time with 1-based positions through Strings.Mid. The
                // first colon is passed over; ColonPos ends at the position of the last colon
                // after it, and bTextchangedlen becomes true once a second colon is seen. For
                // "a:b:c" the colon at 2 is skipped and ColonPos becomes 4.
                while (I <= aTextlenth)
                {
                    if (Operators.CompareString(Conversions.ToString(Conversions.ToChar(Strings.Mid(aText, I, 1))), ":", false) == 0)
                    {
                        if (First)
                        {
                            First = false;
                        }
                        else
                        {
                            if (!bTextchangedlen)
                            {
                                bTextchangedlen = true;
                            }
                            ColonPos = I;
                        }
                    }
                    I += 1;
                }
            }
        }

        /// <summary>
        /// Resets the campaign record and the objective, objective-data, political, team-info,
        /// event, team and persistent tables, along with the ObjNr, PolNR and EvtNR counters, and
        /// calls ClearObd, ClearUnits and ClearSquardonInfoTable. CampaignTable keeps its length,
        /// but element 0 is emptied of squadrons and then set back to its default with Array.Clear.
        /// </summary>
        private void ClearMissionData()
        {
            if (CampaignTable.Length != 0)
            {
                Array.Resize(ref CampaignTable[0].SquadInfo, 0);
                CampaignTable[0].NumAvailableSquadrons = 0;
                Array.Clear(CampaignTable, 0, 1);
            }

            if (ObjectiveTable.Length != 0)
            {
                Array.Clear(ObjectiveTable, 0, ObjectiveTable.Length);
            }

            Array.Resize(ref ObjectiveTable, 0);
            Array.Resize(ref ObjData, 0);
            Array.Resize(ref PoliticalTable, 0);
            Array.Resize(ref TeamBasicInfoTable, 0);
            Array.Resize(ref EventsTable, 0);
            ObjNr = 0;
            PolNR = 0;
            EvtNR = 0;
            ClearObd();
            ClearUnits();
            ClearSquardonInfoTable();
            Array.Resize(ref TeamTable, 0);
            Array.Resize(ref PersistantTable, 0);
            Array.Clear(TeamTable, 0, TeamTable.Length);
            Array.Clear(PersistantTable, 0, PersistantTable.Length);
        }

        /// <summary>
        /// Leaves CampaignTable[0] with an empty SquadInfo array and a squadron count of zero.
        /// Array.Resize creates the empty array even when SquadInfo is null.
        /// </summary>
        public void ClearSquardonInfoTable()
        {
            Array.Resize(ref CampaignTable[0].SquadInfo, 0);
            Array.Clear(CampaignTable[0].SquadInfo, 0, CampaignTable[0].SquadInfo.Length);

            CampaignTable[0].NumAvailableSquadrons = 0;
        }

        /// <summary>
        /// Zeroes every element and then replaces the table with an empty array.
        /// </summary>
        public void ClearObd()
        {
            Array.Clear(ObjectiveDeltaTable, 0, ObjectiveDeltaTable.Length);
            Array.Resize(ref ObjectiveDeltaTable, 0);
        }

        /// <summary>
        /// Throws InvalidDataException unless offset and count are non-negative and offset plus
        /// count fits within data. Comparing count with data.Length - offset avoids forming the
        /// sum. With 1000 bytes, offset 990 allows a count of up to 10, and offset 1000 allows only
        /// 0. The calls in SortFiles and SortFilesOld sit outside their try blocks, so this
        /// exception leaves the load method.
        /// </summary>
        private static void CheckSectionRange(byte[] data, long offset, long count)
        {
            if (offset < 0 || count < 0 || offset > data.Length || count > data.Length - offset)
            {
                throw new InvalidDataException("Embedded section exceeds file length");
            }
        }
    }
}
