using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BMSUtils
{
    // what the object database tables share: the order they look for their file in, and reading Falcon's XML and binary records
    internal static class DatabaseFile
    {
        // the XML file fName, else Falcon's binary file of the same name, else both in DefaultDir; ReadXml turns false when a binary file was read
        public static T[] Load<T>(string DefaultDir, string fName, ref bool ReadXml, string ext, Func<string, T[]> readXml, Func<string, T[]> readBin)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";

            string xmlName = "falcon4_" + ext + ".xml";
            string binName = "falcon4." + ext;
            T[] table = null;

            if (ReadXml)
            {
                if (File.Exists(fName))
                {
                    table = readXml(fName);
                }
                else
                {
                    fName = fName.ToLower();
                    fName = fName.Replace(xmlName, binName);
                    if (File.Exists(fName))
                    {
                        table = readBin(fName);
                        ReadXml = false;
                    }
                    else
                    {
                        fName = DefaultDir + xmlName;
                        if (File.Exists(fName))
                        {
                            table = readXml(fName);
                        }
                        else
                        {
                            fName = fName.ToLower();
                            fName = fName.Replace(xmlName, binName);
                            if (File.Exists(fName))
                            {
                                table = readBin(fName);
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (File.Exists(fName))
                {
                    table = readBin(fName);
                }
                else
                {
                    fName = DefaultDir + binName;
                    if (File.Exists(fName))
                    {
                        table = readBin(fName);
                    }
                }
            }

            return table;
        }

        // the record elements of an XML table, e.g. "/UCDRecords/UCD"; read through a stream, as Mono's XML URI resolver turns backslashes into folders
        private static XmlNodeList Records(string fName, string path)
        {
            return Document(fName).SelectNodes(path);
        }

        private static XmlDocument Document(string fName)
        {
            var doc = new XmlDocument();
            using (var inStream = new FileStream(fName, FileMode.Open, FileAccess.Read))
            {
                doc.Load(inStream);
            }

            return doc;
        }

        // the first record element of a one-record file (LoadDatabaseChanges' files), null when the file is missing
        public static XmlNode Single(string fName, string record)
        {
            if (!File.Exists(fName))
            {
                return null;
            }

            return Document(fName).SelectSingleNode("//" + record);
        }

        // a number field of a record; 0 when it is missing
        public static int Num(XmlNode rec, string name)
        {
            string xa = rec[name]?.InnerText;
            return Information.IsNumeric(xa) ? Conversions.ToInteger(xa) : 0;
        }

        public static char[] Text(XmlNode rec, string name)
        {
            return (rec[name]?.InnerText ?? "").ToCharArray();
        }

        // a binary table: a 2-byte record count, then the records
        public static byte[] ReadAll(string fName, out int count)
        {
            byte[] inByt = File.ReadAllBytes(fName);
            count = BitConverter.ToInt16(inByt, 0);
            return inByt;
        }

        // a fixed-size char field of a binary record
        public static char[] Chars(byte[] inByt, int Loc, int size)
        {
            return Encoding.Default.GetString(inByt, Loc, size).ToCharArray();
        }

        // BMS's per-objective files <NewDirPath>\OCD_nnnnn\<kind>_nnnnn.xml, one entry per objective folder in name order
        // (null where the file is missing); null when there is no such folder
        public static List<XmlNodeList> Separate(string NewDirPath, string kind, string path)
        {
            if (!Directory.Exists(NewDirPath))
            {
                return null;
            }

            DirectoryInfo[] diArr = new DirectoryInfo(NewDirPath).GetDirectories();
            Array.Sort(diArr, (a, b) => string.CompareOrdinal(a.Name, b.Name));

            var lists = new List<XmlNodeList>();
            foreach (DirectoryInfo di in diArr)
            {
                string fName = di.FullName + @"\" + di.Name.Replace("OCD", kind) + ".xml";
                lists.Add(File.Exists(fName) ? Records(fName, path) : null);
            }

            return lists;
        }

        // where each objective's records start in the joined table and how many it has
        public static F4Structs.ItemCountVec[] ItemCount(string NewDirPath, string kind, string path)
        {
            List<XmlNodeList> lists = Separate(NewDirPath, kind, path);
            if (lists == null)
            {
                return null;
            }

            var mIndexBase = new F4Structs.ItemCountVec[lists.Count];
            int mIndex = 0;
            for (int i = 0; i < lists.Count; i++)
            {
                if (lists[i] != null)
                {
                    mIndexBase[i].First = mIndex;
                    mIndexBase[i].Count = lists[i].Count;
                    mIndex += lists[i].Count;
                }
            }

            return mIndexBase;
        }

        // the records of all objective folders, one after the other
        public static T[] Joined<T>(List<XmlNodeList> lists, Func<XmlNode, T> read)
        {
            var table = new List<T>();
            foreach (XmlNodeList lst in lists)
            {
                if (lst != null)
                {
                    foreach (XmlNode rec in lst)
                    {
                        table.Add(read(rec));
                    }
                }
            }

            return table.ToArray();
        }

        // the records of an XML table in file order
        public static T[] ReadXml<T>(string fName, string path, Func<XmlNode, T> read)
        {
            XmlNodeList nodeLst = Records(fName, path);
            var table = new T[nodeLst.Count];
            for (int i = 0; i < nodeLst.Count; i++)
            {
                table[i] = read(nodeLst[i]);
            }

            return table;
        }

        // the records of a binary table of fixed-size records
        public static T[] ReadBin<T>(string fName, int size, Func<byte[], int, T> read)
        {
            byte[] inByt = ReadAll(fName, out int count);
            var table = new T[count];
            for (int i = 0; i < count; i++)
            {
                table[i] = read(inByt, 2 + i * size);
            }

            return table;
        }
    }
}
