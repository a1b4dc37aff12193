/*
 * Unpacks a saved campaign whose parts sit as embedded files in one container. SortFiles reads the
 * whole file, walks a directory of at most 12 entries (name, offset, size) and hands each entry to
 * a reader chosen by its extension. Campaign data is LZSS-decompressed first; objectives, deltas,
 * units, teams, events, political and persistent data are passed as byte copies. Some readers
 * retry with a neighbouring file version when they fail; others clear all mission data through
 * ClearMissionData, ClearObd and ClearUnits and stop. After the loop, SortFiles syncs squadron
 * info, falls back to scenario objectives, and rebuilds power stations, divisions and camo.
 */
using System;
using Microsoft.VisualBasic;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks
{
	public partial class MyCamp
	{
		private void SortFiles()
		{
			// Nothing happens when SaveFile does not exist. If the read fails, a message names the
			// file and the method returns before parsing anything.
			if (File.Exists(SaveFile))
			{
				bool ReadBinaryUnitFiles = false;
				FileName = SaveFile;
				byte[] FileData = new byte[new FileInfo(FileName).Length - 1L + 1];
				try
				{
					using (FileStream fileStream = new FileStream(FileName, FileMode.Open))
					{
						fileStream.Seek(0L, SeekOrigin.Begin);
						fileStream.Read(FileData, 0, FileData.Length);
						fileStream.Close();
						fileStream.Dispose();
					}
				}
				catch (Exception e)
				{
					ProjectData.SetProjectError(e);
					System.Windows.Forms.MessageBox.Show("Unable to open file: " + FileName, "Error");
					ProjectData.ClearProjectError();
					return;
				}
				// Header layout: the Int32 at offset 0 is the directory's offset, and the
				// directory starts with an Int32 entry count, capped at 12 here.
				int index = BitConverter.ToInt32(FileData, 0);
				int num = Math.Min(BitConverter.ToInt32(FileData, index), 12);
				index += 4;
				byte[] campdata = null;

				int num2 = num - 1;
				for (int i = 0; i <= num2; i = checked(i + 1))
				{
					// The loop ends early once the read position reaches the end of the data.
					if (index >= FileData.Length)
					{
						break;
					}
					// Each entry is a length byte, that many name bytes in the system default
					// encoding, then a UInt32 offset and a UInt32 size. An 8-byte name moves the
					// index forward by 1 + 8 + 4 + 4 = 17.
					byte f4FilenameLen = FileData[index];
					index++;
					string FilenameToSave = Encoding.Default.GetString(FileData, index, f4FilenameLen);
					index += (int)f4FilenameLen;
					uint OffsetToSave = BitConverter.ToUInt32(FileData, index);
					index += 4;
					uint FileSize = BitConverter.ToUInt32(FileData, index);
					index += 4;
					// An empty name is replaced so that FileInfo gets a usable path; the
					// replacement matches none of the extensions below.
					if (FilenameToSave.Length == 0)
					{
						FilenameToSave = "Error";
					}
					FileInfo filen = new FileInfo(FilenameToSave);
					// Extensions are compared after upper-casing, so .cmp and .CMP both match. The
					// .TE entry is not read from FileData, because ReadTe reopens the save file
					// itself.
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".TE", false) == 0)
					{
						try
						{
							this.ReadTe();
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);
							System.Windows.Forms.MessageBox.Show("Could not read TE data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
							this.ClearMissionData();
							this.ClearObd();
							this.ClearUnits();
							ProjectData.ClearProjectError();
							return;
						}
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".CMP", false) == 0)
					{
						// A .CMP block starts with an Int32 compressed size and an Int32
						// uncompressed size. The compressed bytes follow and are LZSS-decompressed
						// to the uncompressed size.
						int arrayindex = checked((int)OffsetToSave);
						int ompressedSize = BitConverter.ToInt32(FileData, arrayindex);
						arrayindex += 4;
						int  uncompressedSize = BitConverter.ToInt32(FileData, arrayindex);
						arrayindex += 4;
						byte[] ToDeCompress = new byte[ompressedSize + 1];
						Array.Copy(FileData, arrayindex, ToDeCompress, 0, ompressedSize);
						campdata = IxleVik.SolbeRio.Lzss.Decompress(ToDeCompress, uncompressedSize);
						// If parsing with intFileVer fails, the campaign is read again as version
						// 100; a failure on that second read is not caught here.
						try
						{
							this.ReadCampaign(campdata, this.intFileVer);
						}
						catch (Exception ex2)
						{
							ProjectData.SetProjectError(ex2);
							this.ReadCampaign(campdata, 100);
							ProjectData.ClearProjectError();
						}
						this.SetTheater(false);
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".OBJ", false) == 0)
					{
						// ObjNr is reset here. If it is still 0 after the loop, objectives are
						// loaded from the scenario file instead.
						this.ObjNr = 0;
						int arrayindex2 = checked((int)OffsetToSave);
						// The .OBJ header is an Int16 count, an Int32 uncompressed size and an
						// Int32 size, 10 bytes in all. The copy starts at OffsetToSave and takes
						// size + 10 bytes, so ReadObjFile receives the header too and is told to
						// start at index 0.
						short count = BitConverter.ToInt16(FileData, arrayindex2);
						arrayindex2 = checked(arrayindex2 + 2);
						int uncompressedSize = BitConverter.ToInt32(FileData, arrayindex2);
						arrayindex2 = checked(arrayindex2 + 4);
						int size = BitConverter.ToInt32(FileData, arrayindex2);
						arrayindex2 = checked(arrayindex2 + 4);
						// ObjectiveTable is sized to the header count before ReadObjFile fills it.
						Array.Resize<BMSUtils.Objective>(ref this.ObjectiveTable, (int)count);
						byte[] ToDeCompress = new byte[size + 10 + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, size + 10);
						int arrayindex3 = 0;
						try
						{
							this.ReadObjFile(ToDeCompress, this.intFileVer, arrayindex3);
						}
						catch (Exception ex3)
						{
							ProjectData.SetProjectError(ex3);
							System.Windows.Forms.MessageBox.Show("Could not read Objective data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
							this.ClearMissionData();
							this.ClearObd();
							this.ClearUnits();
							ProjectData.ClearProjectError();
							return;
						}
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".OBD", false) == 0)
					{
						this.ObdNr = 0;
						// The .OBD header is an Int32 compressed size, an Int16 count and an Int32
						// size. The number of bytes copied comes from the .obd entry in
						// EmbeddedFileInfoTabel, not from this header.
						int arrayindex4 = checked((int)OffsetToSave);
						int compressedSize = BitConverter.ToInt32(FileData, arrayindex4);
						arrayindex4 = checked(arrayindex4 + 4);
						short count2 = BitConverter.ToInt16(FileData, arrayindex4);
						arrayindex4 = checked(arrayindex4 + 2);
						int size2 = BitConverter.ToInt32(FileData, arrayindex4);
						arrayindex4 = checked(arrayindex4 + 4);
						int fno = this.GetEmbNr(".obd");
						int ObdSize = checked((int)this.EmbeddedFileInfoTabel[fno].FileSizeBytes);
						Array.Resize<BMSUtils.ObjectiveDeltas>(ref this.ObjectiveDeltaTable, (int)count2);
						byte[] ToDeCompress = new byte[compressedSize + 10 + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, ObdSize);
						try
						{
							this.ReadObdFile(ToDeCompress, this.intFileVer, (int)count2);
						}
						catch (Exception ex4)
						{
							ProjectData.SetProjectError(ex4);
							System.Windows.Forms.MessageBox.Show("Could not read ObjectiveDelta data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
							this.ClearMissionData();
							this.ClearObd();
							this.ClearUnits();
							ProjectData.ClearProjectError();
							return;
						}
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".UNI", false) == 0)
					{
						// The .UNI block is copied together with its 10-byte header (Int32 size,
						// Int16 count, Int32 size), in the same way as the .OBJ block.
						int arrayindex5 = checked((int)OffsetToSave);
						int size3 = BitConverter.ToInt32(FileData, arrayindex5);
						arrayindex5 = checked(arrayindex5 + 4);
						short count3 = BitConverter.ToInt16(FileData, arrayindex5);
						arrayindex5 = checked(arrayindex5 + 2);
						int uni_size = BitConverter.ToInt32(FileData, arrayindex5);
						arrayindex5 = checked(arrayindex5 + 4);
						byte[] ToDeCompress = new byte[size3 + 10 + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, size3 + 10);
						try
						{
							// In ConversionMode the units are decoded against the previous class
							// table; otherwise they use the current one.
							if (this.ConversionMode)
							{
								this.ReadUniFile(this.prevClassTableEntries, this.intFileVer, ToDeCompress, ReadBinaryUnitFiles);
							}
							else
							{
								this.ReadUniFile(this.classTableEntries, this.intFileVer, ToDeCompress, ReadBinaryUnitFiles);
							}
						}
						catch (Exception ex5)
						{
							ProjectData.SetProjectError(ex5);
							// On failure the units are cleared and the read is retried with
							// intFileVer + 1. If that also fails, a warning is shown, but loading
							// continues without returning.
							try
							{
								this.ClearUnits();
								if (this.ConversionMode)
								{
									this.ReadUniFile(this.prevClassTableEntries, checked(this.intFileVer + 1), ToDeCompress, ReadBinaryUnitFiles);
								}
								else
								{
									this.ReadUniFile(this.classTableEntries, checked(this.intFileVer + 1), ToDeCompress, ReadBinaryUnitFiles);
								}
							}
							catch (Exception ex6)
							{
								ProjectData.SetProjectError(ex6);
								System.Windows.Forms.MessageBox.Show("Could not read Unit data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
								ProjectData.ClearProjectError();
							}
							ProjectData.ClearProjectError();
						}
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".TEA", false) == 0)
					{
						// .TEA, .EVT, .POL and .PST entries are copied unchanged: FileSize bytes
						// from OffsetToSave, into a buffer one byte larger.
						byte[] ToDeCompress = new byte[(int)FileSize + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, FileSize);
						bool flag = false;
						try
						{
							this.ReadTea(ToDeCompress, this.intFileVer);
						}
						catch (Exception e2)
						{
							ProjectData.SetProjectError(e2);
							flag = true;
							ProjectData.ClearProjectError();
						}
						// Team data gets a second try with intFileVer - 1. Only if that also fails
						// is the mission cleared and loading stopped. CorrectTeaName runs after
						// either successful read.
						if (flag)
						{
							try
							{
								this.ReadTea(ToDeCompress, checked(this.intFileVer - 1));
							}
							catch (Exception ex7)
							{
								ProjectData.SetProjectError(ex7);
								System.Windows.Forms.MessageBox.Show("Could not read Team data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
								this.ClearMissionData();
								this.ClearObd();
								this.ClearUnits();
								ProjectData.ClearProjectError();
								return;
							}
						}
						this.CorrectTeaName();
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".EVT", false) == 0)
					{
						byte[] ToDeCompress = new byte[(int)FileSize + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, FileSize);
						// An event read failure stops loading but, unlike the other stopping
						// cases, leaves the data read so far in place.
						try
						{
							this.ReadEvt(ToDeCompress, this.intFileVer);
						}
						catch (Exception ex8)
						{
							ProjectData.SetProjectError(ex8);
							System.Windows.Forms.MessageBox.Show("Could not read Event data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
							ProjectData.ClearProjectError();
							return;
						}
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".POL", false) == 0)
					{
						byte[] ToDeCompress = new byte[(int)FileSize + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, FileSize);
						// The political reader needs a team count: TeamTable's length if teams are
						// already loaded, otherwise 8. The result therefore depends on whether the
						// .TEA entry comes earlier in the directory.
						int NumTeamsInPol = 8;
						if (this.TeamTable.Length != 0)
						{
							NumTeamsInPol = this.TeamTable.Length;
						}
						try
						{
							// A political read failure only shows a warning, and loading
							// continues.
							this.ReadPolitical(ToDeCompress, this.intFileVer, NumTeamsInPol);
						}
						catch (Exception ex9)
						{
							ProjectData.SetProjectError(ex9);
							System.Windows.Forms.MessageBox.Show("Could not read Political data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
							ProjectData.ClearProjectError();
						}
					}
					if (Operators.CompareString(filen.Extension.ToUpperInvariant(), ".PST", false) == 0)
					{
						byte[] ToDeCompress = new byte[(int)FileSize + 1];
						Array.Copy(FileData, OffsetToSave, ToDeCompress, 0L, FileSize);
						// A persistent-object read failure clears all mission data and stops
						// loading.
						try
						{
							this.ReadPst(ToDeCompress, this.intFileVer);
						}
						catch (Exception ex10)
						{
							ProjectData.SetProjectError(ex10);
							System.Windows.Forms.MessageBox.Show("Could not read Persistant data\r\nYour mission might be corrupted", "Caution", System.Windows.Forms.MessageBoxButtons.OK);
							this.ClearMissionData();
							this.ClearObd();
							this.ClearUnits();
							ProjectData.ClearProjectError();
							return;
						}
					}
				}
				// This sync runs only when MinorPart is 35 or higher, the file version is 102 or
				// higher, and SquadInfo is not empty. campId and flags are copied from
				// SquadronTable into SquadInfo, while the name and texture set are copied back the
				// other way.
				if (Conversions.ToDouble(this.MinorPart) >= 35.0 & this.intFileVer >= 102 && this.CampaignTable[0].SquadInfo.Length != 0)
				{
					int num3 = checked(this.SquadronTable.Length - 1);
					int j = 0;
					while (j <= num3)
					{
						int squadNrinInfoTable = this.GetSquadNrinInfoTable(this.SquadronTable[j].id);
						// Squadrons with no valid SquadInfo index are left unchanged.
						if (squadNrinInfoTable >= 0 & squadNrinInfoTable < this.CampaignTable[0].SquadInfo.Length)
						{
							if (this.CampaignTable[0].SquadInfo[squadNrinInfoTable].campId != this.SquadronTable[j].campId)
							{
								this.CampaignTable[0].SquadInfo[squadNrinInfoTable].campId = this.SquadronTable[j].campId;
							}
							if (this.CampaignTable[0].SquadInfo[squadNrinInfoTable].flags != this.SquadronTable[j].unit_flags)
							{
								this.CampaignTable[0].SquadInfo[squadNrinInfoTable].flags = this.SquadronTable[j].unit_flags;
							}
							this.SquadronTable[j].squadronName = new string(this.CampaignTable[0].SquadInfo[squadNrinInfoTable].squadronName);
							this.SquadronTable[j].texSet = this.CampaignTable[0].SquadInfo[squadNrinInfoTable].texSet;
						}
						j = checked(j + 1);
					}
				}
				// If ObjNr is still 0, objectives come from the scenario file in the campaign
				// directory. That file is named after the campaign's Scenario plus the save's
				// extension, with spaces removed and .trn mapped to .tac.
				if (this.ObjNr == 0)
				{
					string extension = Path.GetExtension(this.SaveFile);
					extension = extension.Replace(" ", "");
					if (Operators.CompareString(extension, ".trn", false) == 0)
					{
						extension = ".tac";
					}
					string scenarioFile = this.campaigndir + this.CampaignTable[0].Scenario + extension;
					this.ReadObjectives(scenarioFile);
				}
				// These rebuilds use the data just read. BuildDivisionData in particular needs
				// UnitTable, BrigadeTable and BattalionTable to be filled.
				this.RebuildPowerStationList();
				this.BuildDivisionData();
				this.FillCamo();
				string DayPlaceholder = this.L.GetDay(this.CampaignTable[0].CurrentTime);
				string HourPlaceholder = this.L.GetHour(this.CampaignTable[0].CurrentTime);
				string MinPlaceholder = this.L.GetMin(this.CampaignTable[0].CurrentTime);
				string SecPlaceholder = this.L.GetSec(this.CampaignTable[0].CurrentTime);
			}
		}

		/// <summary>
		/// Finds the last embedded entry whose Ext is exactly ".te" (case-sensitive) and rereads
		/// the whole save file. It then decodes that entry's text plus up to 100 extra bytes,
		/// clipped at the end of the file.
		/// </summary>
		private void ReadTe()
		{
			int num = -1;
			int num2 = checked(this.numEmbeddedFiles - 1);
			int i = 0;
			while (i <= num2)
			{
				if (Operators.CompareString(this.EmbeddedFileInfoTabel[i].Ext, ".te", false) == 0)
				{
					num = i;
				}
				i = checked(i + 1);
			}
			string extension = Path.GetExtension(this.SaveFile);
			// The | binds tighter than &&, so "No .Te file found" appears only for .tac or .trn
			// saves that have no .te entry. Every other case goes on to read entry num.
			if (Operators.CompareString(extension, ".tac", false) == 0 | Operators.CompareString(extension, ".trn", false) == 0 && num == -1)
			{
				System.Windows.Forms.MessageBox.Show("No .Te file found");
			}
			else
			{
				int fileOffset = checked((int)this.EmbeddedFileInfoTabel[num].FileOffset);
				int filesize = checked((int)this.EmbeddedFileInfoTabel[num].FileSizeBytes);
				this.FileName = this.SaveFile;
				if (!File.Exists(this.FileName))
				{
					System.Windows.Forms.MessageBox.Show("File not found: " + this.FileName, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
				else
				{
					byte[] temp = new byte[new FileInfo(this.FileName).Length - 1L + 1];
					try
					{
						using (FileStream fileStream = new FileStream(this.FileName, FileMode.Open))
						{
							fileStream.Seek(0L, SeekOrigin.Begin);
							fileStream.Read(temp, 0, temp.Length);
							fileStream.Close();
							fileStream.Dispose();
						}
					}
					catch (Exception e)
					{
						ProjectData.SetProjectError(e);
						System.Windows.Forms.MessageBox.Show("Unable to open file: " + this.FileName, "Error");
						ProjectData.ClearProjectError();
						return;
					}
					string TeData = Encoding.Default.GetString(temp, fileOffset, Math.Min(checked(filesize + 100), temp.Length - fileOffset));
					char PlaceHolderNewLine = '\n';
					char PlaceHolderNr11 = '\v';
					char Placeholderquestionmark = '?';
					char Placeholderspace = '\u00A0';
					// Line feeds, vertical tabs and question marks become non-breaking spaces
					// before the text is trimmed.
					TeData = TeData.Replace(PlaceHolderNewLine, Placeholderspace);
					TeData = TeData.Replace(PlaceHolderNr11, Placeholderspace);
					TeData = TeData.Replace(Placeholderquestionmark, Placeholderspace);
					TeData = Strings.Trim(TeData);
					// The scan uses 1-based positions through Mid. The first colon is skipped, and
					// each later colon sets p to its position and found to true. For "A:B:C:" the
					// colons are at 2, 4 and 6, so p ends at 6.
					int p = 1;
					bool firstrow = true;
					bool found = false;
					int length = TeData.Length;
					int j = 1;
					while (j <= length)
					{
						if (Operators.CompareString(Conversions.ToString(Conversions.ToChar(Strings.Mid(TeData, j, 1))), ":", false) == 0)
						{
							if (firstrow)
							{
								firstrow = false;
							}
							else
							{
								if (!found)
								{
									found = true;
								}
								p = j;
							}
						}
						j = checked(j + 1);
					}
				}
			}
		}

		/// <summary>
		/// Resets everything read from a save, together with its counters: campaign slot 0 and its
		/// squadron list, objectives, objective data, political data, team info, events, deltas,
		/// units, teams and persistent objects.
		/// </summary>
		private void ClearMissionData()
		{
			if (this.CampaignTable.Length != 0)
			{
				Array.Resize<BMSUtils.F4Structs.SquadInfo>(ref this.CampaignTable[0].SquadInfo, 0);
				this.CampaignTable[0].NumAvailableSquadrons = 0;
				// Only the first campaign entry is cleared. The array keeps its length, which
				// ClearUnits relies on when it accesses CampaignTable[0].
				Array.Clear(this.CampaignTable, 0, 1);
			}
			if (this.ObjectiveTable.Length != 0)
			{
				Array.Clear(this.ObjectiveTable, 0, this.ObjectiveTable.Length);
			}
			Array.Resize<BMSUtils.Objective>(ref this.ObjectiveTable, 0);
			Array.Resize<BMSUtils.F4Structs.CampObjData>(ref this.ObjData, 0);
			Array.Resize<BMSUtils.F4Structs.PrimaryObjective>(ref this.PoliticalTable, 0);
			Array.Resize<BMSUtils.F4Structs.TeamBasicInfo>(ref this.TeamBasicInfoTable, 0);
			Array.Resize<BMSUtils.F4Structs.CampEvent>(ref this.EventsTable, 0);
			this.ObjNr = 0;
			this.PolNR = 0;
			this.EvtNR = 0;
			this.ClearObd();
			this.ClearUnits();
			Array.Resize<BMSUtils.Team>(ref this.TeamTable, 0);
			Array.Resize<BMSUtils.F4Structs.PersistantObject>(ref this.PersistantTable, 0);
			Array.Clear(this.TeamTable, 0, this.TeamTable.Length);
			Array.Clear(this.PersistantTable, 0, this.PersistantTable.Length);
		}


		/// <summary>
		/// Zeroes the objective deltas, then shrinks the table to empty.
		/// </summary>
		public void ClearObd()
		{
			Array.Clear(this.ObjectiveDeltaTable, 0, this.ObjectiveDeltaTable.Length);
			Array.Resize<BMSUtils.ObjectiveDeltas>(ref this.ObjectiveDeltaTable, 0);
		}


		/// <summary>
		/// Empties every unit table and its counter (PstNR included) and the squadron list in
		/// CampaignTable[0], so CampaignTable must hold at least one entry.
		/// </summary>
		public void ClearUnits()
		{
			Array.Resize<BMSUtils.Unit>(ref this.UnitTable, 0);
			Array.Resize<BMSUtils.Squadron>(ref this.SquadronTable, 0);
			Array.Resize<BMSUtils.Flight>(ref this.FlightTable, 0);
			Array.Resize<BMSUtils.Package>(ref this.PackageTable, 0);
			Array.Resize<BMSUtils.Brigade>(ref this.BrigadeTable, 0);
			Array.Resize<BMSUtils.Brigade>(ref this.BrigadeTable, 0);
			Array.Resize<BMSUtils.Battalion>(ref this.BattalionTable, 0);
			Array.Resize<BMSUtils.TaskForce>(ref this.TaskForceTable, 0);
			Array.Clear(this.UnitTable, 0, this.UnitTable.Length);
			Array.Clear(this.SquadronTable, 0, this.SquadronTable.Length);
			Array.Clear(this.FlightTable, 0, this.FlightTable.Length);
			Array.Clear(this.PackageTable, 0, this.PackageTable.Length);
			Array.Clear(this.BrigadeTable, 0, this.BrigadeTable.Length);
			Array.Clear(this.BattalionTable, 0, this.BattalionTable.Length);
			Array.Clear(this.TaskForceTable, 0, this.TaskForceTable.Length);
			this.UnitNR = 0;
			this.FlightNR = 0;
			this.SquadNR = 0;
			this.PackageNR = 0;
			this.BrigadeNR = 0;
			this.BattalionNR = 0;
			this.TaskForceNR = 0;
			this.PstNR = 0;
			Array.Resize<BMSUtils.F4Structs.SquadInfo>(ref this.CampaignTable[0].SquadInfo, 0);
			Array.Clear(this.CampaignTable[0].SquadInfo, 0, this.CampaignTable[0].SquadInfo.Length);
			this.CampaignTable[0].NumAvailableSquadrons = 0;
		}
	}
}
