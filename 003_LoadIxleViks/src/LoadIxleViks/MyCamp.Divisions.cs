/*
 * Fixes team names for the Israel theater and rebuilds the division list from the loaded ground
 * units. SortFiles calls CorrectTeaName after reading team data. BuildDivisionData needs
 * UnitTable, BrigadeTable and BattalionTable filled, and it ends by computing division positions.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BMSLocation;
using BMSUtils;
using static BMSUtils.F4Structs;

namespace LoadIxleViks
{
	public partial class MyCamp
	{

		/// <summary>
		/// On the Israel theater, basic team info entries named ATO (after trimming) or exactly
		/// "ATO l" are renamed to Israel. All comparisons are case-sensitive.
		/// </summary>
		private void CorrectTeamName()
		{
			if (string.Compare(this.CampaignTable[0].TheaterName, "Israel", false) == 0)
			{
				int lastIndex = this.TeamBasicInfoTable.Length - 1;

				for (int i = 0; i <= lastIndex; i++)
				{
					if (string.Compare(Strings.Trim(this.TeamBasicInfoTable[i].teamName), "ATO", false) == 0 | Conversions.ToBoolean(Strings.Trim(Conversions.ToString(string.Compare(this.TeamBasicInfoTable[i].teamName, "ATO l", false) == 0))))
					{
						this.TeamBasicInfoTable[i].teamName = "Israel";
					}
				}
			}
		}

		/// <summary>
		/// Does the same renaming as CorrectTeamName, but applies it to TeamTable names.
		/// </summary>
		private void CorrectTeaName()
		{
			if (string.Compare(this.CampaignTable[0].TheaterName, "Israel", false) == 0)
			{
				int lastIndex = this.TeamTable.Length - 1;

				for (int i = 0; i <= lastIndex; i++)
				{
					if (string.Compare(Strings.Trim(this.TeamTable[i].name), "ATO", false) == 0 | Conversions.ToBoolean(Strings.Trim(Conversions.ToString(string.Compare(this.TeamTable[i].name, "ATO l", false) == 0))))
					{
						this.TeamTable[i].name = "Israel";
					}
				}
			}
		}

		public void BuildDivisionData()
		{
			// DivisionTable is emptied first, so each call rebuilds it from scratch through
			// AddDiv.
			Array.Resize(ref this.DivisionTable, 0);

			int lastIndex = this.UnitTable.Length - 1;

			for (int i = 0; i <= lastIndex; i++)
			{
				// Only parent units count. One unit can register a division through both its
				// brigade entry and its battalion entry, and a division number of 0 is skipped.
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
	}
}
