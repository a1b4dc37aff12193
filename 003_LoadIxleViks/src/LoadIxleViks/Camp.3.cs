using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LzssManaged;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BMSLocation;
using BMSUtils;
using static BMSUtils.F4Structs;

namespace LoadIxleViks
{
	public partial class Camp
	{
		private void ReadCampaign(byte[] uncompressedCampFile, int version)
		{
			int F = 0;
			this.CampaignTable[0].CurrentTime = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].StartTime = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].TimeLimit = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].TE_VictoryPoints = BitConverter.ToInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].TE_Type = BitConverter.ToInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].TE_number_teams = BitConverter.ToInt32(uncompressedCampFile, F);
			F += 4;
			Array.Resize(ref this.CampaignTable[0].TE_number_aircraft, 8);

			for (int i = 0; i <= 7; i++)
			{
				this.CampaignTable[0].TE_number_aircraft[i] = BitConverter.ToInt32(uncompressedCampFile, F);
				F += 4;
			}

			Array.Resize(ref this.CampaignTable[0].TE_number_f16s, 8);

			for (int i = 0; i <= 7; i++)
			{
				this.CampaignTable[0].TE_number_f16s[i] = BitConverter.ToInt32(uncompressedCampFile, F);
				F += 4;
			}

			this.CampaignTable[0].TE_team = BitConverter.ToInt32(uncompressedCampFile, F);
			F += 4;
			Array.Resize(ref this.CampaignTable[0].TE_team_pts, 8);

			for (int i = 0; i <= 7; i++)
			{
				this.CampaignTable[0].TE_team_pts[i] = BitConverter.ToInt32(uncompressedCampFile, F);
				F += 4;
			}

			this.CampaignTable[0].TE_flags = BitConverter.ToInt32(uncompressedCampFile, F);
			F += 4;
			Array.Resize(ref this.TeamBasicInfoTable, 8);

			for (int i = 0; i <= 7; i++)
			{
				this.TeamBasicInfoTable[i].teamFlag = Buffer.GetByte(uncompressedCampFile, F);
				F += 1;
				this.TeamBasicInfoTable[i].teamColor = Buffer.GetByte(uncompressedCampFile, F);
				F += 1;
				this.TeamBasicInfoTable[i].teamName = Strings.Trim(Encoding.Default.GetString(uncompressedCampFile, F, 20));
				F += 20;
				this.TeamBasicInfoTable[i].teamMotto = Strings.Trim(new string(Encoding.Default.GetChars(uncompressedCampFile, F, 200)));
				F += 200;
			}

			this.CampaignTable[0].LastMajorEvent = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].LastResupply = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].LastRepair = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].LastReinforcement = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].TimeStamp = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].Group = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].GroundRatio = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].AirRatio = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].AirDefenseRatio = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].NavalRatio = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].Brief = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].TheaterSizeX = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].TheaterSizeY = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].CurrentDay = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].ActiveTeam = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].DayZero = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].EndgameResult = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].Situation = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].EnemyAirExp = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].EnemyADExp = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].BullseyeName = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].BullseyeX = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].BullseyeY = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].TheaterName = this.L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, F, 40)));
			this.CurTheater = this.CampaignTable[0].TheaterName;
			F += 40;
			this.CampaignTable[0].Scenario = this.L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, F, 40)));
			F += 40;
			this.CampaignTable[0].SaveFile = this.L.FixName(Encoding.Default.GetString(uncompressedCampFile, F, 40));
			F += 40;
			this.CampaignTable[0].UIName = this.L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, F, 40)));
			F += 40;
			this.CampaignTable[0].PlayerSquadronID.num_ = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].PlayerSquadronID.creator_ = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].NumRecentEventEntries = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			Array.Resize(ref this.CampaignTable[0].RecentEventEntries, this.CampaignTable[0].NumRecentEventEntries);

			if (this.CampaignTable[0].NumRecentEventEntries > 0)
			{
				int loopStart = this.CampaignTable[0].NumRecentEventEntries - 1;
				int Num = loopStart;

				for (int i = 0; i <= Num; i++)
				{
					object eTable = default(EventNode);
					NewLateBinding.LateSet(eTable, null, "x", new object[] { BitConverter.ToInt16(uncompressedCampFile, F) }, null, null);
					F += 2;
					NewLateBinding.LateSet(eTable, null, "y", new object[] { BitConverter.ToInt16(uncompressedCampFile, F) }, null, null);
					F += 2;
					NewLateBinding.LateSet(eTable, null, "time", new object[] { BitConverter.ToUInt32(uncompressedCampFile, F) }, null, null);
					F += 4;
					NewLateBinding.LateSet(eTable, null, "flags", new object[] { Buffer.GetByte(uncompressedCampFile, F) }, null, null);
					F += 1;
					NewLateBinding.LateSet(eTable, null, "Team", new object[] { Buffer.GetByte(uncompressedCampFile, F) }, null, null);
					F += 1;
					F += 2;
					NewLateBinding.LateSet(eTable, null, "EventTextSkip", new object[] { BitConverter.ToInt32(uncompressedCampFile, F) }, null, null);
					F += 4;
					NewLateBinding.LateSet(eTable, null, "UiEventNode", new object[] { BitConverter.ToInt32(uncompressedCampFile, F) }, null, null);
					F += 4;
					NewLateBinding.LateSet(eTable, null, "eventTextSize", new object[] { BitConverter.ToUInt16(uncompressedCampFile, F) }, null, null);
					F += 2;
					NewLateBinding.LateSet(eTable, null, "eventText", new object[] { Encoding.Default.GetString(uncompressedCampFile, F, Conversions.ToInteger(NewLateBinding.LateGet(eTable, null, "eventTextSize", new object[0], null, null, null))) }, null, null);
					F = Conversions.ToInteger(Operators.AddObject(F, NewLateBinding.LateGet(eTable, null, "eventTextSize", new object[0], null, null, null)));
					this.CampaignTable[0].RecentEventEntries[i] = (EventNode)eTable;
				}
			}

			this.CampaignTable[0].NumPriorityEventEntries = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			Array.Resize(ref this.CampaignTable[0].PriorityEventEntries, this.CampaignTable[0].NumPriorityEventEntries);

			if (this.CampaignTable[0].NumPriorityEventEntries > 0)
			{
				int loopStart = this.CampaignTable[0].NumPriorityEventEntries - 1;
				int Num = loopStart;

				for (int i = 0; i <= Num; i++)
				{
					object eTable = default(EventNode);
					NewLateBinding.LateSet(eTable, null, "x", new object[] { BitConverter.ToInt16(uncompressedCampFile, F) }, null, null);
					F += 2;
					NewLateBinding.LateSet(eTable, null, "y", new object[] { BitConverter.ToInt16(uncompressedCampFile, F) }, null, null);
					F += 2;
					NewLateBinding.LateSet(eTable, null, "time", new object[] { BitConverter.ToUInt32(uncompressedCampFile, F) }, null, null);
					F += 4;
					NewLateBinding.LateSet(eTable, null, "flags", new object[] { Buffer.GetByte(uncompressedCampFile, F) }, null, null);
					F += 1;
					NewLateBinding.LateSet(eTable, null, "Team", new object[] { Buffer.GetByte(uncompressedCampFile, F) }, null, null);
					F += 1;
					F += 2;
					F += 4;
					F += 4;
					NewLateBinding.LateSet(eTable, null, "eventTextSize", new object[] { BitConverter.ToUInt16(uncompressedCampFile, F) }, null, null);
					F += 2;
					NewLateBinding.LateSet(eTable, null, "eventText", new object[] { Encoding.Default.GetString(uncompressedCampFile, F, Conversions.ToInteger(NewLateBinding.LateGet(eTable, null, "eventTextSize", new object[0], null, null, null))) }, null, null);
					F = Conversions.ToInteger(Operators.AddObject(F, NewLateBinding.LateGet(eTable, null, "eventTextSize", new object[0], null, null, null)));
					this.CampaignTable[0].PriorityEventEntries[i] = (EventNode)eTable;
				}
			}

			this.CampaignTable[0].CampMapSize = BitConverter.ToUInt16(uncompressedCampFile, F);
			F += 2;
			Array.Resize(ref this.CampaignTable[0].CampMap, this.CampaignTable[0].CampMapSize);

			int loopLimit = this.CampaignTable[0].CampMapSize - 1;

			for (int i = 0; i <= loopLimit; i++)
			{
				this.CampaignTable[0].CampMap[i] = Buffer.GetByte(uncompressedCampFile, F);
				F += 1;
			}

			this.CampaignTable[0].LastIndexNum = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			this.CampaignTable[0].NumAvailableSquadrons = BitConverter.ToInt16(uncompressedCampFile, F);
			F += 2;
			Array.Resize(ref this.CampaignTable[0].SquadInfo, this.CampaignTable[0].NumAvailableSquadrons);

			loopLimit = this.CampaignTable[0].NumAvailableSquadrons - 1;

			for (int i = 0; i <= loopLimit; i++)
			{
				this.CampaignTable[0].SquadInfo[i].X = BitConverter.ToSingle(uncompressedCampFile, F);
				F += 4;
				this.CampaignTable[0].SquadInfo[i].Y = BitConverter.ToSingle(uncompressedCampFile, F);
				F += 4;
				this.CampaignTable[0].SquadInfo[i].id.num_ = BitConverter.ToUInt32(uncompressedCampFile, F);
				F += 4;
				this.CampaignTable[0].SquadInfo[i].id.creator_ = BitConverter.ToUInt32(uncompressedCampFile, F);
				F += 4;
				this.CampaignTable[0].SquadInfo[i].descriptionIndex = BitConverter.ToInt16(uncompressedCampFile, F);
				F += 2;
				this.CampaignTable[0].SquadInfo[i].nameId = BitConverter.ToInt16(uncompressedCampFile, F);
				F += 2;
				this.CampaignTable[0].SquadInfo[i].airbaseIcon = BitConverter.ToInt16(uncompressedCampFile, F);
				F += 2;
				this.CampaignTable[0].SquadInfo[i].squadronPath = BitConverter.ToInt16(uncompressedCampFile, F);
				F += 2;
				this.CampaignTable[0].SquadInfo[i].specialty = Buffer.GetByte(uncompressedCampFile, F);
				F += 1;
				this.CampaignTable[0].SquadInfo[i].currentStrength = Buffer.GetByte(uncompressedCampFile, F);
				F += 1;
				this.CampaignTable[0].SquadInfo[i].country = Buffer.GetByte(uncompressedCampFile, F);
				F += 1;

				if (version >= 102)
				{
					Array.Resize(ref this.CampaignTable[0].SquadInfo[i].airbaseName, 80);
					this.CampaignTable[0].SquadInfo[i].airbaseName = Conversions.ToCharArrayRankOne(this.L.FixName(Encoding.Default.GetString(uncompressedCampFile, F, 80)));
					F += 80;
					this.CampaignTable[0].SquadInfo[i].padding = Buffer.GetByte(uncompressedCampFile, F);
					F += 1;
					this.CampaignTable[0].SquadInfo[i].flags = BitConverter.ToInt32(uncompressedCampFile, F);
					F += 4;
					this.CampaignTable[0].SquadInfo[i].campId = BitConverter.ToInt16(uncompressedCampFile, F);
					F += 2;
					this.CampaignTable[0].SquadInfo[i].texSet = BitConverter.ToInt16(uncompressedCampFile, F);
					F += 2;
					Array.Resize(ref this.CampaignTable[0].SquadInfo[i].squadronName, 80);
					this.CampaignTable[0].SquadInfo[i].squadronName = Conversions.ToCharArrayRankOne(this.L.FixName(Encoding.Default.GetString(uncompressedCampFile, F, 80)));
					F += 80;
				}
				else
				{
					Array.Resize(ref this.CampaignTable[0].SquadInfo[i].airbaseName, 40);
					this.CampaignTable[0].SquadInfo[i].airbaseName = Conversions.ToCharArrayRankOne(this.L.FixName(Encoding.Default.GetString(uncompressedCampFile, F, 40)));
					F += 40;
					this.CampaignTable[0].SquadInfo[i].squadronName = Conversions.ToCharArrayRankOne("");
					this.CampaignTable[0].SquadInfo[i].padding = Buffer.GetByte(uncompressedCampFile, F);
					F += 1;
				}
			}

			this.CampaignTable[0].Tempo = Buffer.GetByte(uncompressedCampFile, F);
			F += 1;
			this.CampaignTable[0].CreatorIP = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].CreationTime = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;
			this.CampaignTable[0].CreationRand = BitConverter.ToUInt32(uncompressedCampFile, F);
			F += 4;

			CorrectTeamName();
		}

		private void CorrectTeamName()
		{
			if (string.Compare(this.CampaignTable[0].TheaterName, "Israel", false) == 0)
			{
				int loopStart = this.TeamBasicInfoTable.Length - 1;
				int Num = loopStart;

				for (int i = 0; i <= Num; i++)
				{
					if (string.Compare(Strings.Trim(this.TeamBasicInfoTable[i].teamName), "ATO", false) == 0 | Conversions.ToBoolean(Strings.Trim(Conversions.ToString(string.Compare(this.TeamBasicInfoTable[i].teamName, "ATO l", false) == 0))))
					{
						this.TeamBasicInfoTable[i].teamName = "Israel";
					}
				}
			}
		}

		private void CorrectTeaName()
		{
			if (string.Compare(this.CampaignTable[0].TheaterName, "Israel", false) == 0)
			{
				int loopStart = this.TeamTable.Length - 1;
				int Num = loopStart;

				for (int i = 0; i <= Num; i++)
				{
					if (string.Compare(Strings.Trim(this.TeamTable[i].name), "ATO", false) == 0 | Conversions.ToBoolean(Strings.Trim(Conversions.ToString(string.Compare(this.TeamTable[i].name, "ATO l", false) == 0))))
					{
						this.TeamTable[i].name = "Israel";
					}
				}
			}
		}

		private void ReadEvt(byte[] contents, int version)
		{
			CampEvent[] localTable = new EvtFile(contents, version).campEvents;

			if (localTable != null)
			{
				foreach (CampEvent e in localTable)
				{
					Array.Resize(ref this.EventsTable, this.EvtNR + 1);
					this.EventsTable[this.EvtNR] = e;
					this.EvtNR += 1;
				}
			}
		}

		private void ReadPolitical(byte[] contents, int version, int numTeams)
		{
			object localfile = new PolFile(contents, version);
			this.TeamMask = Conversions.ToByte(NewLateBinding.LateGet(localfile, null, "teammask", new object[0], null, null, null));
			PrimaryObjective[] localTable = (PrimaryObjective[])NewLateBinding.LateGet(localfile, null, "primaryObjectives", new object[0], null, null, null);

			if (localTable != null)
			{
				foreach (PrimaryObjective e in localTable)
				{
					Array.Resize(ref this.PoliticalTable, this.PolNR + 1);
					this.PoliticalTable[this.PolNR] = e;
					this.PolNR += 1;
				}
			}
		}

		private void ReadPst(byte[] contents, int version)
		{
			PersistantObject[] localTable = new PstFile(contents, version).persistantObjects;

			if (localTable != null)
			{
				foreach (PersistantObject p in localTable)
				{
					Array.Resize(ref this.PersistantTable, this.PstNR + 1);
					this.PersistantTable[this.PstNR] = p;
					this.PstNR += 1;
				}
			}
		}

		public int GetSquadNrinInfoTable(VU_ID Id)
		{
			int GetSquadNrinInfoTable = -1;
			int loopStart = this.CampaignTable[0].SquadInfo.Length - 1;
			int Num = loopStart;

			for (int i = 0; i <= Num; i++)
			{
				if (this.CampaignTable[0].SquadInfo[i].id.num_ == Id.num_ && this.CampaignTable[0].SquadInfo[i].id.creator_ == Id.creator_)
				{
					return i;
				}
			}

			return GetSquadNrinInfoTable;
		}

		private void RebuildPowerStationList()
		{
			Array.Resize(ref this.PowerStationList, 0);

			int loopStart = this.ObjectiveTable.Length - 1;

			for (int i = 0; i <= loopStart; i++)
			{
				int E = this.ObjectiveTable[i].entityType - 100;
				if (E >= 0 && E < this.classTableEntries.Length)
				{
					int classFlag = this.classTableEntries[E].vuClassData.classInfo_[2];
					switch (classFlag)
					{
						case 17:
						case 20:
							Array.Resize(ref this.PowerStationList, this.PowerStationList.Length + 1);
							this.PowerStationList[this.PowerStationList.Length - 1] = this.ObjectiveCopy(i);
							break;
					}
				}
			}
		}

		public void ReadObjectives(string FileName)
		{
			if (!File.Exists(FileName))
			{
				MessageBox.Show("Could Not find:  " + FileName, "Warning");
			}
			else
			{
				int Version = this.GetFileVersion(FileName);
				if (Version == -1)
				{
					Version = 73;
				}

				byte[] buffer = new byte[checked((long)new FileInfo(FileName).Length - 1L + 1L)];

				try
				{
					using (FileStream fs = new FileStream(FileName, FileMode.Open))
					{
						fs.Seek(0L, SeekOrigin.Begin);
						fs.Read(buffer, 0, buffer.Length);
						fs.Close();
					}
				}
				catch (Exception)
				{
					MessageBox.Show("Unable to open file: " + FileName, "Error");
					return;
				}

				int num = BitConverter.ToInt32(buffer, 0);
				int num2 = BitConverter.ToInt32(buffer, num);
				num += 4;

				int loopStart = num2 - 1;
				int loopLimit = loopStart;
				for (int i = 0; i <= loopLimit; i++)
				{
					byte length = buffer[num];
					num += 1;
					string text = Encoding.Default.GetString(buffer, num, length);
					num += length;

					uint pos = (uint)BitConverter.ToInt32(buffer, num);
					num += 4;

					uint pos2 = (uint)BitConverter.ToInt32(buffer, num);
					num += 4;

					if (string.Compare((new FileInfo(text)).Extension.ToUpperInvariant(), ".OBJ", false) == 0)
					{
						this.ObjNr = 0;

						int C = (int)pos;
						int height = BitConverter.ToInt16(buffer, C);
						C += 2;
						C += 4;
						int size = BitConverter.ToInt32(buffer, C);
						C += 4;
						Array.Resize(ref this.ObjectiveTable, height);

						byte[] temp1cmp_data = new byte[size + 10 + 1];
						Array.Copy(buffer, pos, temp1cmp_data, 0, size + 10);

						int Pos = 0;
						this.ReadObjFile(temp1cmp_data, Version, Pos);
					}
				}
			}
		}

		public void BuildDivisionData()
		{
			Array.Resize(ref this.DivisionTable, 0);

			int loopStart = this.UnitTable.Length - 1;

			for (int i = 0; i <= loopStart; i++)
			{
				if (isParent(i))
				{
					int BrigId = this.GetBrigadeNr(this.UnitTable[i].id);
					int BattId = this.GetBattalionNr(this.UnitTable[i].id);

					if (BrigId != -1)
					{
						int div = this.BrigadeTable[BrigId].division;
						if (div != 0)
						{
							this.AddDiv(div, this.BrigadeTable[BrigId].owner, this.BrigadeTable[BrigId].id);
						}
					}

					if (BattId != -1)
					{
						int div = this.BattalionTable[BattId].division;
						if (div != 0)
						{
							this.AddDiv(div, this.BattalionTable[BattId].owner, this.BattalionTable[BattId].id);
						}
					}
				}
			}

			this.UpdateDivisionStats();
		}

		private void AddDiv(int Div, int Team, VU_ID ID)
		{
			bool found = false;

			if (this.DivisionTable == null)
			{
				Array.Resize(ref this.DivisionTable, 0);
			}

			int loopStart = this.DivisionTable.Length - 1;

			for (int i = 0; i <= loopStart; i++)
			{
				if (this.DivisionTable[i].nid == Div & this.DivisionTable[i].owner == Team)
				{
					this.DivisionTable[i].elements += 1;
					Array.Resize(ref this.DivisionTable[i].element, this.DivisionTable[i].elements);
					this.DivisionTable[i].element[this.DivisionTable[i].elements - 1] = ID;
					found = true;
				}
			}

			if (!found)
			{
				Array.Resize(ref this.DivisionTable, this.DivisionTable.Length + 1);
				int div = this.DivisionTable.Length - 1;
				this.DivisionTable[div] = new Division();
				this.DivisionTable[div].nid = (short)Div;
				this.DivisionTable[div].owner = (short)Team;
				this.DivisionTable[div].elements = 1;
				Array.Resize(ref this.DivisionTable[div].element, this.DivisionTable[div].elements);
				this.DivisionTable[this.DivisionTable.Length - 1].element[0] = ID;
			}
		}
	}
}
