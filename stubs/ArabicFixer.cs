// Replacement for the Arabic text library, not the library: own code written from its callers. The
// text engine that draws GUIText and TextMesh neither joins Arabic letters nor lays them out right to
// left, so Fix returns a text as it must be drawn: each letter in its joined form, each line in
// right-to-left order with runs of digits and Latin text kept left to right.
using System.Text;

namespace UnityArabicSupport
{
	public static class ArabicFixer
	{
		// How many forms each letter from U+0621 to U+064A has in Unicode's Arabic Presentation
		// Forms-B, which holds them in this order from U+FE80 (isolated, final, initial, medial):
		// 1 joins no letter, 2 joins only the letter before it, 4 joins on both sides, 0 is no letter.
		const string Forms = "122224242444442222444444440000004444444224";
		const char Tatweel = '\u0640';
		const char Lam = '\u0644';

		static bool hinduNumbers;

		/// <summary>Digits come out as 0 to 9 (the default).</summary>
		public static void UseDefaultNumbers()
		{
			hinduNumbers = false;
		}

		/// <summary>Digits come out as Arabic-Indic digits.</summary>
		public static void UseHinduNumbers()
		{
			hinduNumbers = true;
		}

		public static string Fix(string text)
		{
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
				lines[i] = Digits(HasArabic(lines[i]) ? Reorder(Shape(lines[i])) : lines[i]);
			return string.Join("\n", lines);
		}

		static bool IsArabic(char c)
		{
			return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
		}

		static bool IsDigit(char c)
		{
			return (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669');
		}

		static bool HasArabic(string line)
		{
			foreach (char c in line)
				if (IsArabic(c)) return true;
			return false;
		}

		// 0 for anything that is not a joining letter; tatweel joins on both sides.
		static int Kind(char c)
		{
			if (c == Tatweel) return 4;
			return c >= '\u0621' && c <= '\u064A' ? Forms[c - 0x621] - '0' : 0;
		}

		// Harakat lie on a letter and do not break a join.
		static bool IsMark(char c)
		{
			return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
		}

		// form: 0 isolated, 1 final, 2 initial, 3 medial.
		static char Form(char c, int form)
		{
			if (c == Tatweel) return c;
			int code = 0xFE80;
			for (char k = '\u0621'; k < c; k++) code += Forms[k - 0x621] - '0';
			return (char)(code + form);
		}

		static int Neighbour(string s, int i, int step)
		{
			for (i += step; i >= 0 && i < s.Length; i += step)
				if (!IsMark(s[i])) return i;
			return -1;
		}

		static string Shape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				int kind = Kind(c);
				if (kind == 0)
				{
					sb.Append(c);
					continue;
				}
				int prev = Neighbour(s, i, -1);
				int next = Neighbour(s, i, 1);
				bool joinsBefore = kind >= 2 && prev >= 0 && Kind(s[prev]) == 4;
				int alef = c == Lam && next >= 0 ? "\u0622\u0623\u0625\u0627".IndexOf(s[next]) : -1;
				if (alef >= 0)
				{
					// Lam followed by alef is drawn as one ligature, from U+FEF5 on, isolated or final; the
					// harakat between them stay behind it.
					sb.Append((char)(0xFEF5 + alef * 2 + (joinsBefore ? 1 : 0)));
					sb.Append(s, i + 1, next - i - 1);
					i = next;
					continue;
				}
				bool joinsAfter = kind == 4 && next >= 0 && Kind(s[next]) >= 2;
				sb.Append(Form(c, joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0)));
			}
			return sb.ToString();
		}

		// Right-to-left order: the line is read from its end. Latin text (with the spaces and signs
		// inside it, digits that follow it and a number that touches it from before) is copied in its
		// own order, so is each number; a harakah stays behind its letter, and brackets are mirrored.
		static string Reorder(string s)
		{
			bool[] latin = new bool[s.Length];
			bool afterLatin = false;
			for (int i = 0; i < s.Length; i++)
			{
				if (char.IsLetter(s[i])) afterLatin = !IsArabic(s[i]);
				latin[i] = (char.IsLetter(s[i]) && !IsArabic(s[i])) || (s[i] >= '0' && s[i] <= '9' && afterLatin);
			}
			for (int i = s.Length - 2; i >= 0; i--)
				if (IsDigit(s[i]) && latin[i + 1]) latin[i] = true;
			StringBuilder sb = new StringBuilder();
			int end = s.Length - 1;
			while (end >= 0)
			{
				int start = end;
				if (latin[end])
				{
					for (int k = end - 1; k >= 0 && !IsArabic(s[k]) && (latin[k] || !IsDigit(s[k])); k--)
						if (latin[k]) start = k;
				}
				else if (IsDigit(s[end]))
				{
					while (start > 0 && (IsDigit(s[start - 1]) || (start > 1 && ".,:".IndexOf(s[start - 1]) >= 0 && IsDigit(s[start - 2]))))
						start--;
				}
				else
				{
					while (start > 0 && IsMark(s[start])) start--;
					sb.Append(Mirror(s[start]));
					sb.Append(s, start + 1, end - start);
					end = start - 1;
					continue;
				}
				sb.Append(s, start, end - start + 1);
				end = start - 1;
			}
			return sb.ToString();
		}

		static char Mirror(char c)
		{
			int i = "()[]{}<>".IndexOf(c);
			return i < 0 ? c : ")(][}{><"[i];
		}

		static string Digits(string s)
		{
			StringBuilder sb = new StringBuilder(s);
			for (int i = 0; i < sb.Length; i++)
				if (IsDigit(sb[i]))
					sb[i] = (char)((hinduNumbers ? '\u0660' : '0') + (sb[i] >= '\u0660' ? sb[i] - '\u0660' : sb[i] - '0'));
			return sb.ToString();
		}
	}
}
