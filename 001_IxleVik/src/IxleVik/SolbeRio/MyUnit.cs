/*
 * Builds a unit record from raw game fields, and the constructor turns the unit's grid X/Y into
 * latitude/longitude text, decimal degrees, a Position, a threat priority and a GameTime. The
 * distance to the player's own position is set afterwards by SetDistanceXY or SetDistance, and
 * both write DistanceToOwn. Priority supplies the name-to-value table used by the constructor. The
 * parameterless constructor leaves every field, including the coordinate helpers, unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BMSLocation;
using BMSUtils;

namespace IxleVik.SolbeRio;

public class MyUnit
{
    private readonly clsCoordinates _objC;

    private readonly clsPhyconst _p;

    public string AssObj;

    public string BaseFlag;

    public string Callsign;

    public short CampId;

    public string Lat;

    public string Long;

    public double LatDec;

    public double LongDec;

    public string Coordinates;

    public short DestX;

    public short DestY;

    public string Division;

    public string Element;

    public int Fuel;

    public string Home;

    public string ID;

    public string InActive;

    public string Info;

    public string Name;

    public string NoPlan;

    public int Nr;

    public string Order;

    public string Reinf;

    public string Supply;

    public string Time;

    public string Type;

    public string UFlag;

    public string UHF;

    public string VHF;

    public short X;

    public short Y;

    public double DistanceToOwn;

    public Position Position;

    public double Priority;

    public GameTime GameTime;

    public Flight Flight;

    public MyUnit()
    {
    }

    public MyUnit(FalconArea falconArea, int nr, string name, string type, string callsign, string info, string home,
        string element, string time, string iD, short campId, string uHF, string vHF, string inActive, string noPlan,
        string baseFlag, string uFlag, string assObj, short x, short destx, short y, short desty, string supply, int fuel,
        string reinf, string order = "", string division = "", Flight flight = null)
    {
        Nr = nr;
        Name = name;
        Type = type;
        Callsign = callsign;
        Info = info;
        Home = home;
        Element = element;
        Time = time;
        ID = iD;
        CampId = campId;
        UHF = uHF;
        VHF = vHF;
        InActive = inActive;
        NoPlan = noPlan;
        BaseFlag = baseFlag;
        UFlag = uFlag;
        AssObj = assObj;
        X = x;
        DestX = destx;
        Y = y;
        DestY = desty;
        Supply = supply;
        Fuel = fuel;
        Reinf = reinf;
        Order = order;
        Division = division;
        _p = new clsPhyconst();
        _objC = new clsCoordinates(falconArea);
        // Adding 0.5 places the point at the centre of the grid cell before km are scaled to feet;
        // note that the Y value is passed to FeetToCoords first.
        var yFeet = (int)Math.Round((Y + 0.5f) * _p.KM_TO_FT);
        var xFeet = (int)Math.Round((X + 0.5f) * _p.KM_TO_FT);
        var ownLocl = _objC.FeetToCoords(yFeet, xFeet);
        Lat = _objC.GetNorthDeg(ownLocl);
        Long = _objC.GetEastDeg(ownLocl);
        Coordinates = "N" + Lat + " / E" + Long;
        LatDec = PosToDecimal("N", Lat);
        LongDec = PosToDecimal("E", Long);
        Position = new Position(LatDec, LongDec, "N", "E");
        var priority = new Priority();
        // The first table key found as a substring of Name sets the value, for example "F-16C"
        // gives 7. If no key matches, FirstOrDefault returns a default pair and Priority becomes
        // 0.
        Priority = priority.AirThreatPriority().FirstOrDefault(threat => Name.Contains(threat.Key)).Value;
        GameTime = new GameTime(Time, false);
        Flight = flight;
    }

    private double StripPos(string pos)
    {
        // Dots are removed and commas become the decimal point, so "12.345,6" becomes "12345.6".
        var result = Convert.ToDouble(pos.Replace(".", "").Replace(",", ".").Trim());
        return result;
    }

    private double PosToDecimal(string nsEw, string pos)
    {
        int degrees;
        string cropPos;
        switch (nsEw)
        {
            case "N":
            case "n":
            case "S":
            case "s":
                // Latitude text is expected as two degree digits, one separator, then six
                // characters of minutes, for example "52 12.345" gives 52 + 12.345/60 = 52.20575.
                // The letter only picks this layout; S and W do not make the result negative.
                degrees = int.Parse(pos.Substring(0, 2));
                cropPos = pos.Substring(3, 6);
                break;
            case "W":
            case "w":
            case "E":
            case "e":
            // Any unknown letter falls through to the longitude layout: three degree digits, then
            // minutes from index 4.
            default:
                degrees = int.Parse(pos.Substring(0, 3));
                cropPos = pos.Substring(4, 6);
                break;
        }

        var vedMinuten = double.Parse(cropPos);
        var result = degrees + vedMinuten / 60;
        // Results above 999 are replaced by 1.
        return result > 999 ? 1 : result;
    }

    public void SetDistanceXY(double ownX, double ownY)
    {
        // This is the plain Euclidean distance in grid units, without the half-cell offset the
        // constructor applies.
        DistanceToOwn = Math.Sqrt(Math.Pow(ownX - X, 2) + Math.Pow(ownY - Y, 2));
    }

    public void SetDistance(double ownLat, double ownLong)
    {
        // This relies on LatDec and LongDec, so it only works on instances built with the full
        // constructor.
        DistanceToOwn = Location.DistanceBetween(ownLat, ownLong, LatDec, LongDec);
        Console.WriteLine($@"{DistanceToOwn}");
    }
}

public class UnitCoord
{
    public string NeSw;

    public string Pos;

    public UnitCoord(string neSw, string pos)
    {
        NeSw = neSw;
        Pos = pos;
    }
}

public class Priority
{
    /// <summary>
    /// A new dictionary is built on each call, and its keys are matched as substrings of unit
    /// names.
    /// </summary>
    public Dictionary<string, double> AirThreatPriority()
    {
        var priorities = new Dictionary<string, double>
        {
            { "MiG-21", 5 },
            { "Rafale", 6 },
            { "F-16", 7 }
        };
        return priorities;
    }
}
