// Stand-in for the MiniJSON class shipped with Prime31's plug-ins: JSON to Hashtable/ArrayList/double/string/bool/null
// and back. jsonDecode gives null on malformed input, jsonEncode null for a value it cannot write.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Unlike Prime31's MiniJSON, there is no lastDecodeSuccessful here, so malformed text and the
/// literal null both decode to null with no way to tell them apart.
/// </summary>
public class MiniJSON
{
	public static object jsonDecode (string json)
	{
		if (json == null) return null;
		try
		{
			Parser p = new Parser(json);
			object value = p.Value();
			p.White();
			// Text left after the first value makes the whole result null here, whereas Prime31's
			// decoder returns that first value and ignores what follows.
			return p.i == json.Length ? value : null;
		}
		catch (Exception) { return null; }
	}

	public static string jsonEncode (object json)
	{
		StringBuilder sb = new StringBuilder();
		return Encode(json, sb) ? sb.ToString() : null;
	}

	class Parser
	{
		readonly string s;
		public int i;

		public Parser (string s) { this.s = s; }

		public void White () { while (i < s.Length && (s[i] == ' ' || s[i] == '\t' || s[i] == '\n' || s[i] == '\r')) ++i; }

		bool Eat (char c) { White(); if (i < s.Length && s[i] == c) { ++i; return true; } return false; }

		void Need (char c) { if (!Eat(c)) throw new FormatException(); }

		bool Word (string w) { if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false; i += w.Length; return true; }

		public object Value ()
		{
			White();
			if (i >= s.Length) throw new FormatException();
			char c = s[i];
			if (c == '{')
			{
				++i;
				Hashtable h = new Hashtable();
				if (Eat('}')) return h;
				do { White(); string key = String(); Need(':'); h[key] = Value(); } while (Eat(','));
				Need('}');
				return h;
			}
			if (c == '[')
			{
				++i;
				ArrayList a = new ArrayList();
				if (Eat(']')) return a;
				do a.Add(Value()); while (Eat(','));
				Need(']');
				return a;
			}
			if (c == '"') return String();
			if (Word("true")) return true;
			if (Word("false")) return false;
			if (Word("null")) return null;
			return Number();
		}

		string String ()
		{
			if (i >= s.Length || s[i] != '"') throw new FormatException();
			StringBuilder sb = new StringBuilder();
			for (++i; ; ++i)
			{
				char c = s[i];
				if (c == '"') { ++i; return sb.ToString(); }
				if (c < ' ') throw new FormatException();
				if (c != '\\') { sb.Append(c); continue; }
				c = s[++i];
				switch (c)
				{
					case '"': case '\\': case '/': sb.Append(c); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier)); i += 4; break;
					default: throw new FormatException();
				}
			}
		}

		double Number ()
		{
			int start = i;
			if (i < s.Length && s[i] == '-') ++i;
			if (i < s.Length && s[i] == '0') ++i;
			else if (!Digits()) throw new FormatException();
			if (i < s.Length && s[i] == '.') { ++i; if (!Digits()) throw new FormatException(); }
			if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
			{
				++i;
				if (i < s.Length && (s[i] == '+' || s[i] == '-')) ++i;
				if (!Digits()) throw new FormatException();
			}
			return double.Parse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		bool Digits ()
		{
			int start = i;
			while (i < s.Length && s[i] >= '0' && s[i] <= '9') ++i;
			return i > start;
		}
	}

	static bool Encode (object o, StringBuilder sb)
	{
		if (o == null) sb.Append("null");
		else if (o is string || o is char) EncodeString(o.ToString(), sb);
		else if (o is bool) sb.Append((bool)o ? "true" : "false");
		else if (o is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry e in (IDictionary)o)
			{
				if (!first) sb.Append(',');
				first = false;
				EncodeString(e.Key.ToString(), sb);
				sb.Append(':');
				if (!Encode(e.Value, sb)) return false;
			}
			sb.Append('}');
		}
		else if (o is IList)
		{
			sb.Append('[');
			bool first = true;
			foreach (object v in (IList)o)
			{
				if (!first) sb.Append(',');
				first = false;
				if (!Encode(v, sb)) return false;
			}
			sb.Append(']');
		}
		else if (o is double || o is float)
		{
			double d = Convert.ToDouble(o);
			if (double.IsNaN(d) || double.IsInfinity(d)) return false;
			sb.Append(o is float ? ((float)o).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
		}
		else if (o is int || o is long || o is short || o is byte || o is sbyte || o is uint || o is ulong || o is ushort || o is decimal)
			sb.Append(Convert.ToString(o, CultureInfo.InvariantCulture));
		else return false;
		return true;
	}

	static void EncodeString (string str, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in str)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}
