/*
 * Recomputes each division's map position and type from its member units. For every DivisionTable
 * entry, the element ids are looked up in UnitTable and their x and y are summed and averaged into
 * the division's position. The type comes from GetDivisionType on the division's nid.
 * BuildDivisionData calls this after it fills DivisionTable.
 */
using System;
using System.Drawing;
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks
{
	public partial class MyCamp
	{
		private void UpdateDivisionStats()
		{
			byte[] array = new byte[0];
			int num = checked(DivisionTable.Length - 1);
			int num2 = 0;
			while (true)
			{
				int num3 = num2;
				int num4 = num;
				if (num3 > num4)
				{
					break;
				}
				Array.Resize(ref array, 0);
				int num5 = 0;
				int num6 = 0;
				int found = 0;
				int num7 = checked(DivisionTable[num2].element.Length - 1);
				int num8 = 0;
				while (true)
				{
					int num9 = num8;
					int num10 = num7;
					if (num9 > num10)
					{
						break;
					}
					// Elements not found in UnitTable (index -1) add nothing to the sums or to the
					// count.
					int unitNrinUnitTable = GetUnitNrinUnitTable(DivisionTable[num2].element[num8]);
					if (unitNrinUnitTable != -1)
					{
						int x = UnitTable[unitNrinUnitTable].x;
						int y = UnitTable[unitNrinUnitTable].y;
						num5 = checked(num5 + x);
						num6 = checked(num6 + y);
						found = checked(found + 1);
						int sType = GetSType(checked(UnitTable[unitNrinUnitTable].entityType - 100));
						// Only subtypes that fit in a byte are kept. The array grows to the
						// element's position, so skipped elements leave zero bytes behind.
						if (sType >= 0 && sType <= 255)
						{
							Array.Resize(ref array, checked(num8 + 1));
							array[num8] = checked((byte)sType);
						}
					}
					num8 = checked(num8 + 1);
				}
				// Dividing by Math.Max(found, 1) places a division with no found units at (0, 0).
				// Math.Round rounds halves to even: units at (10, 20) and (14, 25) give sums of 24
				// and 45, so x is 12 and y = 22.5 rounds to 22.
				num5 = checked((int)Math.Round((double)num5 / (double)Math.Max(found, 1)));
				num6 = checked((int)Math.Round((double)num6 / (double)Math.Max(found, 1)));
				// The checked casts throw if an average falls outside the short range.
				DivisionTable[num2].x = checked((short)num5);
				DivisionTable[num2].y = checked((short)num6);
				DivisionTable[num2].type = GetDivisionType(DivisionTable[num2].nid);
				num2 = checked(num2 + 1);
			}
		}
	}
}
