/*
 * Builds a per-code-point width table and a text list of ranges from the semicolon-separated lines
 * held in data. Create parses each line into either a single code point, which it writes into a
 * char array, or a range, which it only records. It then clears a fixed set of ranges when the
 * array already agrees with them. Finally it copies the array into eawList up to the last set
 * entry and joins the parsed and fixed ranges into rangesList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public partial class EastAsianWidthData
{
	public struct RangeMap<T>
	{
		public int Start;

		public int End;

		public T Value;
	}

	public string rangesList;

	public List<byte> eawList;

	private string data;

	/// <summary>
	/// eawList must already be assigned, since this only appends to it, and the same instance is
	/// returned.
	/// </summary>
	public EastAsianWidthData Create()
	{
		string text = data;
		string[] separator = new string[1] { "\n" };
		string[] lines = text.Split(separator, StringSplitOptions.None);
		Func<string, string> rangeStart = (string s) => s.Substring(0, s.IndexOf('.'));
		Func<string, string> rangeEnd = (string s) => s.Substring(s.LastIndexOf('.') + 1);
		Func<string, int> parseHex = (string s) => int.Parse(s, NumberStyles.HexNumber);
		char[] widths = new char[1114111];
		List<RangeMap<char>> ranges = new List<RangeMap<char>>();
		// Text after '#' is dropped and the rest trimmed, so only lines with a ';' before any
		// comment remain, each split into its fields.
		string[][] entries = (from x in lines.Select((string x) => x.Split('#')[0].Trim())
				where x.Contains(';')
				select x).Select((string x) => x.Split(';')).ToArray();
		foreach (string[] entry in entries)
		{
			// Range entries such as "3400..4DBF" go only into ranges and never into widths.
			if (entry[0].Contains('.'))
			{
				ranges.Add(new RangeMap<char>
				{
					Start = parseHex(rangeStart(entry[0])),
					End = parseHex(rangeEnd(entry[0])),
					Value = entry[1].Last()
				});
			}
			else
			{
				// Only the last character of the field is kept, so "0020;Na" stores 'a' at index
				// 0x20.
				widths[parseHex(entry[0])] = entry[1].Last();
			}
		}
		RangeMap<char>[] fixedRanges = new RangeMap<char>[7]
		{
			new RangeMap<char>
			{
				Start = 194560,
				End = 195101,
				Value = 'W'
			},
			new RangeMap<char>
			{
				Start = 19904,
				End = 19967,
				Value = 'N'
			},
			new RangeMap<char>
			{
				Start = 55216,
				End = 55238,
				Value = 'N'
			},
			new RangeMap<char>
			{
				Start = 55243,
				End = 55291,
				Value = 'N'
			},
			new RangeMap<char>
			{
				Start = 917505,
				End = 917505,
				Value = 'N'
			},
			new RangeMap<char>
			{
				Start = 917536,
				End = 917631,
				Value = 'N'
			},
			new RangeMap<char>
			{
				Start = 917760,
				End = 917999,
				Value = 'A'
			}
		};
		RangeMap<char>[] rangesToCheck = fixedRanges;
		// A fixed range is cleared only if every point in it already holds its value, because
		// rangesList will carry that range anyway.
		foreach (RangeMap<char> rangeMap in rangesToCheck)
		{
			bool differs = false;
			for (int j = rangeMap.Start; j <= rangeMap.End; j++)
			{
				if (widths[j] != rangeMap.Value)
				{
					differs = true;
				}
			}
			if (!differs)
			{
				for (int k = rangeMap.Start; k <= rangeMap.End; k++)
				{
					widths[k] = '\0';
				}
			}
		}
		int lastIndex = 0;
		int index = widths.Length - 1;
		// Scans down from the top for the last non-zero entry so eawList stops there.
		while (true)
		{
			if (widths[index] != 0)
			{
				lastIndex = index;
				break;
			}
			index--;
		}
		for (int l = 0; l <= lastIndex; l++)
		{
			eawList.Add((byte)widths[l]);
		}
		// Each range is written as six-digit hex, e.g. Start 19904, End 19967, 'N' gives
		// "004DC0-004DFF=N", sorted by start.
		rangesList = string.Join(";", (from m in ranges.Concat(fixedRanges).OrderBy((RangeMap<char> m) => m.Start)
			select $"{m.Start:X06}-{m.End:X06}={m.Value}").ToArray());
		return this;
	}
}
