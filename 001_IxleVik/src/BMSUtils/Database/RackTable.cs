/*
 * Parses a whitespace-separated text file of rack and rack-group definitions into a BMSRacks
 * value. LoadRack reads the same file twice: first through ReadRack for the Racks array, then
 * through ReadRackGroup for the RackGroups array. Each pass acts only on its own keywords and
 * passes over lines whose keyword it does not know. Both readers work line by line, keeping state
 * in local counters: a define line appends a new record and resets the counters, and later keyword
 * lines fill fields of the most recently defined record. Most keyword branches report a failure in
 * a message box naming the line and then carry on, while an exception that escapes a reader is
 * swallowed by LoadRack.
 */
using static BMSUtils.F4Structs;
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace BMSUtils
{
    /// <summary>
    /// Holds no fields; all parse state lives in locals of each reader, so one instance can load
    /// any number of files.
    /// </summary>
    public class RackTable
    {
        /// <summary>
        /// Returns an empty BMSRacks when the file does not exist. Racks is assigned before
        /// ReadRackGroup starts, so a failure in the group pass leaves Racks filled and RackGroups
        /// as constructed, while a failure in the rack pass leaves both as constructed. The empty
        /// catch gives callers no signal beyond any message boxes the readers have shown.
        /// </summary>
        public BMSRacks LoadRack(string fName)
        {
            BMSRacks LoadRack = new BMSRacks();
            try
            {
                if (File.Exists(fName))
                {
                    LoadRack.Racks = this.ReadRack(fName);
                    LoadRack.RackGroups = this.ReadRackGroup(fName);
                }
                else
                {
                    LoadRack = new BMSRacks();
                }
            }
            catch (Exception)
            {
            }
            return LoadRack;
        }

        private F4Structs.Rack[] ReadRack(string fName)
        {
            F4Structs.Rack[] result = new Rack[0];
            StreamReader streamReader = new StreamReader(fName);
            string message = "An error occured reading the Racks.";
            int lineNumber = 0;
            int rackIndex = 0;
            int wClassCount = 0;
            int wIdCount = 0;
            int loadOrderCount = 0;
            while (!streamReader.EndOfStream)
            {
                lineNumber++;
                // Commas and tabs become spaces, so "addwid 1,2,3" splits as addwid, 1, 2, 3; the
                // split drops any empty tokens left by runs of spaces.
                string[] array = Strings.Trim(streamReader.ReadLine().Replace(",", " ").Replace("\t", " ").Replace("   ", " ").Replace("  ", " ")).Split(new char[]
                {
                    ' '
                }, StringSplitOptions.RemoveEmptyEntries);
                if (array.Length != 0)
                {
                    string expression = "";
                    // Lines with fewer than two tokens are ignored here, so a bare keyword never
                    // reaches any branch.
                    if (array.Length >= 2)
                    {
                        string text = Strings.Trim(array[0]);
                        // Lower-casing before the ordinal comparisons makes keywords
                        // case-insensitive: DefineRack and DEFINERACK both match.
                        text = Strings.LCase(text);
                        if (array.Length >= 2)
                        {
                            expression = array[1];
                        }
                        if (string.Compare(text, "definerack", false) == 0)
                        {
                            // Closes the previous rack by cutting its wClass, wId and loadOrder
                            // buffers from 101 slots down to the counts reached, so a rack with no
                            // addwclass line ends with an empty wClass array.
                            if (result.Length != 0)
                            {
                                Array.Resize<string>(ref result[rackIndex].wClass, wClassCount);
                                Array.Resize<int>(ref result[rackIndex].wId, wIdCount);
                                Array.Resize<LoadOrders>(ref result[rackIndex].loadOrder, loadOrderCount);
                            }
                            Array.Resize<Rack>(ref result, result.Length + 1);
                            rackIndex = result.Length - 1;
                            result[rackIndex].rackName = array[1];
                            result[rackIndex].rackCT = 0;
                            result[rackIndex].stations = 0;
                            result[rackIndex].mnemonic = "";
                            result[rackIndex].any = 0;
                            // Each list starts as a fixed buffer of 101 entries; a line supplying
                            // more values than that overruns it, and that branch's catch reports
                            // the line.
                            result[rackIndex].rackjettmodes = new string[101];
                            result[rackIndex].weapjettmodes = new string[101];
                            result[rackIndex].swd = new int[101];
                            result[rackIndex].wId = new int[101];
                            result[rackIndex].wClass = new string[101];
                            result[rackIndex].loadOrder = new LoadOrders[101];
                            // Only slots 0 to 99 get an inner load-order buffer; slot 100 keeps a
                            // null buffer.
                            for (int i = 0; i <= 99; i++)
                            {
                                result[rackIndex].loadOrder[i].loadOrder = new int[101];
                            }
                            // These counters record how far the current rack's wClass, wId and
                            // loadOrder buffers are filled, and they are read again when the rack
                            // is closed.
                            wClassCount = 0;
                            wIdCount = 0;
                            loadOrderCount = 0;
                        }
                        else if (string.Compare(text, "rackct", false) == 0)
                        {
                            try
                            {
                                // A non-numeric value is passed over without a message, leaving
                                // rackCT at 0.
                                if (Versioned.IsNumeric(expression))
                                {
                                    // Indexes the last rack directly; before any definerack line
                                    // the index is -1, the access throws and the catch shows the
                                    // caution message.
                                    result[result.Length - 1].rackCT = Conversions.ToInteger(expression);
                                }
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "rackstations", false) == 0)
                        {
                            try
                            {
                                if (Versioned.IsNumeric(expression))
                                {
                                    result[rackIndex].stations = Conversions.ToInteger(expression);
                                }
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "rackjettmodes", false) == 0)
                        {
                            try
                            {
                                // Tokens after the keyword are copied in order and the buffer is
                                // then shrunk to that many, so "rackjettmodes A B" leaves a
                                // two-element array. This array, weapjettmodes and swd are not
                                // trimmed when the rack closes, so a rack without their line keeps
                                // all 101 null or zero entries.
                                int last = array.Length - 1;
                                int count = 0;
                                for (int j = 1; j <= last; j++)
                                {
                                    result[rackIndex].rackjettmodes[j - 1] = array[j];
                                    count++;
                                }
                                Array.Resize<string>(ref result[rackIndex].rackjettmodes, count);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "weapjettmodes", false) == 0)
                        {
                            try
                            {
                                // Same copy-and-shrink as rackjettmodes, applied to weapjettmodes.
                                int last = array.Length - 1;
                                int count = 0;
                                for (int j = 1; j <= last; j++)
                                {
                                    result[rackIndex].weapjettmodes[j - 1] = array[j];
                                    count++;
                                }
                                Array.Resize<string>(ref result[rackIndex].weapjettmodes, count);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "addswd", false) == 0)
                        {
                            try
                            {
                                // Only numeric tokens are kept, packed without gaps: "addswd 3 x
                                // 5" stores [3, 5].
                                int last = array.Length - 1;
                                int count = 0;
                                for (int j = 1; j <= last; j++)
                                {
                                    if (Versioned.IsNumeric(array[j]))
                                    {
                                        result[rackIndex].swd[count] = Conversions.ToInteger(array[j]);
                                        count++;
                                    }
                                }
                                Array.Resize<int>(ref result[rackIndex].swd, count);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "addwid", false) == 0)
                        {
                            try
                            {
                                int last = array.Length - 1;
                                // wIdCount restarts at zero on each addwid line, so it counts only
                                // this line's numeric tokens, and that count is the length
                                // restored when the rack closes.
                                wIdCount = 0;
                                for (int j = 1; j <= last; j++)
                                {
                                    if (Versioned.IsNumeric(array[j]))
                                    {
                                        result[rackIndex].wId[wIdCount] = Conversions.ToInteger(array[j]);
                                        wIdCount++;
                                    }
                                }
                                Array.Resize<int>(ref result[rackIndex].wId, wIdCount);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "racksmsname", false) == 0)
                        {
                            try
                            {
                                // Only the first token after the keyword is kept: "racksmsname AB
                                // CD" sets AB.
                                result[rackIndex].mnemonic = expression;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "addloadorder", false) == 0)
                        {
                            try
                            {
                                // Each addloadorder line fills the next load-order slot of the
                                // rack, so successive lines build a list of lists. Values are
                                // written at their token position j - 1 while count tallies
                                // numeric tokens; for an all-numeric line the two agree, and
                                // "addloadorder 1 2 3" yields [1, 2, 3].
                                int count = 0;
                                int last = array.Length - 1;
                                for (int j = 1; j <= last; j++)
                                {
                                    if (Versioned.IsNumeric(array[j]))
                                    {
                                        result[rackIndex].loadOrder[loadOrderCount].loadOrder[j - 1] = Conversions.ToInteger(array[j]);
                                        count++;
                                    }
                                }
                                // Incremented before the resize, so the resize targets the slot
                                // just filled and the next line uses a fresh slot; this count also
                                // sizes the outer array when the rack closes.
                                loadOrderCount++;
                                Array.Resize<int>(ref result[rackIndex].loadOrder[loadOrderCount - 1].loadOrder, count);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "addwclass", false) == 0)
                        {
                            try
                            {
                                int last = array.Length - 1;
                                // Each token is taken as a class name with no numeric check;
                                // wClassCount restarts per line and becomes the array length when
                                // the rack closes.
                                wClassCount = 0;
                                for (int j = 1; j <= last; j++)
                                {
                                    result[rackIndex].wClass[j - 1] = array[j];
                                    wClassCount++;
                                }
                                Array.Resize<string>(ref result[rackIndex].wClass, wClassCount);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "addany", false) == 0)
                        {
                            try
                            {
                                // A non-numeric value leaves the current any value unchanged,
                                // which is 0 unless an earlier addany line set it.
                                if (Versioned.IsNumeric(expression))
                                {
                                    result[rackIndex].any = Conversions.ToInteger(expression);
                                }
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                    }
                }
            }
            // The last rack has no later definerack to close it, so its buffers are trimmed here;
            // rackIndex still points at it.
            if (result.Length != 0)
            {
                Array.Resize<string>(ref result[rackIndex].wClass, wClassCount);
                Array.Resize<int>(ref result[rackIndex].wId, wIdCount);
                Array.Resize<LoadOrders>(ref result[rackIndex].loadOrder, loadOrderCount);
            }
            streamReader.Close();
            streamReader.Dispose();
            return result;
        }

        /// <summary>
        /// Runs as a second pass over the same file. Only tabs become separators here, so a comma
        /// stays inside its token. Groups hold pylons and pylons hold rack names, and each list
        /// grows one element at a time through Array.Resize.
        /// </summary>
        private F4Structs.BmsRackGroup[] ReadRackGroup(string fName)
        {
            F4Structs.BmsRackGroup[] result = new BmsRackGroup[0];
            using StreamReader streamReader = new StreamReader(fName);
            string message = "An error occured reading the Rack Groups.";
            int lineNumber = 0;
            int groupIndex = 0;
            int pylonIndex = 0;
            int pylonCount = 0;
            int rackCount = 0;
            while (!streamReader.EndOfStream)
            {
                lineNumber++;
                string[] array = Strings.Trim(streamReader.ReadLine().Replace("\t", " ")).Split(new char[]
                {
                    ' '
                }, StringSplitOptions.RemoveEmptyEntries);
                if (array.Length != 0)
                {
                    string expression = "";
                    // Always true after the non-empty check, so single-token lines reach the
                    // branches with expression left as the empty string.
                    if (array.Length >= 1)
                    {
                        string text = Strings.Trim(array[0]);
                        text = Strings.LCase(text);
                        if (array.Length >= 2)
                        {
                            expression = array[1];
                        }
                        if (string.Compare(text, "definegroup", false) == 0)
                        {
                            Array.Resize<BmsRackGroup>(ref result, result.Length + 1);
                            groupIndex = result.Length - 1;
                            // array[1] is read outside any try, so a definegroup line with no name
                            // throws out of this method and LoadRack's catch discards the whole
                            // group pass.
                            result[groupIndex].groupname = array[1];
                            // A new group starts with one pylon preset to an empty mnemonic,
                            // pylonCT 0 and jettison mode NONE; its rackNameList stays null until
                            // an addpylon line.
                            result[groupIndex].pylonList = new BmsPylon[1];
                            result[groupIndex].pylonList[0].mnemonic = "";
                            result[groupIndex].pylonList[0].pylonCT = 0;
                            result[groupIndex].pylonList[0].pylonjettmodes = "NONE";
                            pylonIndex = 0;
                            pylonCount = 0;
                            rackCount = 0;
                        }
                        else if (string.Compare(text, "addpylon", false) == 0)
                        {
                            try
                            {
                                // The first addpylon of a group reuses preset slot 0; each later
                                // one appends a slot that starts with default field values, not
                                // the NONE preset.
                                if (pylonCount >= 1)
                                {
                                    Array.Resize<BmsPylon>(ref result[groupIndex].pylonList, result[groupIndex].pylonList.Length + 1);
                                    pylonIndex = result[groupIndex].pylonList.Length - 1;
                                }
                                pylonCount++;
                                rackCount = 0;
                                // A one-element list holding an empty name stands ready for the
                                // first addrack line to overwrite.
                                result[groupIndex].pylonList[pylonIndex].rackNameList = new string[]
                                {
                                    ""
                                };
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "addrack", false) == 0)
                        {
                            try
                            {
                                int rackSlot = 0;
                                // The first addrack after addpylon writes into slot 0 and replaces
                                // the empty name, while later ones append; addpylon, addrack A,
                                // addrack B gives [A, B]. Before any addpylon in the group the
                                // list is null, and the catch reports the line. An addrack with no
                                // name stores an empty string.
                                if (rackCount >= 1)
                                {
                                    Array.Resize<string>(ref result[groupIndex].pylonList[pylonIndex].rackNameList, result[groupIndex].pylonList[pylonIndex].rackNameList.Length + 1);
                                    rackSlot = result[groupIndex].pylonList[pylonIndex].rackNameList.Length - 1;
                                }
                                rackCount++;
                                result[groupIndex].pylonList[pylonIndex].rackNameList[rackSlot] = expression;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "pylonct", false) == 0)
                        {
                            // This branch has no local try, so before any definegroup the index
                            // fails, the exception leaves the method, and LoadRack's catch
                            // discards the group pass.
                            if (Versioned.IsNumeric(expression))
                            {
                                result[groupIndex].pylonList[pylonIndex].pylonCT = Conversions.ToInteger(expression);
                            }
                        }
                        else if (string.Compare(text, "pylonsmsname", false) == 0)
                        {
                            try
                            {
                                result[groupIndex].pylonList[pylonIndex].mnemonic = expression;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                        else if (string.Compare(text, "pylonjettmodes", false) == 0)
                        {
                            try
                            {
                                // Replaces the current pylon's jettison mode with the first token
                                // after the keyword; for slot 0 this overrides the NONE preset.
                                result[groupIndex].pylonList[pylonIndex].pylonjettmodes = expression;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(message + "\r\nAround line: " + Conversions.ToString(lineNumber), "Caution");
                            }
                        }
                    }
                }
            }
            streamReader.Close();
            streamReader.Dispose();
            return result;
        }
    }
}
