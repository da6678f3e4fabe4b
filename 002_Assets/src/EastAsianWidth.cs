/*
 * Classifies characters by East Asian width using tables built once in the static constructor, and
 * uses the result to measure and cut strings in display columns. Full and wide characters count as
 * two columns. Ambiguous characters count as two only when the current language is one of the four
 * East Asian types, and every other character counts as one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class EastAsianWidth {

    /// <summary>
    /// One code range and the width code shared by every character in it, with both ends inclusive.
    /// </summary>
    class Map {
        public int Start;
        public int End;
        public byte Value;
    }

    static Map [] map;
	/// <summary>
	/// Width codes for characters outside every range, indexed by the character code itself.
	/// </summary>
	static List<byte> eaw = new List<byte>();
	static bool isEastAsian = false;

	static EastAsianWidth() {
		switch ( StringTable.languageType ) {
		case LanguageType.Japanese:
		case LanguageType.Chinese:
		case LanguageType.Taiwanese:
		case LanguageType.Korean:
			isEastAsian = true;
			break;
		default:
			isEastAsian = false;
			break;
		}

		// Range bounds are hexadecimal.
		Func<string, int> parse = s => int.Parse (s, NumberStyles.HexNumber);
        
		var opt = new EastAsianWidthData ().Create ();
		foreach (var d in opt.eawList) {eaw.Add (d);}
		// rangesList holds entries of the form start-end=V separated by ';'; each entry becomes a
		// Map whose width code is the first character of V.
		map = opt.rangesList.Split(';').Select(l => l.Split('=')).Select(arr=>new { Range = arr[ 0 ].Split ( '-' ), Value = arr[ 1 ] }).Select(m => new Map
		{
			Start = parse(m.Range[0]), End = parse(m.Range[1]), Value = (byte) m.Value[0]
		}).ToArray();
	}

    public enum EastAsianWidthKind {
        Full,
        Half,
        Wide,
        Narrow,
        Ambiguous,
        Neutral,
    }
        
    static EastAsianWidthKind GetKind ( char c ) { return GetKind( ( int )c ); }
	/// <summary>
	/// Width codes are the character codes of the letters noted below; any other code throws.
	/// </summary>
	static EastAsianWidthKind GetKind ( int c ) {
		switch (GetValue (c)) {
		case 70: //'F': // Full;
			return EastAsianWidthKind.Full;
		case 72: //'H': // Half;
			return EastAsianWidthKind.Half;
		case 87: //'W':// Wide;
			return EastAsianWidthKind.Wide;
		case 97: //'a':// Narrow;
			return EastAsianWidthKind.Narrow;
		case 65: //'A': // Ambiguous,
			return EastAsianWidthKind.Ambiguous;
		case 78: // 'N': // Neutral;
			return EastAsianWidthKind.Neutral;
		default:
			throw new InvalidOperationException();
		}
	}

	static byte GetValue(int c) {
		// Ranges are checked first; SingleOrDefault throws if two ranges contain c, so the ranges
		// must not overlap.
		var isBaseEAW = map.SingleOrDefault(m => m.Start <= c && m.End >= c);
        if (isBaseEAW != null) {
            return isBaseEAW.Value;
        } else {
			return eaw[c];
        }
    }   

    public static bool IsFullWidth ( char c ) { return IsFullWidth( ( int )c ); }

	public static bool IsFullWidth ( int c ) {
		var kind = GetKind ( c );
		switch ( kind ) {
		case EastAsianWidthKind.Ambiguous:
			return isEastAsian;
		case EastAsianWidthKind.Full:
		case EastAsianWidthKind.Wide:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Counts columns; for example, one full-width character followed by two narrow ones gives 2 +
	/// 1 + 1 = 4.
	/// </summary>
	public static int GetStringByte(string value) {
		int width = 0;
		foreach (char c in value) {
			if (IsFullWidth (c)) {
				width += 2;
			} else {
				width += 1;
			}
		}

		return width;
	}

	/// <summary>
	/// Returns the longest run from startIndex that keeps startIndex plus its width within
	/// endIndex. With startIndex 0, endIndex 3 and two full-width characters, widths 2 then 4 stop
	/// the run after one character.
	/// </summary>
	public static string Substring(int startIndex, int endIndex, string value) {
		int width = 0;
		int lengthm1 = 0;
		foreach (char c in value.Substring (startIndex)) {
			if (IsFullWidth (c)) {
				width += 2;
			} else {
				width += 1;
			}
			
			if (startIndex + width > endIndex ) {
				return value.Substring (startIndex, lengthm1);
			}
			lengthm1++;
		}

		return value.Substring (startIndex, lengthm1);
	}
}
