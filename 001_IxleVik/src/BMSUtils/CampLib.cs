/*
 * Translates the numeric codes held in campaign data into display text and back, formats and
 * parses campaign time counts, and provides a few distance and bearing helpers. Most methods come
 * in pairs. A ...ToString method switches on a code and returns a label, and the matching
 * ...ToInteger method switches on that label and returns the code. Unrecognized text usually gives
 * -1, but ModeToInteger and OrdersInteger give 0. Type and subtype labels come from switches
 * nested by domain, then class, then type, so the same number means different things under
 * different parents. The time methods treat an unsigned count as CampaignHours, CampaignMinutes
 * and CampaignSeconds units per hour, minute and second, and TimeToInteger and TimesToInteger
 * rebuild that count from the day, hour, minute and second text. Every limit, conversion factor
 * and time unit is a public instance field rather than a constant, so each CampLib instance holds
 * its own copy and its methods use that copy.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BMSUtils
{
	/// <summary>
	/// Holds no state besides the public fields below, and every method reads only its arguments,
	/// those fields and enum names. One instance can therefore serve many callers, as long as
	/// nobody reassigns the fields.
	/// </summary>
	public class CampLib
	{
		/// <summary>
		/// Plain value type of three double coordinates with no behavior. Because it is a struct it
		/// is copied on assignment, so changing a copy's x, y or z leaves the original unchanged.
		/// </summary>
		public struct Dvector3
		{
			public double x;

			public double y;

			public double z;
		}

		/// <summary>
		/// Campaign time is an unsigned count of units, with 1000 of them per second. The minute,
		/// hour and day fields below are 60, 3600 and 86400 times this value, and the Get and
		/// TimeToInteger methods rely on that ratio when they divide and multiply.
		/// </summary>
		public int CampaignSeconds = 1000;

		public int CampaignMinutes = 60000;

		/// <summary>
		/// Every time formatter divides by this field, so an instance whose CampaignHours is
		/// reassigned formats the same count differently. At the default value, 7,200,000 units
		/// give hour 02.
		/// </summary>
		public int CampaignHours = 3600000;

		/// <summary>
		/// TimeToInteger multiplies the day count by this in long arithmetic and casts back to uint
		/// inside checked, so day offsets past uint.MaxValue, about 49.7 days of units, throw and
		/// are caught there.
		/// </summary>
		public int CampaignDay = 86400000;

		public int TOD_SUNUP = 300;

		public int TOD_SUNDOWN = 1260;

		public int TOD_NIGHT = 1;

		public int TOD_DAWNDUSK = 2;

		public int TOD_DAY = 3;

		/// <summary>
		/// Holds uint.MaxValue widened to long, that is 4,294,967,295, so comparisons against uint
		/// time values need no cast.
		/// </summary>
		public long INFINITE_TIME = uint.MaxValue;

		public int VEHICLES_PER_UNIT = 16;

		public int FEATURES_PER_OBJ = 32;

		public int MAXIMUM_ROLES = 16;

		public int MAXIMUM_OBJTYPES = 32;

		public int MAXIMUM_WEAPTYPES = 600;

		public int MAXIMUM_WEAPTYPES_NEW = 1000;

		public int MAX_UNIT_CHILDREN = 5;

		public int MAX_FEAT_DEPEND = 10;

		public int MAX_FEAT_DEPEND_LEGACY = 5;

		public int MAX_NUMBER_OF_OBJECTIVES = 8000;

		public int MAX_NUMBER_OF_UNITS = 4000;

		public int MAX_NUMBER_OF_VOLITILE_UNITS = 16000;

		/// <summary>
		/// Adds the three limits above as literals, 8000 + 4000 + 16000 = 28000. It is not computed
		/// from those fields, so changing one of them leaves this total unchanged.
		/// </summary>
		public int MAX_CAMP_ENTITIES = checked(8000 + 4000 + 16000);

		public int MONOMODE_OFF = 0;

		public int MONOMODE_TEXT = 1;

		public int MONOMODE_MAP = 2;

		public int HARDPOINT_MAX = 16;

		public int MAX_WEAPONS_IN_LIST = 64;

		/// <summary>
		/// RTD times DTR is about 1 (57.29578 × 0.01745329 ≈ 1.0000), so the two convert between
		/// radians and degrees in either direction. GetBearingFeet uses RTD to turn Math.Atan
		/// radians into degrees.
		/// </summary>
		public float RTD = 57.29578f;

		public float DTR = 0.01745329f;

		public float VIS_RANGE = 50000f;

		public float BIGGEST_RANDOM_NUMBER = 32767f;

		public float BOLTZ = 1.38E-23f;

		public float PI = 3.1415927f;

		public float HALF_PI = 1.5707964f;

		public float FOUR_PI_CUBED = 1984.402f;

		public float FT_TO_METERS = 0.30488f;

		public float FEET_PER_KM = 3279.98f;

		public float FEET_PER_METER = 3.27998f;

		public float METERS_TO_FT = 3.28084f;

		public float FT_TO_NM = 0.0001646f;

		public float FT_TO_KM = 0.0003048f;

		public float NM_TO_FT = 6076.211f;

		public float KM_TO_FT = 3279.98f;

		public float NM_TO_KM = 1.8522474f;

		public float KM_TO_NM = 0.5398847f;

		public float FIVE_G_TURN_RATE = 15.9f;

		public float LIGHTSPEED = 9.8331923E+08f;

		public float TASL = 518.7f;

		public float PASL = 2116.22f;

		public float RHOASL = 0.0023769f;

		public float AASL = 1116.44f;

		public float AASLK = 661.48f;

		public float GRAVITY = 32.177f;

		/// <summary>
		/// FTPSEC_TO_KNOTS and KNOTS_TO_FTPSEC are reciprocals to about six digits, since 0.592474
		/// × 1.687836 ≈ 0.999998, so a round trip through both shifts a speed only in the sixth
		/// digit.
		/// </summary>
		public float FTPSEC_TO_KNOTS = 0.592474f;

		public float KNOTS_TO_FTPSEC = 1.687836f;

		public float MILS_TO_DEGREES = 0.057296f;

		public float DTMR = 17.45f;

		public float MRTD = 0.057296f;

		public float RTMR = 1E+03f;

		public float MRTR = 0.001f;

		public float KPH_TO_FPS = 0.9111053f;

		public float EARTH_RADIUS_NM = 3443.9224f;

		public float EARTH_RADIUS_FT = 2.09257E+07f;

		public float NM_PER_MINUTE = 1.00018f;

		public float MINUTE_PER_NM = 0.9982f;

		public float FT_PER_MINUTE = 6087.0312f;

		public float MINUTE_PER_FT = 0.000164283f;

		/// <summary>
		/// Evaluated once per instance to 6087.0312 × 60 = 365,221.87 feet. It copies the literal
		/// rather than reading FT_PER_MINUTE, so changing that field does not change this one.
		/// </summary>
		public float FT_PER_DEGREE = 6087.0312f * 60f;

		public float DEG_TO_MIN = 60f;

		/// <summary>
		/// MIN_TO_DEG and SEC_TO_MIN are rounded reciprocals of 60, so multiplying by 60 and then
		/// by either gives 0.9999996 rather than exactly 1.
		/// </summary>
		public float MIN_TO_DEG = 0.01666666f;

		public float MIN_TO_SEC = 60f;

		public float SEC_TO_MIN = 0.01666666f;

		public float DEG_TO_SEC = 3600f;

		public float SEC_TO_DEG = 0.00027777778f;

		public float SEC_TO_MSEC = 1000f;

		public float MSEC_TO_SEC = 0.001f;

		/// <summary>
		/// Maps domain codes 1 through 7 to names. Code 0 and every code above 7 fall to "Unknown",
		/// which DomainToInteger does not accept back and turns into -1.
		/// </summary>
		public string DomainToString(byte Domain)
		{
			string result;
			switch (Domain)
			{
			case 1:
				result = "Abstract";
				break;
			case 2:
				result = "Air";
				break;
			case 3:
				result = "Land";
				break;
			case 4:
				result = "Sea";
				break;
			case 5:
				result = "Space";
				break;
			case 6:
				result = "UnderGround";
				break;
			case 7:
				result = "UnderSea";
				break;
			default:
				result = "Unknown";
				break;
			}
			return result;
		}

		/// <summary>
		/// Inverse of DomainToString using an exact, case-sensitive match. Any other text, null
		/// included, matches no case and leaves the initial -1, so "air" and "Unknown" both return
		/// -1.
		/// </summary>
		public int DomainToInteger(string Domain)
		{
			int result = -1;
			switch (Domain)
			{
			case "Abstract":
				result = 1;
				break;
			case "Air":
				result = 2;
				break;
			case "Land":
				result = 3;
				break;
			case "Sea":
				result = 4;
				break;
			case "Space":
				result = 5;
				break;
			case "UnderGround":
				result = 6;
				break;
			case "UnderSea":
				result = 7;
				break;
			}
			return result;
		}

		/// <summary>
		/// Class codes run from 0 through 13 here, so, unlike domains, code 0 has a name,
		/// "Abstract". Codes from 14 up give "Unknown".
		/// </summary>
		public string ClassToString(byte EClass)
		{
			string result;
			switch (EClass)
			{
			case 0:
				result = "Abstract";
				break;
			case 1:
				result = "Animal";
				break;
			case 2:
				result = "Feature";
				break;
			case 3:
				result = "Manager";
				break;
			case 4:
				result = "Objective";
				break;
			case 5:
				result = "SFX";
				break;
			case 6:
				result = "Unit";
				break;
			case 7:
				result = "Vehicle";
				break;
			case 8:
				result = "Weapon";
				break;
			case 9:
				result = "Weather";
				break;
			case 10:
				result = "Session";
				break;
			case 11:
				result = "Game";
				break;
			case 12:
				result = "Group";
				break;
			case 13:
				result = "Dialog";
				break;
			default:
				result = "Unknown";
				break;
			}
			return result;
		}

		/// <summary>
		/// Inverse of ClassToString: every label it returns for 0 through 13 maps back to the same
		/// code, and unmatched or null text gives -1.
		/// </summary>
		public int ClassToInteger(string EClass)
		{
			int result;
			switch (EClass)
			{
			case "Abstract":
				result = 0;
				break;
			case "Animal":
				result = 1;
				break;
			case "Feature":
				result = 2;
				break;
			case "Manager":
				result = 3;
				break;
			case "Objective":
				result = 4;
				break;
			case "SFX":
				result = 5;
				break;
			case "Unit":
				result = 6;
				break;
			case "Vehicle":
				result = 7;
				break;
			case "Weapon":
				result = 8;
				break;
			case "Weather":
				result = 9;
				break;
			case "Session":
				result = 10;
				break;
			case "Game":
				result = 11;
				break;
			case "Group":
				result = 12;
				break;
			case "Dialog":
				result = 13;
				break;
			default:
				result = -1;
				break;
			}
			return result;
		}

		/// <summary>
		/// Picks a label by switching on Domain first and then on EClass, so a Type number is
		/// meaningful only together with both parents; (2, 7, 6) gives "Missile" while (4, 7, 6)
		/// gives "Cruiser". Combinations that reach no assignment, and any Domain above 7, return
		/// the initial empty string. Other branches fall back to the type as digits, so (2, 7, 9)
		/// returns "9" but (2, 6, 4) returns "".
		/// </summary>
		public string TypeToString(byte Domain, byte EClass, byte Type)
		{
			string text = "";
			switch (Domain)
			{
			// Domain 0 returns "0" for every class and type, matching TypeToInteger, which returns
			// 0 for Domain 0 whatever the text.
			case 0:
				text = "0";
				break;
			case 1:
				// In domain 1, class 0 names only type 1. Types 2 and 3 come back as digits, and
				// any other type as an empty string.
				if (EClass != 0)
				{
					if (EClass != 3)
					{
						if (EClass != 8)
						{
							// Classes 9 through 13 in domain 1 yield an empty string. Classes 1,
							// 2, 4 to 7 and 14 upward yield the type as digits.
							if (EClass > 8 && EClass <= 13)
							{
								text = "";
							}
							else
							{
								text = Conversions.ToString(Type);
							}
						}
						else
						{
							// Weapon types outside 1 to 5 have no default here and stay empty.
							switch (Type)
							{
							case 1:
								text = "Nothing";
								break;
							case 2:
								text = "MineSweep";
								break;
							case 3:
								text = "Gun";
								break;
							case 4:
								text = "Rack";
								break;
							case 5:
								text = "Launcher";
								break;
							}
						}
					}
					else if (Type == 1)
					{
						text = "Team";
					}
				}
				else if (Type != 1)
				{
					if (Type != 2)
					{
						if (Type == 3)
						{
							text = "3";
						}
					}
					else
					{
						text = "2";
					}
				}
				else
				{
					text = "Flying Eye";
				}
				break;
			case 2:
				// Domain 2 classes 3 and 9 name only type 1 and leave other types empty. Class 5,
				// and any class without its own branch, returns the type as digits.
				if (EClass != 3)
				{
					if (EClass != 5)
					{
						if (EClass != 6)
						{
							if (EClass != 7)
							{
								if (EClass != 9)
								{
									text = Conversions.ToString(Type);
								}
								else if (Type == 1)
								{
									text = "Cloud";
								}
							}
							else
							{
								// Air vehicle types 1 to 8 have labels, and any other type here
								// shows as its digits.
								switch (Type)
								{
								case 1:
									text = "Airplane";
									break;
								case 2:
									text = "Bomb";
									break;
								case 3:
									text = "External Pod";
									break;
								case 4:
									text = "Fuel Tank";
									break;
								case 5:
									text = "Helicopter";
									break;
								case 6:
									text = "Missile";
									break;
								case 7:
									text = "Recon";
									break;
								case 8:
									text = "Rocket";
									break;
								default:
									text = Type.ToString();
									break;
								}
							}
						}
						else
						{
							// Domain 2 unit types 1 to 3 have labels, and unlisted unit types have
							// no default, so they stay empty rather than showing digits.
							switch (Type)
							{
							case 1:
								text = "Flight";
								break;
							case 2:
								text = "Package";
								break;
							case 3:
								text = "Squadron";
								break;
							}
						}
					}
					else
					{
						text = Conversions.ToString(Type);
					}
				}
				else if (Type == 1)
				{
					text = "ATM";
				}
				break;
			// Domain 3 picks its class with a flat switch. For unlisted types, classes 0, 3, 4 and
			// 6 return an empty string, while classes 2 and 7 and every class without a case fall
			// back to the digits.
			case 3:
				switch (EClass)
				{
				case 0:
					if (Type != 1)
					{
						if (Type != 2)
						{
							if (Type == 3)
							{
								text = "?";
							}
						}
						else
						{
							text = "2";
						}
					}
					else
					{
						text = "1";
					}
					break;
				case 2:
					// Feature types 1 to 68. TypeToInteger maps each of these labels back to the
					// same number and also accepts "Air Terminal" for 39.
					switch (Type)
					{
					case 1:
						text = "Nothing";
						break;
					case 2:
						text = "Ctrl Tower";
						break;
					case 3:
						text = "Barn";
						break;
					case 4:
						text = "Bunker";
						break;
					case 5:
						text = "Bush";
						break;
					case 6:
						text = "Factorys";
						break;
					case 7:
						text = "Church";
						break;
					case 8:
						text = "City Hall";
						break;
					case 9:
						text = "Dock";
						break;
					case 10:
						text = "Depot";
						break;
					case 11:
						text = "Runway";
						break;
					case 12:
						text = "Warehouse";
						break;
					case 13:
						text = "Helipad";
						break;
					case 14:
						text = "Fuel Tanks";
						break;
					case 15:
						text = "Nuke Plant";
						break;
					case 16:
						text = "Bridges";
						break;
					case 17:
						text = "Pier";
						break;
					case 18:
						text = "Power Pole";
						break;
					case 19:
						text = "Shop";
						break;
					case 20:
						text = "Power Tower";
						break;
					case 21:
						text = "Apartment";
						break;
					case 22:
						text = "House";
						break;
					case 23:
						text = "Power Plant";
						break;
					case 24:
						text = "Taxi Sign";
						break;
					case 25:
						text = "Nav Beacon";
						break;
					case 26:
						text = "Radar Site";
						break;
					case 27:
						text = "Craters";
						break;
					case 28:
						text = "Radars";
						break;
					case 29:
						text = "Radio Tower";
						break;
					case 30:
						text = "Taxiway";
						break;
					case 31:
						text = "Rail Terminals";
						break;
					case 32:
						text = "Refinery";
						break;
					case 33:
						text = "SAM";
						break;
					case 34:
						text = "SHED";
						break;
					case 35:
						text = "Barraks";
						break;
					case 36:
						text = "Tree";
						break;
					case 37:
						text = "Water Tower";
						break;
					case 38:
						text = "Town Hall";
						break;
					case 39:
						text = "Terminal";
						break;
					case 40:
						text = "Shrine";
						break;
					case 41:
						text = "Park";
						break;
					case 42:
						text = "Office Block";
						break;
					case 43:
						text = "TV Station";
						break;
					case 44:
						text = "Hotel";
						break;
					case 45:
						text = "Hanger";
						break;
					case 46:
						text = "Lights";
						break;
					case 47:
						text = "VASI";
						break;
					case 48:
						text = "Tank";
						break;
					case 49:
						text = "Fence";
						break;
					case 50:
						text = "Parking Lot";
						break;
					case 51:
						text = "Smoke Stack";
						break;
					case 52:
						text = "Building";
						break;
					case 53:
						text = "Cool Tower";
						break;
					case 54:
						text = "Cont Dome";
						break;
					case 55:
						text = "Guard House";
						break;
					case 56:
						text = "Transformer";
						break;
					case 57:
						text = "Ammo Dump";
						break;
					case 58:
						text = "Art Site";
						break;
					case 59:
						text = "Office";
						break;
					case 60:
						text = "Chem Plant";
						break;
					case 61:
						text = "Tower";
						break;
					case 62:
						text = "Hospital";
						break;
					case 63:
						text = "Shop Block";
						break;
					case 64:
						text = "Static";
						break;
					case 65:
						text = "Runway Marker";
						break;
					case 66:
						text = "Stadium";
						break;
					case 67:
						text = "Monument";
						break;
					case 68:
						text = "Arrestor Cable";
						break;
					default:
						text = Type.ToString();
						break;
					}
					break;
				case 3:
					if (Type == 1)
					{
						text = "GTM";
					}
					break;
				case 4:
					// Objective types 1 to 31, with no default. TypeToInteger also accepts "Hill
					// Top", "Intersect" and "PowerPlant" for 14, 15 and 20.
					switch (Type)
					{
					case 1:
						text = "Airbase";
						break;
					case 2:
						text = "AirStrip";
						break;
					case 3:
						text = "ArmyBase";
						break;
					case 4:
						text = "Beach";
						break;
					case 5:
						text = "Border";
						break;
					case 6:
						text = "Bridge";
						break;
					case 7:
						text = "Chemical";
						break;
					case 8:
						text = "City";
						break;
					case 9:
						text = "Com Control";
						break;
					case 10:
						text = "Depot";
						break;
					case 11:
						text = "Factory";
						break;
					case 12:
						text = "Fort";
						break;
					case 13:
						text = "Fortification";
						break;
					case 14:
						text = "Scenery";
						break;
					case 15:
						text = "Intersection";
						break;
					case 16:
						text = "Nav Beacon";
						break;
					case 17:
						text = "Nuclear";
						break;
					case 18:
						text = "Pass";
						break;
					case 19:
						text = "Port";
						break;
					case 20:
						text = "Power Plant";
						break;
					case 21:
						text = "Radar";
						break;
					case 22:
						text = "Radio Tower";
						break;
					case 23:
						text = "Rail Terminal";
						break;
					case 24:
						text = "Railroad";
						break;
					case 25:
						text = "Refinery";
						break;
					case 26:
						text = "Road";
						break;
					case 27:
						text = "Sea";
						break;
					case 28:
						text = "Town";
						break;
					case 29:
						text = "Village";
						break;
					case 30:
						text = "Harts";
						break;
					case 31:
						text = "SAM Site";
						break;
					}
					break;
				case 6:
					switch (Type)
					{
					case 1:
						text = "Battalion";
						break;
					case 2:
						text = "Brigade";
						break;
					}
					break;
				case 7:
					switch (Type)
					{
					case 1:
						text = "Foot";
						break;
					case 2:
						text = "Towed";
						break;
					case 3:
						text = "Tracked";
						break;
					case 4:
						text = "Wheeled";
						break;
					default:
						text = Type.ToString();
						break;
					}
					break;
				default:
					text = Type.ToString();
					break;
				}
				break;
			// Sea domain: class 3 and class 6 each name only type 1, and class 7 names types 1 to
			// 14 and leaves the rest empty. Every other class gives the digits.
			case 4:
				if (EClass != 3)
				{
					if (EClass != 6)
					{
						if (EClass != 7)
						{
							text = Conversions.ToString(Type);
						}
						else
						{
							switch (Type)
							{
							case 1:
								text = "Assault";
								break;
							case 2:
								text = "Boat";
								break;
							case 3:
								text = "Buoy";
								break;
							case 4:
								text = "Capital Ship";
								break;
							case 5:
								text = "Cargo";
								break;
							case 6:
								text = "Cruiser";
								break;
							case 7:
								text = "Depth Charge";
								break;
							case 8:
								text = "Destroyer";
								break;
							case 9:
								text = "Frigate";
								break;
							case 10:
								text = "Patrol";
								break;
							case 11:
								text = "Raft";
								break;
							case 12:
								text = "Ship";
								break;
							case 13:
								text = "Tanker";
								break;
							case 14:
								text = "Torpedo";
								break;
							}
						}
					}
					else if (Type == 1)
					{
						text = "TaskForce";
					}
				}
				else if (Type == 1)
				{
					text = "NTM";
				}
				break;
			// Domains 5 and 6 have no labels at all and always return the type as digits.
			case 5:
				text = Conversions.ToString(Type);
				break;
			case 6:
				text = Conversions.ToString(Type);
				break;
			// Classes 3, 6 and 7 each name only type 1 and leave other types empty. Every other
			// class returns the digits.
			case 7:
				if (EClass == 3)
				{
					if (Type == 1)
					{
						text = "NTM";
					}
				}
				else if (EClass == 6)
				{
					if (Type == 1)
					{
						text = "Wolfpack";
					}
				}
				else if (EClass == 7)
				{
					if (Type == 1)
					{
						text = "Submarine";
					}
				}
				else
				{
					text = Conversions.ToString(Type);
				}
				break;
			}
			return text;
		}

		/// <summary>
		/// Inverse of TypeToString over the same Domain and EClass nesting, using exact,
		/// case-sensitive matches and -1 for unrecognized text in most branches. The digit
		/// fallbacks of TypeToString are not parsed back, so TypeToString(2, 7, 9) gives "9" but
		/// TypeToInteger(2, 7, "9") gives -1.
		/// </summary>
		public int TypeToInteger(byte Domain, byte EClass, string Type)
		{
			int result = -1;
			switch (Domain)
			{
			case 0:
				result = 0;
				break;
			case 1:
				if (EClass != 0)
				{
					if (EClass != 3)
					{
						if (EClass == 8)
						{
							// Operators.CompareString with false compares ordinally and treats
							// null like an empty string. None of the labels is empty, so null text
							// never matches.
							if (Operators.CompareString(Type, "Nothing", false) == 0)
							{
								result = 1;
							}
							else if (Operators.CompareString(Type, "MineSweep", false) == 0)
							{
								result = 2;
							}
							else if (Operators.CompareString(Type, "Gun", false) == 0)
							{
								result = 3;
							}
							else if (Operators.CompareString(Type, "Rack", false) == 0)
							{
								result = 4;
							}
							else if (Operators.CompareString(Type, "Launcher", false) == 0)
							{
								result = 5;
							}
							else
							{
								result = -1;
							}
						}
						else
						{
							result = -1;
						}
					}
					else if (Operators.CompareString(Type, "Team", false) == 0)
					{
						result = 1;
					}
				}
				else if (Operators.CompareString(Type, "Flying Eye", false) == 0)
				{
					result = 1;
				}
				break;
			case 2:
				if (EClass != 3)
				{
					if (EClass != 5)
					{
						if (EClass != 6)
						{
							if (EClass != 7)
							{
								if (EClass != 9)
								{
									result = -1;
								}
								else if (Operators.CompareString(Type, "Cloud", false) == 0)
								{
									result = 1;
								}
							}
							else
							{
								// "Electronics" is accepted as a second name for 3, though
								// TypeToString writes "External Pod" for that number.
								switch (Type)
								{
								case "Airplane":
									result = 1;
									break;
								case "Bomb":
									result = 2;
									break;
								case "External Pod":
									result = 3;
									break;
								case "Electronics":
									result = 3;
									break;
								case "Fuel Tank":
									result = 4;
									break;
								case "Helicopter":
									result = 5;
									break;
								case "Missile":
									result = 6;
									break;
								case "Recon":
									result = 7;
									break;
								case "Rocket":
									result = 8;
									break;
								default:
									result = -1;
									break;
								}
							}
						}
						else
						{
							// The break after each match leaves the outer switch on Domain
							// directly, skipping the -1 assignment that follows.
							if (Operators.CompareString(Type, "Flight", false) == 0)
							{
								result = 1;
								break;
							}
							if (Operators.CompareString(Type, "Package", false) == 0)
							{
								result = 2;
								break;
							}
							if (Operators.CompareString(Type, "Squadron", false) == 0)
							{
								result = 3;
								break;
							}
							result = -1;
						}
					}
					else
					{
						result = -1;
					}
				}
				else if (Operators.CompareString(Type, "ATM", false) == 0)
				{
					result = 1;
				}
				break;
			case 3:
				// Domain 3 uses an if chain on EClass. Class 0 has labels in TypeToString but no
				// branch here, so its text returns -1.
				if (EClass == 2)
				{
					switch (Type)
					{
					case "Nothing":
						result = 1;
						break;
					case "Ctrl Tower":
						result = 2;
						break;
					case "Barn":
						result = 3;
						break;
					case "Bunker":
						result = 4;
						break;
					case "Bush":
						result = 5;
						break;
					case "Factorys":
						result = 6;
						break;
					case "Church":
						result = 7;
						break;
					case "City Hall":
						result = 8;
						break;
					case "Dock":
						result = 9;
						break;
					case "Depot":
						result = 10;
						break;
					case "Runway":
						result = 11;
						break;
					case "Warehouse":
						result = 12;
						break;
					case "Helipad":
						result = 13;
						break;
					case "Fuel Tanks":
						result = 14;
						break;
					case "Nuke Plant":
						result = 15;
						break;
					case "Bridges":
						result = 16;
						break;
					case "Pier":
						result = 17;
						break;
					case "Power Pole":
						result = 18;
						break;
					case "Shop":
						result = 19;
						break;
					case "Power Tower":
						result = 20;
						break;
					case "Apartment":
						result = 21;
						break;
					case "House":
						result = 22;
						break;
					case "Power Plant":
						result = 23;
						break;
					case "Taxi Sign":
						result = 24;
						break;
					case "Nav Beacon":
						result = 25;
						break;
					case "Radar Site":
						result = 26;
						break;
					case "Craters":
						result = 27;
						break;
					case "Radars":
						result = 28;
						break;
					case "Radio Tower":
						result = 29;
						break;
					case "Taxiway":
						result = 30;
						break;
					case "Rail Terminals":
						result = 31;
						break;
					case "Refinery":
						result = 32;
						break;
					case "SAM":
						result = 33;
						break;
					case "SHED":
						result = 34;
						break;
					case "Barraks":
						result = 35;
						break;
					case "Tree":
						result = 36;
						break;
					case "Water Tower":
						result = 37;
						break;
					case "Town Hall":
						result = 38;
						break;
					case "Terminal":
						result = 39;
						break;
					case "Air Terminal":
						result = 39;
						break;
					case "Shrine":
						result = 40;
						break;
					case "Park":
						result = 41;
						break;
					case "Office Block":
						result = 42;
						break;
					case "TV Station":
						result = 43;
						break;
					case "Hotel":
						result = 44;
						break;
					case "Hanger":
						result = 45;
						break;
					case "Lights":
						result = 46;
						break;
					case "VASI":
						result = 47;
						break;
					case "Tank":
						result = 48;
						break;
					case "Fence":
						result = 49;
						break;
					case "Parking Lot":
						result = 50;
						break;
					case "Smoke Stack":
						result = 51;
						break;
					case "Building":
						result = 52;
						break;
					case "Cool Tower":
						result = 53;
						break;
					case "Cont Dome":
						result = 54;
						break;
					case "Guard House":
						result = 55;
						break;
					case "Transformer":
						result = 56;
						break;
					case "Ammo Dump":
						result = 57;
						break;
					case "Art Site":
						result = 58;
						break;
					case "Office":
						result = 59;
						break;
					case "Chem Plant":
						result = 60;
						break;
					case "Tower":
						result = 61;
						break;
					case "Hospital":
						result = 62;
						break;
					case "Shop Block":
						result = 63;
						break;
					case "Static":
						result = 64;
						break;
					case "Runway Marker":
						result = 65;
						break;
					case "Stadium":
						result = 66;
						break;
					case "Monument":
						result = 67;
						break;
					case "Arrestor Cable":
						result = 68;
						break;
					default:
						result = -1;
						break;
					}
				}
				else if (EClass == 3)
				{
					if (Operators.CompareString(Type, "GTM", false) == 0)
					{
						result = 1;
					}
				}
				else if (EClass == 4)
				{
					switch (Type)
					{
					case "Airbase":
						result = 1;
						break;
					case "AirStrip":
						result = 2;
						break;
					case "ArmyBase":
						result = 3;
						break;
					case "Beach":
						result = 4;
						break;
					case "Border":
						result = 5;
						break;
					case "Bridge":
						result = 6;
						break;
					case "Chemical":
						result = 7;
						break;
					case "City":
						result = 8;
						break;
					case "Com Control":
						result = 9;
						break;
					case "Depot":
						result = 10;
						break;
					case "Factory":
						result = 11;
						break;
					case "Fort":
						result = 12;
						break;
					case "Fortification":
						result = 13;
						break;
					case "Scenery":
						result = 14;
						break;
					case "Hill Top":
						result = 14;
						break;
					case "Intersection":
						result = 15;
						break;
					case "Intersect":
						result = 15;
						break;
					case "Nav Beacon":
						result = 16;
						break;
					case "Nuclear":
						result = 17;
						break;
					case "Pass":
						result = 18;
						break;
					case "Port":
						result = 19;
						break;
					case "Power Plant":
						result = 20;
						break;
					case "PowerPlant":
						result = 20;
						break;
					case "Radar":
						result = 21;
						break;
					case "Radio Tower":
						result = 22;
						break;
					case "Rail Terminal":
						result = 23;
						break;
					case "Railroad":
						result = 24;
						break;
					case "Refinery":
						result = 25;
						break;
					case "Road":
						result = 26;
						break;
					case "Sea":
						result = 27;
						break;
					case "Town":
						result = 28;
						break;
					case "Village":
						result = 29;
						break;
					case "Harts":
						result = 30;
						break;
					case "SAM Site":
						result = 31;
						break;
					default:
						result = -1;
						break;
					}
				}
				else if (EClass == 6)
				{
					if (Operators.CompareString(Type, "Battalion", false) == 0)
					{
						result = 1;
					}
					else if (Operators.CompareString(Type, "Brigade", false) == 0)
					{
						result = 2;
					}
					else
					{
						result = -1;
					}
				}
				else if (EClass == 7)
				{
					if (Operators.CompareString(Type, "Foot", false) == 0)
					{
						result = 1;
					}
					else if (Operators.CompareString(Type, "Towed", false) == 0)
					{
						result = 2;
					}
					else if (Operators.CompareString(Type, "Tracked", false) == 0)
					{
						result = 3;
					}
					else if (Operators.CompareString(Type, "Wheeled", false) == 0)
					{
						result = 4;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
				break;
			case 4:
				if (EClass == 3)
				{
					if (Operators.CompareString(Type, "NTM", false) == 0)
					{
						result = 1;
					}
				}
				else if (EClass == 6)
				{
					if (Operators.CompareString(Type, "TaskForce", false) == 0)
					{
						result = 1;
					}
					else
					{
						result = -1;
					}
				}
				else if (EClass == 7)
				{
					switch (Type)
					{
					case "Assault":
						result = 1;
						break;
					case "Boat":
						result = 2;
						break;
					case "Buoy":
						result = 3;
						break;
					case "Capital Ship":
						result = 4;
						break;
					case "Cargo":
						result = 5;
						break;
					case "Cruiser":
						result = 6;
						break;
					case "Depth Charge":
						result = 7;
						break;
					case "Destroyer":
						result = 8;
						break;
					case "Frigate":
						result = 9;
						break;
					case "Patrol":
						result = 10;
						break;
					case "Raft":
						result = 11;
						break;
					case "Ship":
						result = 12;
						break;
					case "Tanker":
						result = 13;
						break;
					case "Torpedo":
						result = 14;
						break;
					default:
						result = -1;
						break;
					}
				}
				else
				{
					result = -1;
				}
				break;
			// Domain 5 accepts a single label, "Flying_Eye" with an underscore under class 6,
			// returning 1. TypeToString never produces it, since it prints digits for domain 5.
			case 5:
				if (EClass == 6)
				{
					if (Operators.CompareString(Type, "Flying_Eye", false) == 0)
					{
						result = 1;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
				break;
			// Domain 6 has no labels and always returns -1. Domains above 7 match no case and keep
			// the initial -1 too.
			case 6:
				result = -1;
				break;
			case 7:
				if (EClass == 3)
				{
					if (Operators.CompareString(Type, "NTM", false) == 0)
					{
						result = 1;
					}
				}
				else if (EClass == 6)
				{
					if (Operators.CompareString(Type, "Wolfpack", false) == 0)
					{
						result = 1;
					}
					else
					{
						result = -1;
					}
				}
				else if (EClass == 7)
				{
					if (Operators.CompareString(Type, "Submarine", false) == 0)
					{
						result = 1;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Starts from SubType as digits and replaces that only where a Domain, class and Type
		/// combination lists the value, so unlisted combinations return the number; (1, 8, 3, 1)
		/// gives "1" while (1, 8, 3, 4) gives "GUN". Unlike the Type methods, the parameters are
		/// int, so callers pass codes without narrowing them to byte.
		/// </summary>
		public string SubTypeToString(int Domain, int eClass, int Type, int SubType)
		{
			string text = Conversions.ToString(SubType);
			switch (Domain)
			{
			case 1:
				if (eClass == 8)
				{
					if (Type == 2)
					{
						if (SubType == 1)
						{
							text = "MINESWPBLADE";
						}
					}
					else if (Type == 3)
					{
						if (SubType == 4)
						{
							text = "GUN";
						}
					}
				}
				break;
			case 2:
				if (eClass == 6)
				{
					// Unit types 1 and 3 in domain 2 share one identical list of subtype names.
					if (Type == 1)
					{
						switch (SubType)
						{
						case 1:
							text = "UNIT AIR TRANSPORT";
							break;
						case 2:
							text = "UNIT ASW";
							break;
						case 3:
							text = "UNIT ATTACK";
							break;
						case 4:
							text = "UNIT ATTACK HELO";
							break;
						case 5:
							text = "UNIT AWACS";
							break;
						case 6:
							text = "UNIT BOMBER";
							break;
						case 7:
							text = "UNIT ECM";
							break;
						case 8:
							text = "UNIT FIGHTER";
							break;
						case 9:
							text = "UNIT FIGHTER BOMBER";
							break;
						case 10:
							text = "UNIT JSTAR";
							break;
						case 11:
							text = "UNIT RECON";
							break;
						case 12:
							text = "UNIT RECON HELO";
							break;
						case 13:
							text = "UNIT TANKER";
							break;
						case 14:
							text = "UNIT TRANSPORT HELO";
							break;
						case 15:
							text = "UNIT ELINT";
							break;
						case 16:
							text = "UNIT ABCCC";
							break;
						}
					}
					else if (Type == 3)
					{
						switch (SubType)
						{
						case 1:
							text = "UNIT AIR TRANSPORT";
							break;
						case 2:
							text = "UNIT ASW";
							break;
						case 3:
							text = "UNIT ATTACK";
							break;
						case 4:
							text = "UNIT ATTACK HELO";
							break;
						case 5:
							text = "UNIT AWACS";
							break;
						case 6:
							text = "UNIT BOMBER";
							break;
						case 7:
							text = "UNIT ECM";
							break;
						case 8:
							text = "UNIT FIGHTER";
							break;
						case 9:
							text = "UNIT FIGHTER BOMBER";
							break;
						case 10:
							text = "UNIT JSTAR";
							break;
						case 11:
							text = "UNIT RECON";
							break;
						case 12:
							text = "UNIT RECON HELO";
							break;
						case 13:
							text = "UNIT TANKER";
							break;
						case 14:
							text = "UNIT TRANSPORT HELO";
							break;
						case 15:
							text = "UNIT ELINT";
							break;
						case 16:
							text = "UNIT ABCCC";
							break;
						}
					}
				}
				else if (eClass == 7)
				{
					if (Type == 1)
					{
						switch (SubType)
						{
						case 1:
							text = "AIR ASW";
							break;
						case 2:
							text = "AIR ATTACK";
							break;
						case 3:
							text = "AIR AWACS";
							break;
						case 4:
							text = "AIR BOMBER";
							break;
						case 5:
							text = "AIR ECM";
							break;
						case 6:
							text = "AIR FIGHTER";
							break;
						case 7:
							text = "AIR FIGHTER BOMBER";
							break;
						case 8:
							text = "AIR JSTAR";
							break;
						case 9:
							text = "AIR RECON";
							break;
						case 10:
							text = "AIR TANKER";
							break;
						case 11:
							text = "AIR TRANSPORT";
							break;
						case 12:
							text = "AIR ELINT";
							break;
						case 13:
							text = "AIR ABCCC";
							break;
						case 14:
							text = "AIR UAV";
							break;
						}
					}
					else if (Type == 3)
					{
						switch (SubType)
						{
						case 1:
							text = "POD ECM";
							break;
						case 2:
							text = "POD CM BOTH";
							break;
						case 3:
							text = "POD CM FLARE";
							break;
						case 4:
							text = "POD CM CHAFF";
							break;
						case 5:
							text = "POD TGT";
							break;
						case 6:
							text = "POD LD";
							break;
						case 7:
							text = "POD FLIR";
							break;
						case 8:
							text = "POD NAV";
							break;
						case 9:
							text = "POD ACMI";
							break;
						case 10:
							text = "POD DATALINK";
							break;
						case 11:
							text = "POD ELS";
							break;
						case 12:
							text = "POD ELINT";
							break;
						case 13:
							text = "POD SMOKE";
							break;
						}
					}
					else if (Type == 5)
					{
						switch (SubType)
						{
						case 1:
							text = "AIR ATTACK HELO";
							break;
						case 2:
							text = "AIR RECON HELO";
							break;
						case 3:
							text = "AIR TRANSPORT HELO";
							break;
						}
					}
					else if (Type == 6)
					{
						// Missile subtype 4 has no entry and returns "4".
						switch (SubType)
						{
						case 1:
							text = "MISSILE AIR AIR";
							break;
						case 2:
							text = "MISSILE AIR GROUND";
							break;
						case 3:
							text = "MISSILE ANTI SHIP";
							break;
						case 5:
							text = "MISSILE SURF AIR";
							break;
						case 6:
							text = "MISSILE SURF SURF";
							break;
						}
					}
				}
				break;
			case 3:
				// In this branch the switch reads Type, not SubType, so every subtype of objective
				// type 8 prints "CITY". Type 23 has no entry and prints the SubType digits.
				if (eClass == 4)
				{
					switch (Type)
					{
					case 1:
						text = "AIRBASE";
						break;
					case 2:
						text = "AIRSTRIP";
						break;
					case 3:
						text = "ARMYBASE";
						break;
					case 4:
						text = "BEACH";
						break;
					case 5:
						text = "BORDER";
						break;
					case 6:
						text = "BRIDGE";
						break;
					case 7:
						text = "CHEMICAL";
						break;
					case 8:
						text = "CITY";
						break;
					case 9:
						text = "COM_CONTROL";
						break;
					case 10:
						text = "DEPOT";
						break;
					case 11:
						text = "FACTORY";
						break;
					case 12:
						text = "FORD";
						break;
					case 13:
						text = "FORTIFICATION";
						break;
					case 14:
						text = "HILL_TOP";
						break;
					case 15:
						text = "INTERSECT";
						break;
					case 16:
						text = "NAV_BEACON";
						break;
					case 17:
						text = "NUCLEAR";
						break;
					case 18:
						text = "PASS";
						break;
					case 19:
						text = "PORT";
						break;
					case 20:
						text = "POWERPLANT";
						break;
					case 21:
						text = "RADAR";
						break;
					case 22:
						text = "RADIO_TOWER";
						break;
					case 24:
						text = "RAILROAD";
						break;
					case 25:
						text = "REFINERY";
						break;
					case 26:
						text = "ROAD";
						break;
					case 27:
						text = "SEA";
						break;
					case 28:
						text = "TOWN";
						break;
					case 29:
						text = "VILLAGE";
						break;
					case 30:
						text = "HARTS";
						break;
					case 31:
						text = "SAM_SITE";
						break;
					}
				}
				else if (eClass == 6)
				{
					// Land units key on SubType alone. Type is not read, so every unit type of
					// class 6 shares these fifteen names.
					if (SubType == 1)
					{
						text = "UNIT AIR DEFENSE";
					}
					else if (SubType == 2)
					{
						text = "UNIT AIRMOBILE";
					}
					else if (SubType == 3)
					{
						text = "UNIT ARMOR";
					}
					else if (SubType == 4)
					{
						text = "UNIT ARMORED CAV";
					}
					else if (SubType == 5)
					{
						text = "UNIT ENGINEER";
					}
					else if (SubType == 6)
					{
						text = "UNIT HQ";
					}
					else if (SubType == 7)
					{
						text = "UNIT INFANTRY";
					}
					else if (SubType == 8)
					{
						text = "UNIT MARINE";
					}
					else if (SubType == 9)
					{
						text = "UNIT MECHANIZED";
					}
					else if (SubType == 10)
					{
						text = "UNIT ROCKET";
					}
					else if (SubType == 11)
					{
						text = "UNIT SP ARTILLERY";
					}
					else if (SubType == 12)
					{
						text = "UNIT SS MISSILE";
					}
					else if (SubType == 13)
					{
						text = "UNIT SUPPLY";
					}
					else if (SubType == 14)
					{
						text = "UNIT TOWED ARTILLERY";
					}
					else if (SubType == 15)
					{
						text = "UNIT RESERVE";
					}
				}
				break;
			case 4:
				// Sea units likewise key on SubType alone, with thirteen names.
				if (eClass == 6)
				{
					if (SubType == 1)
					{
						text = "UNIT AMPHIBIOUS";
					}
					else if (SubType == 2)
					{
						text = "UNIT BATTLESHIP";
					}
					else if (SubType == 3)
					{
						text = "UNIT CARRIER";
					}
					else if (SubType == 4)
					{
						text = "UNIT CRUISER";
					}
					else if (SubType == 5)
					{
						text = "UNIT DESTROYER";
					}
					else if (SubType == 6)
					{
						text = "UNIT FRIGATE";
					}
					else if (SubType == 7)
					{
						text = "UNIT PATROL";
					}
					else if (SubType == 8)
					{
						text = "SEA SUPPLY";
					}
					else if (SubType == 9)
					{
						text = "UNIT SEA TANKER";
					}
					else if (SubType == 10)
					{
						text = "UNIT SEA TRANSPORT";
					}
					else if (SubType == 11)
					{
						text = "UNIT SSGN";
					}
					else if (SubType == 12)
					{
						text = "UNIT SSN";
					}
					else if (SubType == 13)
					{
						text = "UNIT SSBN";
					}
				}
				else if (eClass == 7)
				{
					// Sea vehicles key on Type and then SubType, and each type names only its own
					// few subtypes. Type 3 has no case, so all of its subtypes come back as
					// digits.
					switch (Type)
					{
					case 1:
						if (SubType == 1)
						{
							text = "AMPHIBIOUS";
						}
						else if (SubType == 2)
						{
							text = "WASP";
						}
						break;
					case 2:
						if (SubType == 1)
						{
							text = "MISSILE BOAT";
						}
						break;
					case 4:
						if (SubType == 1)
						{
							text = "BATTLESHIP";
						}
						else if (SubType == 2)
						{
							text = "CARRIER";
						}
						break;
					case 5:
						if (SubType == 1)
						{
							text = "AMMOSHIP";
						}
						else if (SubType == 2)
						{
							text = "CSHIP1";
						}
						else if (SubType == 3)
						{
							text = "?";
						}
						else if (SubType == 4)
						{
							text = "?";
						}
						else if (SubType == 5)
						{
							text = "CSHIP2";
						}
						else if (SubType == 6)
						{
							text = "CSHIP3";
						}
						else if (SubType == 7)
						{
							text = "CSHIP4";
						}
						break;
					case 6:
						if (SubType == 1)
						{
							text = "CRUISER";
						}
						break;
					case 7:
						if (SubType == 1)
						{
							text = "DEPTHCHARGE";
						}
						break;
					case 8:
						if (SubType == 2)
						{
							text = "SPRUANCE";
						}
						break;
					case 9:
						if (SubType == 1)
						{
							text = "FRIGATE";
						}
						break;
					case 10:
						if (SubType == 1)
						{
							text = "PATROL BOAT";
						}
						break;
					case 11:
						if (SubType == 1)
						{
							text = "LIFE_RAFT";
						}
						break;
					case 12:
						if (SubType == 2)
						{
							text = "SEA_TRANSPORT";
						}
						break;
					case 13:
						if (SubType == 1)
						{
							text = "TANKER";
						}
						break;
					case 14:
						if (SubType == 1)
						{
							text = "TORPEDO";
						}
						break;
					}
				}
				break;
			}
			return text;
		}

		/// <summary>
		/// Returns a string typed as object. Ten listed numbers have names and every other number
		/// comes back as its digits, so callers may need to convert the result to string.
		/// </summary>
		public object VisTypeToString(int Nr)
		{
			switch (Nr)
			{
			case 105:
				return "DNTRUK1";
			case 106:
				return "DNTRUK2";
			case 107:
				return "DTRUCK1";
			case 108:
				return "DTANK1";
			case 113:
				return "DLNCHR";
			case 127:
				return "CRATER2";
			case 128:
				return "CRATER3";
			case 129:
				return "CRATER4";
			default:
				// Numbers 532 and 556 are tested inside the default branch. Any other unlisted
				// value breaks out to the digit fallback below.
				if (Nr != 532)
				{
					if (Nr == 556)
					{
						return "GUYDIE";
					}
				}
				else
				{
					return "FOOT_SQUAD";
				}
				break;
			}
			return Conversions.ToString(Nr);
		}

		/// <summary>
		/// Unknown text, including lower-case "normal", returns 0, the same code as "NORMAL", so a
		/// failed match cannot be told apart from a real one.
		/// </summary>
		public int ModeToInteger(string Value)
		{
			int result;
			if (Operators.CompareString(Value, "NORMAL", false) == 0)
			{
				result = 0;
			}
			else if (Operators.CompareString(Value, "CRIMSON", false) == 0)
			{
				result = 1;
			}
			else if (Operators.CompareString(Value, "SHARK", false) == 0)
			{
				result = 2;
			}
			else if (Operators.CompareString(Value, "VIPER", false) == 0)
			{
				result = 3;
			}
			else if (Operators.CompareString(Value, "TIGER", false) == 0)
			{
				result = 4;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Inverse for codes 0 to 4. Larger codes show as digits, which ModeToInteger would turn
		/// into 0.
		/// </summary>
		public string ModeToString(byte Value)
		{
			string result;
			switch (Value)
			{
			case 0:
				result = "NORMAL";
				break;
			case 1:
				result = "CRIMSON";
				break;
			case 2:
				result = "SHARK";
				break;
			case 3:
				result = "VIPER";
				break;
			case 4:
				result = "TIGER";
				break;
			default:
				result = Conversions.ToString(Value);
				break;
			}
			return result;
		}

		/// <summary>
		/// Codes above 6 return an empty string, while code 0 is named "Unknown".
		/// </summary>
		public string FtypeToString(byte Value)
		{
			string result = "";
			switch (Value)
			{
			case 0:
				result = "Unknown";
				break;
			case 1:
				result = "Feature";
				break;
			case 2:
				result = "SFX";
				break;
			case 3:
				result = "Objective";
				break;
			case 4:
				result = "Unit";
				break;
			case 5:
				result = "Vehicle";
				break;
			case 6:
				result = "Weapon";
				break;
			}
			return result;
		}

		/// <summary>
		/// Codes above 3 give "Unknown".
		/// </summary>
		public string WpndomainToString(byte Value)
		{
			string result;
			switch (Value)
			{
			case 0:
				result = "Not Weapon";
				break;
			case 1:
				result = "Air Weapon";
				break;
			case 2:
				result = "Ground Weapon";
				break;
			case 3:
				result = "Air/Ground Weapon";
				break;
			default:
				result = "Unknown";
				break;
			}
			return result;
		}

		/// <summary>
		/// Codes above 10 return an empty string.
		/// </summary>
		public string WpnclassToString(byte Value)
		{
			string result = "";
			switch (Value)
			{
			case 0:
				result = "Air to Air";
				break;
			case 1:
				result = "Rocket";
				break;
			case 2:
				result = "Dumb Bomb";
				break;
			case 3:
				result = "Gun";
				break;
			case 4:
				result = "ALQ-131";
				break;
			case 5:
				result = "Fuel Tank";
				break;
			case 6:
				result = "Air to Ground";
				break;
			case 7:
				result = "HARM";
				break;
			case 8:
				result = "SAM";
				break;
			case 9:
				result = "GBU";
				break;
			case 10:
				result = "Recon";
				break;
			}
			return result;
		}

		/// <summary>
		/// Codes above 17 return an empty string.
		/// </summary>
		public string WpntypeToString(byte Value)
		{
			string result = "";
			switch (Value)
			{
			case 0:
				result = "Gun/Tank";
				break;
			case 1:
				result = "IR AAM";
				break;
			case 2:
				result = "Radar AAM";
				break;
			case 3:
				result = "HARM/AGM";
				break;
			case 4:
				result = "Optical";
				break;
			case 5:
				result = "Mk82/Anti Sea?";
				break;
			case 6:
				result = "Dumb Bomb";
				break;
			case 7:
				result = "Laser";
				break;
			case 8:
				result = "SAM";
				break;
			case 9:
				result = "ALQ131/Rocket";
				break;
			case 10:
				result = "Recon Pod";
				break;
			case 11:
				result = "GPS";
				break;
			case 12:
				result = "WCMD";
				break;
			case 13:
				result = "Man in the Loop";
				break;
			case 14:
				result = "LGM";
				break;
			case 15:
				result = "Harpoon/ASM";
				break;
			case 16:
				result = "LJDAM";
				break;
			case 17:
				result = "None";
				break;
			}
			return result;
		}

		/// <summary>
		/// Enum.GetNames lists names sorted by underlying value, so Nr picks the Nr-th value, which
		/// is value Nr only when the enum runs 0, 1, 2 without gaps. An Nr outside the name count
		/// throws IndexOutOfRangeException.
		/// </summary>
		public string MoveTypeToString(int Nr)
		{
			return Enum.GetNames(typeof(F4Structs.MoveType))[Nr];
		}

		/// <summary>
		/// Same lookup by position as MoveTypeToString, with the same out-of-range exception.
		/// </summary>
		public string DamageDataTypeToString(int Nr)
		{
			return Enum.GetNames(typeof(F4Structs.DamageDataType))[Nr];
		}

		/// <summary>
		/// Returns Nr as digits instead of throwing when it is at or past the end of the name list.
		/// The index lookup itself assumes Nr is not negative.
		/// </summary>
		public string PointTypesToString(int Nr)
		{
			string text = Conversions.ToString(Nr);
			string[] names = Enum.GetNames(typeof(F4Structs.PointTypes));
			if (Nr < names.Length)
			{
				text = names[Nr];
			}
			return text;
		}

		/// <summary>
		/// Same guarded lookup as PointTypesToString, over the point list names.
		/// </summary>
		public string PointListTypesToString(int Nr)
		{
			string text = Conversions.ToString(Nr);
			string[] names = Enum.GetNames(typeof(F4Structs.PointListTypes));
			if (Nr < names.Length)
			{
				text = names[Nr];
			}
			return text;
		}

		/// <summary>
		/// Keeps only the text before the first NUL, then before the first line feed, then before
		/// the first carriage return, and trims the ends; "ALPHA 1\r\n" becomes "ALPHA 1". A null
		/// or empty argument returns null, while a name that trims to nothing returns an empty
		/// string.
		/// </summary>
		public string FixName(string uName)
		{
			string result;
			// CompareString treats null and "" as equal, so this test is true for both and an
			// empty input returns null rather than "".
			if (Operators.CompareString(uName, null, false) == 0)
			{
				result = null;
			}
			else
			{
				int pos = uName.IndexOf('\0');
				if (pos != -1)
				{
					// Strings.Mid is 1-based, so Mid(s, 1, pos) keeps the pos characters before
					// the zero-based index pos; "AB\0CD" with pos 2 becomes "AB".
					uName = Strings.Mid(uName, 1, pos);
				}
				pos = uName.IndexOf('\n');
				if (pos != -1)
				{
					uName = Strings.Mid(uName, 1, pos);
				}
				pos = uName.IndexOf('\r');
				if (pos != -1)
				{
					uName = Strings.Mid(uName, 1, pos);
				}
				string text = Strings.Trim(uName);
				// An all-blank name trims to "", which this test also matches and rewrites as "",
				// so a blank name leaves as an empty string, not null.
				if (Operators.CompareString(text, null, false) == 0)
				{
					text = "";
				}
				result = text;
			}
			return result;
		}

		/// <summary>
		/// Waypoint action codes -1 to 30, with -1 shown as "Precision". Other codes show as
		/// digits.
		/// </summary>
		public string ActionString(int Action)
		{
			string result;
			switch (Action)
			{
			case -1:
				result = "Precision";
				break;
			case 0:
				result = "Nav";
				break;
			case 1:
				result = "TakeOff";
				break;
			case 2:
				result = "Push";
				break;
			case 3:
				result = "Split";
				break;
			case 4:
				result = "Refuel";
				break;
			case 5:
				result = "Rearm";
				break;
			case 6:
				result = "PickUp";
				break;
			case 7:
				result = "Land";
				break;
			case 8:
				result = "Holding";
				break;
			case 9:
				result = "CASCAP";
				break;
			case 10:
				result = "Escort";
				break;
			case 11:
				result = "Sweep";
				break;
			case 12:
				result = "CAP";
				break;
			case 13:
				result = "Intrcpt";
				break;
			case 14:
				result = "GNDStrk";
				break;
			case 15:
				result = "NAVStrk";
				break;
			case 16:
				result = "S&D";
				break;
			case 17:
				result = "Strike";
				break;
			case 18:
				result = "Bomb";
				break;
			case 19:
				result = "SEAD";
				break;
			case 20:
				result = "ELINT";
				break;
			case 21:
				result = "RECON";
				break;
			case 22:
				result = "Rescue";
				break;
			case 23:
				result = "ASW";
				break;
			case 24:
				result = "Tanker";
				break;
			case 25:
				result = "Airdrop";
				break;
			case 26:
				result = "JAM";
				break;
			case 27:
				result = "Land 2";
				break;
			case 28:
				result = "B5";
				break;
			case 29:
				result = "B6";
				break;
			case 30:
				result = "FAC";
				break;
			default:
				result = Conversions.ToString(Action);
				break;
			}
			return result;
		}

		/// <summary>
		/// Case-sensitive inverse of ActionString that also accepts older spellings: "Assemble",
		/// "PostAssmble", "Timing", "CAS", "Intercept", "GNDStrike", "NAVStrike" and "SAD" map to
		/// the same codes as the labels beside them. "Land 2", "B5", "B6" and "FAC", which
		/// ActionString returns for 27 to 30, are not listed and give -1, as do "Precision", empty
		/// text and anything unknown.
		/// </summary>
		public int ActionInteger(string Action)
		{
			int result = -1;
			switch (Action)
			{
			case "Precision":
			case "":
				result = -1;
				break;
			case "Nav":
				result = 0;
				break;
			case "TakeOff":
				result = 1;
				break;
			case "Push":
				result = 2;
				break;
			case "Assemble":
				result = 2;
				break;
			case "Split":
				result = 3;
				break;
			case "PostAssmble":
				result = 3;
				break;
			case "Refuel":
				result = 4;
				break;
			case "Rearm":
				result = 5;
				break;
			case "PickUp":
				result = 6;
				break;
			case "Land":
				result = 7;
				break;
			case "Holding":
				result = 8;
				break;
			case "Timing":
				result = 8;
				break;
			case "CASCAP":
				result = 9;
				break;
			case "Escort":
				result = 10;
				break;
			case "Sweep":
				result = 11;
				break;
			case "CAS":
				result = 11;
				break;
			case "CAP":
				result = 12;
				break;
			case "Intrcpt":
				result = 13;
				break;
			case "Intercept":
				result = 13;
				break;
			case "GNDStrk":
				result = 14;
				break;
			case "GNDStrike":
				result = 14;
				break;
			case "NAVStrk":
				result = 15;
				break;
			case "NAVStrike":
				result = 15;
				break;
			case "S&D":
				result = 16;
				break;
			case "SAD":
				result = 16;
				break;
			case "Strike":
				result = 17;
				break;
			case "Bomb":
				result = 18;
				break;
			case "SEAD":
				result = 19;
				break;
			case "ELINT":
				result = 20;
				break;
			case "RECON":
				result = 21;
				break;
			case "Rescue":
				result = 22;
				break;
			case "ASW":
				result = 23;
				break;
			case "Tanker":
				result = 24;
				break;
			case "Airdrop":
				result = 25;
				break;
			case "JAM":
				result = 26;
				break;
			default:
				result = -1;
				break;
			}
			return result;
		}

		/// <summary>
		/// Upper-case action names for codes 0 to 27, 30 and 40 to 50, returned as a string typed
		/// as object. Codes 28, 29 and 31 to 39, and anything else, return an empty string, which
		/// WpActionInteger maps to -1.
		/// </summary>
		public object WpActionString(int Action)
		{
			string result = "";
			switch (Action)
			{
			case 0:
				result = "NOTHING";
				break;
			case 1:
				result = "TAKEOFF";
				break;
			case 2:
				result = "ASSEMBLE";
				break;
			case 3:
				result = "POSTASSEMBLE";
				break;
			case 4:
				result = "REFUEL";
				break;
			case 5:
				result = "REARM";
				break;
			case 6:
				result = "PICKUP";
				break;
			case 7:
				result = "LAND";
				break;
			case 8:
				result = "HOLDING";
				break;
			case 9:
				result = "CASCP";
				break;
			case 10:
				result = "ESCORT";
				break;
			case 11:
				result = "CA";
				break;
			case 12:
				result = "CAP";
				break;
			case 13:
				result = "INTERCEPT";
				break;
			case 14:
				result = "GNDSTRIKE";
				break;
			case 15:
				result = "NAVSTRIKE";
				break;
			case 16:
				result = "SAD";
				break;
			case 17:
				result = "STRIKE";
				break;
			case 18:
				result = "BOMB";
				break;
			case 19:
				result = "SEAD";
				break;
			case 20:
				result = "ELINT";
				break;
			case 21:
				result = "RECON";
				break;
			case 22:
				result = "RESCUE";
				break;
			case 23:
				result = "ASW";
				break;
			case 24:
				result = "TANKER";
				break;
			case 25:
				result = "AIRDROP";
				break;
			case 26:
				result = "JAM";
				break;
			case 27:
				result = "LAND2";
				break;
			case 30:
				result = "FAC";
				break;
			case 40:
				result = "MOVEOPPOSED";
				break;
			case 41:
				result = "MOVEUNOPPOSED";
				break;
			case 42:
				result = "AIRBORNE";
				break;
			case 43:
				result = "AMPHIBIOUS";
				break;
			case 44:
				result = "DEFEND";
				break;
			case 45:
				result = "REPAIR";
				break;
			case 46:
				result = "RESERVE";
				break;
			case 47:
				result = "AIRDEFENSE";
				break;
			case 48:
				result = "FIRESUPPORT";
				break;
			case 49:
				result = "SECURE";
				break;
			case 50:
				result = "LAST";
				break;
			}
			return result;
		}

		/// <summary>
		/// Exact inverse of WpActionString, with "TIMING" as a second name for 8. Unknown or null
		/// text gives -1.
		/// </summary>
		public int WpActionInteger(string Text)
		{
			int result = -1;
			switch (Text)
			{
			case "NOTHING":
				result = 0;
				break;
			case "TAKEOFF":
				result = 1;
				break;
			case "ASSEMBLE":
				result = 2;
				break;
			case "POSTASSEMBLE":
				result = 3;
				break;
			case "REFUEL":
				result = 4;
				break;
			case "REARM":
				result = 5;
				break;
			case "PICKUP":
				result = 6;
				break;
			case "LAND":
				result = 7;
				break;
			case "HOLDING":
			case "TIMING":
				result = 8;
				break;
			case "CASCP":
				result = 9;
				break;
			case "ESCORT":
				result = 10;
				break;
			case "CA":
				result = 11;
				break;
			case "CAP":
				result = 12;
				break;
			case "INTERCEPT":
				result = 13;
				break;
			case "GNDSTRIKE":
				result = 14;
				break;
			case "NAVSTRIKE":
				result = 15;
				break;
			case "SAD":
				result = 16;
				break;
			case "STRIKE":
				result = 17;
				break;
			case "BOMB":
				result = 18;
				break;
			case "SEAD":
				result = 19;
				break;
			case "ELINT":
				result = 20;
				break;
			case "RECON":
				result = 21;
				break;
			case "RESCUE":
				result = 22;
				break;
			case "ASW":
				result = 23;
				break;
			case "TANKER":
				result = 24;
				break;
			case "AIRDROP":
				result = 25;
				break;
			case "JAM":
				result = 26;
				break;
			case "LAND2":
				result = 27;
				break;
			case "FAC":
				result = 30;
				break;
			case "MOVEOPPOSED":
				result = 40;
				break;
			case "MOVEUNOPPOSED":
				result = 41;
				break;
			case "AIRBORNE":
				result = 42;
				break;
			case "AMPHIBIOUS":
				result = 43;
				break;
			case "DEFEND":
				result = 44;
				break;
			case "REPAIR":
				result = 45;
				break;
			case "RESERVE":
				result = 46;
				break;
			case "AIRDEFENSE":
				result = 47;
				break;
			case "FIRESUPPORT":
				result = 48;
				break;
			case "SECURE":
				result = 49;
				break;
			case "LAST":
				result = 50;
				break;
			default:
				result = -1;
				break;
			}
			return result;
		}

		/// <summary>
		/// Formats a time count as "day, HH:MM:SS", with day 1 covering the first 24 hours. It
		/// divides by CampaignHours to get fractional hours, counts off whole days by subtracting
		/// 24, then takes minutes and seconds from the remaining fractions. For example, 90,061,000
		/// gives 25.0169444 hours, hence day 2, hour 01, minute 01 and second 01: "2, 01:01:01".
		/// </summary>
		public string GetTimeDay(uint intTime)
		{
			int day = 1;
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				// The cast truncates toward zero, which is the floor here because the count is
				// unsigned. uint.MaxValue gives about 1193 hours, so the value fits in int.
				int wholeHours = checked((int)totalHours);
				int hour = wholeHours;
				// Uses repeated subtraction rather than division, taking at most 49 passes for the
				// largest count.
				while (hour >= 24)
				{
					hour = checked(hour - 24);
					day = checked(day + 1);
				}
				double minutes = (totalHours - (double)wholeHours) * 60.0;
				int minute = checked((int)minutes);
				// Rounding to six places removes floating-point noise before truncating. The
				// fraction left over from the minutes can come out as 0.99999999 instead of 1, and
				// without rounding the second would truncate to 0.
				double seconds = Math.Round((minutes - (double)minute) * 60.0, 6);
				// A remainder that rounds to just under 60 is carried into the minute, and the
				// seconds reset to 0.
				if (seconds > 59.9999)
				{
					minute = checked(minute + 1);
					seconds = 0.0;
				}
				int second = checked((int)seconds);
				string text;
				// Pads single digits by hand, so 7 becomes "07". The day number is not padded.
				if (hour < 10)
				{
					text = "0" + Conversions.ToString(hour);
				}
				else
				{
					text = Conversions.ToString(hour);
				}
				string text2;
				if (minute < 10)
				{
					text2 = "0" + Conversions.ToString(minute);
				}
				else
				{
					text2 = Conversions.ToString(minute);
				}
				string text3;
				if (second < 10)
				{
					text3 = "0" + Conversions.ToString(second);
				}
				else
				{
					text3 = Conversions.ToString(second);
				}
				result = Conversions.ToString(day) + ", " + text + ":" + text2 + ":" + text3;
			}
			return result;
		}

		/// <summary>
		/// Uses the same split as GetTimeDay but prints only "day, HH:MM". Seconds are computed
		/// only to decide the carry into the minute; they are not rounded first, so the carry
		/// happens only when the raw remainder exceeds 59.9999.
		/// </summary>
		public string GetTimeDayNoSec(uint intTime)
		{
			int day = 1;
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				int hour = wholeHours;
				while (hour >= 24)
				{
					hour = checked(hour - 24);
					day = checked(day + 1);
				}
				double minutes = (totalHours - (double)wholeHours) * 60.0;
				int minute = checked((int)minutes);
				double seconds = (minutes - (double)minute) * 60.0;
				if (seconds > 59.9999)
				{
					minute = checked(minute + 1);
				}
				string text = (hour < 10) ? ("0" + Conversions.ToString(hour)) : Conversions.ToString(hour);
				string text2 = (minute < 10) ? ("0" + Conversions.ToString(minute)) : Conversions.ToString(minute);
				result = Conversions.ToString(day) + ", " + text + ":" + text2;
			}
			return result;
		}

		/// <summary>
		/// Extends GetTimeDay with a three-digit millisecond field joined by another colon, giving
		/// "day, HH:MM:SS:mmm". For 1,500 units the hour fraction is 0.000416667, minutes 0.025 and
		/// seconds 1.5, so second 1 and milliseconds 500: "1, 00:00:01:500".
		/// </summary>
		public string GetTimeDayMilSec(uint intTime)
		{
			int day = 1;
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				int hour = wholeHours;
				while (hour >= 24)
				{
					hour = checked(hour - 24);
					day = checked(day + 1);
				}
				double minutes = (totalHours - (double)wholeHours) * 60.0;
				int minute = checked((int)minutes);
				double seconds = Math.Round((minutes - (double)minute) * 60.0, 6);
				if (seconds > 59.9999)
				{
					minute = checked(minute + 1);
					seconds = 0.0;
				}
				int second = checked((int)seconds);
				// The seconds were already rounded to six places, and the fraction times 1000 is
				// rounded again to whole milliseconds. Math.Round uses banker's rounding, which
				// sends exact halves to the even number.
				int milliseconds = checked((int)Math.Round((seconds - (double)second) * 1000.0));
				string text;
				if (hour < 10)
				{
					text = "0" + Conversions.ToString(hour);
				}
				else
				{
					text = Conversions.ToString(hour);
				}
				string text2;
				if (minute < 10)
				{
					text2 = "0" + Conversions.ToString(minute);
				}
				else
				{
					text2 = Conversions.ToString(minute);
				}
				string text3;
				if (second < 10)
				{
					text3 = "0" + Conversions.ToString(second);
				}
				else
				{
					text3 = Conversions.ToString(second);
				}
				string text4;
				// Pads to three digits, so 5 becomes "005" and 42 becomes "042".
				if (milliseconds < 10)
				{
					text4 = "00" + Conversions.ToString(milliseconds);
				}
				else if (milliseconds < 100)
				{
					text4 = "0" + Conversions.ToString(milliseconds);
				}
				else
				{
					text4 = Conversions.ToString(milliseconds);
				}
				result = Conversions.ToString(day) + ", " + text + ":" + text2 + ":" + text3 + ":" + text4;
			}
			return result;
		}

		/// <summary>
		/// Same as GetTimeDay without the day. Hours wrap to 0 through 23, so 90,061,000 gives
		/// "01:01:01".
		/// </summary>
		public string GetTime(uint intTime)
		{
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				int hour = wholeHours;
				while (hour >= 24)
				{
					hour = checked(hour - 24);
				}
				double minutes = (totalHours - (double)wholeHours) * 60.0;
				int minute = checked((int)minutes);
				double seconds = Math.Round((minutes - (double)minute) * 60.0, 6);
				if (seconds > 59.9999)
				{
					minute = checked(minute + 1);
					seconds = 0.0;
				}
				int second = checked((int)seconds);
				string text;
				if (hour < 10)
				{
					text = "0" + Conversions.ToString(hour);
				}
				else
				{
					text = Conversions.ToString(hour);
				}
				string text2;
				if (minute < 10)
				{
					text2 = "0" + Conversions.ToString(minute);
				}
				else
				{
					text2 = Conversions.ToString(minute);
				}
				string text3;
				if (second < 10)
				{
					text3 = "0" + Conversions.ToString(second);
				}
				else
				{
					text3 = Conversions.ToString(second);
				}
				result = text + ":" + text2 + ":" + text3;
			}
			return result;
		}

		/// <summary>
		/// Keeps only the minutes and seconds within the current hour, as "MM:SS"; 90,061,000 gives
		/// "01:01".
		/// </summary>
		public string GetTimeNoHour(uint intTime)
		{
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				double minutes = (totalHours - (double)wholeHours) * 60.0;
				int minute = checked((int)minutes);
				double seconds = Math.Round((minutes - (double)minute) * 60.0, 6);
				if (seconds > 59.9999)
				{
					minute = checked(minute + 1);
					seconds = 0.0;
				}
				int second = checked((int)seconds);
				string text = (minute < 10) ? ("0" + Conversions.ToString(minute)) : Conversions.ToString(minute);
				string text2 = (second < 10) ? ("0" + Conversions.ToString(second)) : Conversions.ToString(second);
				result = text + ":" + text2;
			}
			return result;
		}

		/// <summary>
		/// Returns just the day number as text, counting from 1, using the same division and
		/// 24-hour subtraction as GetTimeDay; 90,061,000 gives "2".
		/// </summary>
		public string GetDay(uint intTime)
		{
			int day = 1;
			string result;
			if ((long)intTime < 0L)
			{
				day = Conversions.ToInteger("");
				result = Conversions.ToString(day);
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int hour = checked((int)totalHours);
				while (hour >= 24)
				{
					hour = checked(hour - 24);
					day = checked(day + 1);
				}
				result = Conversions.ToString(day);
			}
			return result;
		}

		/// <summary>
		/// Hour of day, 0 to 23, formatted with "00". It is the same value GetTime shows.
		/// </summary>
		public string GetHour(uint intTime)
		{
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int hour = checked((int)totalHours);
				while (hour >= 24)
				{
					hour = checked(hour - 24);
				}
				result = Strings.Format(hour, "00");
			}
			return result;
		}

		/// <summary>
		/// Rounds the minute value to nine places before truncating, so a minute value such as
		/// 4.99999999999 reads as 5 rather than 4.
		/// </summary>
		public string GetMin(uint intTime)
		{
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				double minutes = Math.Round((totalHours - (double)wholeHours) * 60.0, 9);
				int minute = checked((int)minutes);
				result = Strings.Format(minute, "00");
			}
			return result;
		}

		/// <summary>
		/// Recomputes the minutes the same way as GetMin and takes the seconds left within that
		/// minute. It rounds them to six places before the cast truncates, then formats them with
		/// two digits.
		/// </summary>
		public string GetSec(uint intTime)
		{
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				double minutes = Math.Round((totalHours - (double)wholeHours) * 60.0, 9);
				int minute = checked((int)minutes);
				int second = checked((int)Math.Round((minutes - (double)minute) * 60.0, 6));
				result = Strings.Format(second, "00");
			}
			return result;
		}

		/// <summary>
		/// Takes the fraction of a second left after GetSec's steps and rounds it to whole
		/// thousandths, formatted as three digits; 1,500 units give "500".
		/// </summary>
		public string GetMilSec(uint intTime)
		{
			string result;
			if ((long)intTime < 0L)
			{
				result = "";
			}
			else
			{
				double totalHours = (double)intTime / (double)CampaignHours;
				int wholeHours = checked((int)totalHours);
				double minutes = Math.Round((totalHours - (double)wholeHours) * 60.0, 9);
				int minute = checked((int)minutes);
				double seconds = Math.Round((minutes - (double)minute) * 60.0, 6);
				int second = checked((int)seconds);
				int milliseconds = checked((int)Math.Round(Math.Round((seconds - (double)second) * 1000.0, 0)));
				result = Strings.Format(milliseconds, "000");
			}
			return result;
		}

		/// <summary>
		/// Parses the "day, HH:MM:SS" or "HH:MM:SS" text that GetTimeDay and GetTime write and
		/// returns the unit count; "2, 01:01:01" gives 86,400,000 + 3,600,000 + 60,000 + 1,000 =
		/// 90,061,000. Any exception inside the try, from a missing colon, non-numeric text or an
		/// overflowing sum, returns 0.
		/// </summary>
		public uint TimeToInteger(string Time)
		{
			uint result = 0u;
			try
			{
				// LastIndexOf returns -1 when there is no colon, and the checked cast to uint then
				// throws, which the catch turns into 0.
				uint pos = checked((uint)Time.LastIndexOf(":"));
				// Strings.Mid is 1-based, so pos + 2 is the first character after the colon found
				// at zero-based pos. The length argument only needs to be large enough to reach
				// the end.
				string secText = Strings.Mid(Time, checked((int)(pos + 2uL)), Time.Length);
				// Keeps the text before the colon, so the next LastIndexOf finds the minute
				// separator.
				Time = Strings.Mid(Time, 1, checked((int)pos));
				pos = checked((uint)Time.LastIndexOf(":"));
				string minText = Strings.Mid(Time, checked((int)(pos + 2uL)), Time.Length);
				Time = Strings.Mid(Time, 1, checked((int)pos));
				// Only two colons are handled. With a third, as in the output of GetTimeDayMilSec,
				// the hour text still holds a colon, the conversion fails and the result is 0.
				int commaPos = Time.LastIndexOf(",");
				string hourText;
				uint days;
				if (commaPos == -1)
				{
					hourText = Time;
					days = 0u;
				}
				else
				{
					hourText = Strings.Mid(Time, checked(commaPos + 2), Time.Length);
					Time = Strings.Mid(Time, 1, commaPos);
					days = Conversions.ToUInteger(Time);
					// Day text counts from 1, like the output of GetTimeDay, so it is reduced by
					// one. A day of 0 is kept at 0 rather than wrapping below zero.
					if (days != 0u)
					{
						days = checked(days - 1u);
					}
				}
				// Fractional parts are allowed, so "01.5" seconds becomes 1,500 units after
				// rounding.
				uint secMs = checked((uint)Math.Round((double)CampaignSeconds * Conversions.ToDouble(secText)));
				uint minMs = checked((uint)Math.Round((double)CampaignMinutes * Conversions.ToDouble(minText)));
				uint hourMs = checked((uint)Math.Round((double)CampaignHours * Conversions.ToDouble(hourText)));
				// The day offset is multiplied in long and cast back inside checked, and the final
				// sum is checked too, so any total past uint.MaxValue, reached around day 50,
				// throws into the catch.
				days = checked((uint)(CampaignDay * (long)days));
				result = checked(days + hourMs + minMs + secMs);
			}
			catch (Exception)
			{
				result = 0u;
			}
			return result;
		}

		/// <summary>
		/// Same parse as TimeToInteger, but on failure it returns OrigTime instead of 0, so
		/// unparsable text yields the caller's previous value. The checked cast in the catch sits
		/// outside the try, so a negative OrigTime throws OverflowException to the caller.
		/// </summary>
		public uint TimeToInteger(string Time, int OrigTime)
		{
			uint result = 0u;
			try
			{
				uint pos = checked((uint)Time.LastIndexOf(":"));
				string secText = Strings.Mid(Time, checked((int)(pos + 2uL)), Time.Length);
				Time = Strings.Mid(Time, 1, checked((int)pos));
				pos = checked((uint)Time.LastIndexOf(":"));
				string minText = Strings.Mid(Time, checked((int)(pos + 2uL)), Time.Length);
				Time = Strings.Mid(Time, 1, checked((int)pos));
				int commaPos = Time.LastIndexOf(",");
				string hourText;
				uint days;
				if (commaPos == -1)
				{
					hourText = Time;
					days = 0u;
				}
				else
				{
					hourText = Strings.Mid(Time, checked(commaPos + 2), Time.Length);
					Time = Strings.Mid(Time, 1, commaPos);
					days = Conversions.ToUInteger(Time);
					if (days != 0u)
					{
						days = checked(days - 1u);
					}
				}
				uint secMs = checked((uint)Math.Round((double)CampaignSeconds * Conversions.ToDouble(secText)));
				uint minMs = checked((uint)Math.Round((double)CampaignMinutes * Conversions.ToDouble(minText)));
				uint hourMs = checked((uint)Math.Round((double)CampaignHours * Conversions.ToDouble(hourText)));
				days = checked((uint)(CampaignDay * (long)days));
				result = checked(days + hourMs + minMs + secMs);
			}
			catch (Exception)
			{
				result = checked((uint)OrigTime);
			}
			return result;
		}

		/// <summary>
		/// Builds a unit count from separate day, hour, minute and second text, the inverse of
		/// GetDay, GetHour, GetMin and GetSec; ("2", "1", "1", "1") gives 90,061,000. Day counts
		/// from 1, and any day below 1 adds nothing. There is no try block, so non-numeric text
		/// throws InvalidCastException, and a negative part or a total past uint.MaxValue throws
		/// OverflowException.
		/// </summary>
		public uint TimesToInteger(string Day, string Hour, string Min, string Sec)
		{
			uint dayMs;
			if (Conversions.ToDouble(Day) < 1.0)
			{
				dayMs = 0u;
			}
			else
			{
				dayMs = checked((uint)Math.Round((Conversions.ToDouble(Day) - 1.0) * (double)CampaignDay));
			}
			uint hourMs = checked((uint)Math.Round(Conversions.ToDouble(Hour) * (double)CampaignHours));
			uint minMs = checked((uint)Math.Round(Conversions.ToDouble(Min) * (double)CampaignMinutes));
			uint secMs = checked((uint)Math.Round(Conversions.ToDouble(Sec) * (double)CampaignSeconds));
			return checked(dayMs + hourMs + minMs + secMs);
		}

		/// <summary>
		/// Adds Milsec as raw units on top of the same four parts, summing in double before a
		/// single rounding; ("2", "1", "1", "1", "500") gives 90,061,500. A Milsec of "1.5" gives
		/// 90,061,001.5, which banker's rounding turns into 90,061,002.
		/// </summary>
		public uint TimesToInteger(string Day, string Hour, string Min, string Sec, string Milsec)
		{
			uint dayMs;
			if (Conversions.ToDouble(Day) < 1.0)
			{
				dayMs = 0u;
			}
			else
			{
				dayMs = checked((uint)Math.Round((Conversions.ToDouble(Day) - 1.0) * (double)CampaignDay));
			}
			uint hourMs = checked((uint)Math.Round(Conversions.ToDouble(Hour) * (double)CampaignHours));
			uint minMs = checked((uint)Math.Round(Conversions.ToDouble(Min) * (double)CampaignMinutes));
			uint secMs = checked((uint)Math.Round(Conversions.ToDouble(Sec) * (double)CampaignSeconds));
			return checked((uint)Math.Round((double)dayMs + (double)hourMs + (double)minMs + (double)secMs + Conversions.ToDouble(Milsec)));
		}

		/// <summary>
		/// Air formation codes 0 to 14. Code -1, and any other code, gives an empty string, which
		/// FormationInteger maps back to -1.
		/// </summary>
		public string FormationString(int Formation)
		{
			string result;
			switch (Formation)
			{
			case -1:
				result = "";
				break;
			case 0:
				result = "Spread";
				break;
			case 1:
				result = "Wedge";
				break;
			case 2:
				result = "Trail";
				break;
			case 3:
				result = "Ladder";
				break;
			case 4:
				result = "Stack";
				break;
			case 5:
				result = "ResCell";
				break;
			case 6:
				result = "Box";
				break;
			case 7:
				result = "Arrowhead";
				break;
			case 8:
				result = "Fluid";
				break;
			case 9:
				result = "Vic";
				break;
			case 10:
				result = "EchelonRight";
				break;
			case 11:
				result = "Finger 4";
				break;
			case 12:
				result = "LineAbreast";
				break;
			case 13:
				result = "EchelonLeft";
				break;
			case 14:
				result = "Diamond";
				break;
			default:
				result = "";
				break;
			}
			return result;
		}

		/// <summary>
		/// Exact, case-sensitive inverse of FormationString; unknown or null text gives -1.
		/// </summary>
		public int FormationInteger(string Formation)
		{
			int result;
			switch (Formation)
			{
			case "":
				result = -1;
				break;
			case "Spread":
				result = 0;
				break;
			case "Wedge":
				result = 1;
				break;
			case "Trail":
				result = 2;
				break;
			case "Ladder":
				result = 3;
				break;
			case "Stack":
				result = 4;
				break;
			case "ResCell":
				result = 5;
				break;
			case "Box":
				result = 6;
				break;
			case "Arrowhead":
				result = 7;
				break;
			case "Fluid":
				result = 8;
				break;
			case "Vic":
				result = 9;
				break;
			case "EchelonRight":
				result = 10;
				break;
			case "Finger 4":
				result = 11;
				break;
			case "LineAbreast":
				result = 12;
				break;
			case "EchelonLeft":
				result = 13;
				break;
			case "Diamond":
				result = 14;
				break;
			default:
				result = -1;
				break;
			}
			return result;
		}

		/// <summary>
		/// Ground formation codes 0, 1 and 3 to 6. Code 2 has no name and, like any other unlisted
		/// code, returns an empty string.
		/// </summary>
		public string GroundFormationString(int Formation)
		{
			string result = "";
			switch (Formation)
			{
			case 0:
				result = "DISPERSED";
				break;
			case 1:
				result = "COLUMN";
				break;
			case 3:
				result = "OVERWATCH";
				break;
			case 4:
				result = "WEDGE";
				break;
			case 5:
				result = "ECHELON";
				break;
			case 6:
				result = "LINE";
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the code as digit text rather than as an int: "WEDGE" gives "4" and unknown text
		/// gives "-1". Callers must convert the result if they need a number.
		/// </summary>
		public string GroundFormationInteger(string Formation)
		{
			int value = -1;
			if (Operators.CompareString(Formation, "DISPERSED", false) == 0)
			{
				value = 0;
			}
			else if (Operators.CompareString(Formation, "COLUMN", false) == 0)
			{
				value = 1;
			}
			else if (Operators.CompareString(Formation, "OVERWATCH", false) == 0)
			{
				value = 3;
			}
			else if (Operators.CompareString(Formation, "WEDGE", false) == 0)
			{
				value = 4;
			}
			else if (Operators.CompareString(Formation, "ECHELON", false) == 0)
			{
				value = 5;
			}
			else if (Operators.CompareString(Formation, "LINE", false) == 0)
			{
				value = 6;
			}
			return Conversions.ToString(value);
		}

		/// <summary>
		/// Spacing steps run from -4 to 4, with 0 as "Default". Values outside that range give an
		/// empty string.
		/// </summary>
		public string SpacingString(int Spacing)
		{
			string result = "";
			if (Spacing == -4)
			{
				result = "Very Close";
			}
			else if (Spacing == -3)
			{
				result = "Med Close";
			}
			else if (Spacing == -2)
			{
				result = "More Closer";
			}
			else if (Spacing == -1)
			{
				result = "Close up";
			}
			else if (Spacing == 0)
			{
				result = "Default";
			}
			else if (Spacing == 1)
			{
				result = "Kicked out";
			}
			else if (Spacing == 2)
			{
				result = "More Kicked out";
			}
			else if (Spacing == 3)
			{
				result = "Med Far";
			}
			else if (Spacing == 4)
			{
				result = "Very Far";
			}
			return result;
		}

		/// <summary>
		/// Looks up a mission name by comparing its lower-cased form with the lower-cased names of
		/// F4Structs.MissionTypeEnum values from 0 up to a limit, and returns the first matching
		/// number, so case does not matter. When MinorPart is at least 35 and Build at least 20088,
		/// it searches 0 to 50 and falls back to the value of AMIS_OTHER. Otherwise it searches 0
		/// to 41 and falls back to 41.
		/// </summary>
		public int AmisInteger(string aName, int MinorPart, int Build)
		{
			int result;
			int maxMission;
			// & on two bools evaluates both sides and gives the same result as &&. Both thresholds
			// must be met, which is the exact negation of the | test in AmisString.
			if (MinorPart >= 35 & Build >= 20088)
			{
				result = (int)F4Structs.MissionTypeEnum.AMIS_OTHER;
				maxMission = 50;
			}
			else
			{
				result = 41;
				maxMission = 41;
			}
			for (int i = 0; i <= maxMission; i = checked(i + 1))
			{
				// Casting an int to the enum always succeeds. ToString then gives the member name
				// when one has that value, or the digits when none does, so the loop walks the
				// names by number.
				F4Structs.MissionTypeEnum missionTypeEnum = (F4Structs.MissionTypeEnum)i;
				string text = missionTypeEnum.ToString();
				if (Operators.CompareString(Strings.LCase(aName), Strings.LCase(text), false) == 0)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Fixed table of mission names for 0 to 50; numbers outside that range return an empty
		/// string. Number 41 reads "AMIS_RELOCATE" when MinorPart is at least 35 and Build at least
		/// 20088, and "AMIS_OTHER" otherwise, while 50 is always "AMIS_OTHER". For example, (41,
		/// 34, 30000) gives "AMIS_OTHER" and (41, 35, 20088) gives "AMIS_RELOCATE".
		/// </summary>
		public string AmisString(int Nr, int MinorPart, int Build)
		{
			string result = "";
			switch (Nr)
			{
			case 0:
				result = "AMIS_NONE";
				break;
			case 1:
				result = "AMIS_BARCAP1";
				break;
			case 2:
				result = "AMIS_BARCAP2";
				break;
			case 3:
				result = "AMIS_HAVCAP";
				break;
			case 4:
				result = "AMIS_TARCAP";
				break;
			case 5:
				result = "AMIS_RESCORT";
				break;
			case 6:
				result = "AMIS_AMBUSHCAP";
				break;
			case 7:
				result = "AMIS_SWEEP";
				break;
			case 8:
				result = "AMIS_ALERT";
				break;
			case 9:
				result = "AMIS_INTERCEPT";
				break;
			case 10:
				result = "AMIS_ESCORT";
				break;
			case 11:
				result = "AMIS_SEADSTRIKE";
				break;
			case 12:
				result = "AMIS_SEADESCORT";
				break;
			case 13:
				result = "AMIS_OCASTRIKE";
				break;
			case 14:
				result = "AMIS_INTSTRIKE";
				break;
			case 15:
				result = "AMIS_STRIKE";
				break;
			case 16:
				result = "AMIS_DEEPSTRIKE";
				break;
			case 17:
				result = "AMIS_STSTRIKE";
				break;
			case 18:
				result = "AMIS_STRATBOMB";
				break;
			case 19:
				result = "AMIS_FAC";
				break;
			case 20:
				result = "AMIS_ONCALLCAS";
				break;
			case 21:
				result = "AMIS_PRPLANCAS";
				break;
			case 22:
				result = "AMIS_CAS";
				break;
			case 23:
				result = "AMIS_SAD";
				break;
			case 24:
				result = "AMIS_INT";
				break;
			case 25:
				result = "AMIS_BAI";
				break;
			case 26:
				result = "AMIS_AWACS";
				break;
			case 27:
				result = "AMIS_JSTAR";
				break;
			case 28:
				result = "AMIS_TANKER";
				break;
			case 29:
				result = "AMIS_RECON";
				break;
			case 30:
				result = "AMIS_BDA";
				break;
			case 31:
				result = "AMIS_ECM";
				break;
			case 32:
				result = "AMIS_AIRCAV";
				break;
			case 33:
				result = "AMIS_AIRLIFT";
				break;
			case 34:
				result = "AMIS_SAR";
				break;
			case 35:
				result = "AMIS_ASW";
				break;
			case 36:
				result = "AMIS_ASHIP";
				break;
			case 37:
				result = "AMIS_PATROL";
				break;
			case 38:
				result = "AMIS_RECONPATROL";
				break;
			case 39:
				result = "AMIS_ABORT";
				break;
			case 40:
				result = "AMIS_TRAINING";
				break;
			case 41:
				// This | test is the negation of the condition in AmisInteger, so both methods
				// switch tables at the same thresholds.
				result = ((MinorPart < 35 | Build < 20088) ? "AMIS_OTHER" : "AMIS_RELOCATE");
				break;
			case 42:
				result = "AMIS_DUMMY_02";
				break;
			case 43:
				result = "AMIS_DUMMY_03";
				break;
			case 44:
				result = "AMIS_DUMMY_04";
				break;
			case 45:
				result = "AMIS_DUMMY_05";
				break;
			case 46:
				result = "AMIS_DUMMY_06";
				break;
			case 47:
				result = "AMIS_DUMMY_07";
				break;
			case 48:
				result = "AMIS_DUMMY_08";
				break;
			case 49:
				result = "AMIS_DUMMY_09";
				break;
			case 50:
				result = "AMIS_OTHER";
				break;
			}
			return result;
		}

		/// <summary>
		/// Tactic names for 0 to 34, returned as a string typed as object. Other numbers return an
		/// empty string.
		/// </summary>
		public object Tactics(int num)
		{
			string result = "";
			switch (num)
			{
			case 0:
				result = "Nothing";
				break;
			case 1:
				result = "ENGAGE_AIR";
				break;
			case 2:
				result = "SHOOT_AND_RUN";
				break;
			case 3:
				result = "BEAM";
				break;
			case 4:
				result = "ENGAGE_STRIKE";
				break;
			case 5:
				result = "ENGAGE_SURFACE";
				break;
			case 6:
				result = "ENGAGE_NAVAL";
				break;
			case 7:
				result = "RETROGRADE";
				break;
			case 8:
				result = "ENGAGE_DEF";
				break;
			case 9:
				result = "IGNORE";
				break;
			case 10:
				result = "AVOID";
				break;
			case 11:
				result = "REFUEL";
				break;
			case 12:
				result = "ABORT";
				break;
			case 13:
				result = "DEFEND";
				break;
			case 14:
				result = "DELAY_HOLD";
				break;
			case 15:
				result = "DELAY_FALLBACK";
				break;
			case 16:
				result = "MOVE_AIRBORNE";
				break;
			case 17:
				result = "MOVE_MARINE";
				break;
			case 18:
				result = "MOVE_BRIGADE_COLUMN";
				break;
			case 19:
				result = "REPAIR";
				break;
			case 20:
				result = "SUPPORT_UNIT";
				break;
			case 21:
				result = "SUPPORT";
				break;
			case 22:
				result = "MOVE_COLUMN";
				break;
			case 23:
				result = "MOVE_OVERWATCH1";
				break;
			case 24:
				result = "MOVE_OVERWATCH2";
				break;
			case 25:
				result = "MOVE_WEDGE";
				break;
			case 26:
				result = "MOVE_ECHELON";
				break;
			case 27:
				result = "RESERVE";
				break;
			case 28:
				result = "MOVE_HOLD";
				break;
			case 29:
				result = "WAIT_TIL_READY";
				break;
			case 30:
				result = "WITHDRAW";
				break;
			case 31:
				result = "BRIG_SECURE";
				break;
			case 32:
				result = "BRIG_DEFEND";
				break;
			case 33:
				result = "BRIG_MOVE";
				break;
			case 34:
				result = "BRIG_WITHDRAW";
				break;
			}
			return result;
		}

		/// <summary>
		/// Order codes 0 to 12; other codes return an empty string.
		/// </summary>
		public string OrdersString(int Order)
		{
			string result = "";
			switch (Order)
			{
			case 0:
				result = "RESERVE";
				break;
			case 1:
				result = "CAPTURE";
				break;
			case 2:
				result = "SECURE";
				break;
			case 3:
				result = "ASSAULT";
				break;
			case 4:
				result = "AIRBORNE";
				break;
			case 5:
				result = "COMMANDO";
				break;
			case 6:
				result = "DEFEND";
				break;
			case 7:
				result = "SUPPORT";
				break;
			case 8:
				result = "REPAIR";
				break;
			case 9:
				result = "AIRDEFENSE";
				break;
			case 10:
				result = "RECON";
				break;
			case 11:
				result = "RADAR";
				break;
			case 12:
				result = "LAST";
				break;
			}
			return result;
		}

		/// <summary>
		/// Unknown or null text returns 0, the same as "RESERVE", because the result starts at 0
		/// and there is no default.
		/// </summary>
		public int OrdersInteger(string Order)
		{
			int result = 0;
			switch (Order)
			{
			case "RESERVE":
				result = 0;
				break;
			case "CAPTURE":
				result = 1;
				break;
			case "SECURE":
				result = 2;
				break;
			case "ASSAULT":
				result = 3;
				break;
			case "AIRBORNE":
				result = 4;
				break;
			case "COMMANDO":
				result = 5;
				break;
			case "DEFEND":
				result = 6;
				break;
			case "SUPPORT":
				result = 7;
				break;
			case "REPAIR":
				result = 8;
				break;
			case "AIRDEFENSE":
				result = 9;
				break;
			case "RECON":
				result = 10;
				break;
			case "RADAR":
				result = 11;
				break;
			case "LAST":
				result = 12;
				break;
			}
			return result;
		}

		/// <summary>
		/// Air role codes 0 to 15 have their own labels. Code 16 and every other value, negative
		/// ones included, read "OTHER".
		/// </summary>
		public string RoleAirToString(int Role)
		{
			string result;
			switch (Role)
			{
			case 0:
				result = "None";
				break;
			case 1:
				result = "CAP";
				break;
			case 2:
				result = "TAC";
				break;
			case 3:
				result = "STRIKE";
				break;
			case 4:
				result = "CAS/Int";
				break;
			case 5:
				result = "Strat Bomb";
				break;
			case 6:
				result = "ECM";
				break;
			case 7:
				result = "SEAD";
				break;
			case 8:
				result = "ASW";
				break;
			case 9:
				result = "Anti-Ship";
				break;
			case 10:
				result = "Recon";
				break;
			case 11:
				result = "Transport";
				break;
			case 12:
				result = "AEW/ABCCC";
				break;
			case 13:
				result = "ELINT/JSTAR";
				break;
			case 14:
				result = "Tanker";
				break;
			case 15:
				result = "FAC";
				break;
			case 16:
				result = "OTHER";
				break;
			default:
				result = "OTHER";
				break;
			}
			return result;
		}

		/// <summary>
		/// Reports whether the bit worth 2 in Flag is set. It writes Flag in binary, fills every
		/// entry of the bit array from the second-to-last digit, and returns bits[1]. Flag 2 or 3
		/// gives true and 0 or 1 gives false, while a negative Flag, written as 32 two's-complement
		/// digits, uses its own bit 1.
		/// </summary>
		public bool HaveTaget(int Flag)
		{
			string text = Convert.ToString(Flag, 2);
			// Padding guarantees at least two characters, so text[lastIndex - 1] and bits[1] both
			// exist even for Flag 0 or 1.
			if (text.Length == 1)
			{
				text = "0" + text;
			}
			int lastIndex = checked(text.Length - 1);
			BitArray bits = new BitArray(text.Length);
			int lastBit = checked(bits.Length - 1);
			bool result = false;
			for (int i = 0; i <= lastBit; i = checked(i + 1))
			{
				bits[i] = text[checked(lastIndex - 1)] == '1';
				try
				{
					result = bits[1];
				}
				catch (Exception)
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Reports whether the lowest bit of Flag is set. The loop copies the binary digits right
		/// to left, so bits[i] holds the bit worth 2 to the power i, and bits[0] is returned; Flag
		/// 5 ("101") gives true and Flag 4 gives false.
		/// </summary>
		public bool HaveDepart(int Flag)
		{
			string text = Convert.ToString(Flag, 2);
			if (text.Length == 1)
			{
				text = "0" + text;
			}
			int lastIndex = checked(text.Length - 1);
			BitArray bits = new BitArray(text.Length);
			int lastBit = checked(bits.Length - 1);
			for (int i = 0; i <= lastBit; i = checked(i + 1))
			{
				bits[i] = text[checked(lastIndex - i)] == '1';
			}
			bool result;
			try
			{
				result = bits[0];
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns the English ordinal suffix for Number from its last digit and, for teens, its
		/// tens digit: 1 gives "st", 22 gives "nd", and 13 and 112 give "th". The tens digit is the
		/// first of the last two characters, which for a single-digit number is the digit itself.
		/// </summary>
		public string GetNumExt(int Number)
		{
			string right = Strings.Right(Conversions.ToString(Number), 1);
			string left = Strings.Right(Conversions.ToString(Number), 2);
			left = Strings.Left(left, 1);
			string result;
			if (Operators.CompareString(right, "1", false) == 0)
			{
				// A lone 1 would see its own digit as the tens digit and read as a teen, so the
				// Number < 10 test returns "st" before the tens check.
				result = ((Number < 10) ? "st" : ((Number != Conversions.ToDouble("11")) ? ((Operators.CompareString(left, "1", false) == 0) ? "th" : "st") : "th"));
			}
			else if (Operators.CompareString(right, "2", false) == 0)
			{
				result = ((Number != Conversions.ToDouble("12")) ? ((Operators.CompareString(left, "1", false) == 0) ? "th" : "nd") : "th");
			}
			else if (Operators.CompareString(right, "3", false) == 0)
			{
				result = ((Number != Conversions.ToDouble("13")) ? ((Operators.CompareString(left, "1", false) == 0) ? "th" : "rd") : "th");
			}
			else
			{
				result = "th";
			}
			return result;
		}

		/// <summary>
		/// Packs two flags into 0 to 3, with Bit1 as the low bit and Bit2 as the high bit, and
		/// returns the int boxed as object; (true, false) gives 1 and (false, true) gives 2.
		/// BitToInt(HaveDepart(f), HaveTaget(f)) therefore equals f &amp; 3.
		/// </summary>
		public object BitToInt(bool Bit1, bool Bit2)
		{
			int result = 0;
			if (!Bit1 & !Bit2)
			{
				result = 0;
			}
			else if (Bit1 && !Bit2)
			{
				result = 1;
			}
			else if (!Bit1 & Bit2)
			{
				result = 2;
			}
			else if (Bit1 & Bit2)
			{
				result = 3;
			}
			return result;
		}

		/// <summary>
		/// Straight-line distance between two integer grid points; (0, 0) to (3, 4) gives 5. The
		/// differences use checked int subtraction, so points more than int.MaxValue apart on an
		/// axis throw OverflowException.
		/// </summary>
		public double GridDistance(int BeginX, int BeginY, int EndX, int EndY)
		{
			double dx = Math.Abs(checked(EndX - BeginX));
			int dy = Math.Abs(checked(EndY - BeginY));
			return Math.Sqrt(Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0));
		}

		/// <summary>
		/// Same Pythagorean distance for float coordinates. The sum is computed in double and
		/// narrowed to float on return.
		/// </summary>
		public float GetDistFeet(float BeginX, float BeginY, float EndX, float EndY)
		{
			double dx = Math.Abs(EndX - BeginX);
			float dy = Math.Abs(EndY - BeginY);
			return (float)Math.Sqrt(Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0));
		}

		/// <summary>
		/// Returns the compass bearing in degrees, clockwise from north, from the begin point to
		/// the end point, with N and E as the north and east axes; the float comes back boxed as
		/// object. Each quadrant takes the arctangent of the ratio giving the angle past its own
		/// cardinal direction and adds 0, 90, 180 or 270. For example, an end point 10 south and 10
		/// east gives atan(1) = 45, plus 90, so 135.
		/// </summary>
		public object GetBearingFeet(float BeginN, float BeginE, float EndN, float EndE)
		{
			double dNorth = (double)EndN - (double)BeginN;
			double dEast = (double)EndE - (double)BeginE;
			// A zero difference counts as south or west, and that decides the boundaries: due east
			// gives 90, due south 180 and due west 270. Due north lands in the west branch, where
			// dividing by a zero east difference makes the arctangent 90, so it returns 360.
			// Identical points give NaN, from 0 / 0.
			bool south = dNorth <= 0.0;
			bool west = dEast <= 0.0;
			float result;
			if (south)
			{
				if (west)
				{
					// Southwest: the east offset over the north offset measures the angle past
					// south.
					result = (float)(Math.Atan(Math.Abs(dEast) / Math.Abs(dNorth)) * (double)RTD);
					result += 180f;
				}
				else
				{
					// Southeast: the north offset over the east offset measures the angle past
					// east.
					result = (float)(Math.Atan(Math.Abs(dNorth / dEast)) * (double)RTD);
					result += 90f;
				}
			}
			else if (west)
			{
				// Northwest: the north offset over the east offset measures the angle past west.
				result = (float)(Math.Atan(Math.Abs(dNorth / dEast)) * (double)RTD);
				result += 270f;
			}
			else
			{
				// Northeast: the east offset over the north offset is the angle past north, so no
				// offset is added.
				result = (float)(Math.Atan(Math.Abs(dEast / dNorth)) * (double)RTD);
			}
			return result;
		}
	}
}
