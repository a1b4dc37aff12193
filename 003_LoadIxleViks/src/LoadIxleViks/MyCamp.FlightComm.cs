/*
 * Declares state shared by the campaign loader's methods and looks up a flight's radio frequencies
 * from its callsign.
 */
using System;
using System.Collections.Generic;
using BMSUtils;
using BMSLocation;
using IxleVik.SolbeRio;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks;

public partial class MyCamp
{

	public int ObdNr;

	public string SqTexComment;

	public string g_sTileSet;

	private string StringIdxFile;

	private string StringWchFile;

	private string[] ObjectCountry;

	private string ObjectsIdxFile;

	private string ObjectsWchFile;

	private string LoadErrorText;

	private bool CancelLoad;

	/// <summary>
	/// Holds one byte per theater cell, Map_Max_X * Map_Max_Y bytes long, as filled by ReadThr.
	/// </summary>
	private byte[] TheaterCells;

	private int[] arrDoubleBat;

	public bool NewTerrainElvLoaded;

	private int TextureSets;

	private int TextureTiles;

	private string PPTFile;

	private bool blnPPTloaded;

	public int NrOfMissionSqTexSets;

	public ImageId[] ImageIds;

	private string StationComments;

	public List<MyUnit> myUnits = new();

	public int prevObdNr;

	/// <summary>
	/// Both values stay "0" when the callsign id is out of range, or when GetFltComm returns -1 or
	/// an index beyond FltRadio. The lookup key is the callsign name, a space and the callsign
	/// number. Numeric values are divided by 1000 and formatted as "#.000": "251000" gives
	/// "251.000", but "500" gives ".500" because # drops the leading zero. Non-numeric values are
	/// copied unchanged.
	/// </summary>
	public void GetFlightComm(int FltNr, ref string FltUhf, ref string FltVhf)
	{
		string text = "";
		FltUhf = "0";
		FltVhf = "0";
		if ((int)FlightTable[FltNr].callsign_id < CallsignTable.Length)
		{
			text = CallsignTable[(int)FlightTable[FltNr].callsign_id].Name + " " + Conversions.ToString((int)FlightTable[FltNr].callsign_num);
		}
		else
		{
			FltUhf = "0";
			FltVhf = "0";
		}
		int fltComm = GetFltComm(text);
		if (fltComm != -1 && fltComm < FltRadio.Length)
		{
			if (Information.IsNumeric(FltRadio[fltComm].Uhf))
			{
				float num = (float)(Conversions.ToDouble(FltRadio[fltComm].Uhf) / 1000.0);
				FltUhf = Strings.Format(num, "#.000");
			}
			else
			{
				FltUhf = FltRadio[fltComm].Uhf;
			}
			if (Information.IsNumeric(FltRadio[fltComm].Vhf))
			{
				float num2 = (float)(Conversions.ToDouble(FltRadio[fltComm].Vhf) / 1000.0);
				FltVhf = Strings.Format(num2, "#.000");
			}
			else FltVhf = FltRadio[fltComm].Vhf;
		}
	}
}
