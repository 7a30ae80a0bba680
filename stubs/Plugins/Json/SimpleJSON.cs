// Stands in for SimpleJSON (outside code, a single-file JSON reader): JSON.Parse builds a tree of JSONNode
// (objects, arrays, values kept as text); a missing key or index reads as an empty node whose Value is "".
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode : IEnumerable
	{
		public virtual JSONNode this[string key] { get { return JSONMissing.instance; } set { } }
		public virtual JSONNode this[int index] { get { return JSONMissing.instance; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public virtual int AsInt
		{
			// Text that is not a whole number falls back to the truncated double, so "2.5" gives 2
			// and "abc" gives 0. SimpleJSON gives 0 for any text that int.TryParse rejects.
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble; }
		}

		public virtual long AsLong
		{
			get { long v; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (long)AsDouble; }
		}

		public virtual double AsDouble
		{
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
		}

		public virtual float AsFloat { get { return (float)AsDouble; } }

		public virtual bool AsBool
		{
			// Text other than true or false counts as true only when it reads as a non-zero
			// number, so "0" and "abc" give false. SimpleJSON takes any such non-empty text as
			// true.
			get { bool v; return bool.TryParse(Value, out v) ? v : AsDouble != 0.0; }
		}

		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public IEnumerator GetEnumerator()
		{
			foreach (JSONNode n in Childs) yield return n;
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null || d is JSONMissing) ? null : d.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public override string ToString() { return ToJSON(); }

		public virtual string ToJSON() { return "null"; }

		internal static string Escape(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length + 2);
			sb.Append('"');
			foreach (char c in text)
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
			return sb.Append('"').ToString();
		}
	}

	/// <summary>
	/// Every missing key or index reads as this one shared node. Nothing overloads == here, so a
	/// missing node does not equal null, and a value set into it is dropped. In SimpleJSON a
	/// missing node equals null, and assigning into it adds it to its parent.
	/// </summary>
	class JSONMissing : JSONNode
	{
		public static readonly JSONMissing instance = new JSONMissing();
	}

	public class JSONData : JSONNode
	{
		string mValue;
		readonly bool mQuoted;

		public JSONData(string value) { mValue = value; mQuoted = true; }
		internal JSONData(string value, bool quoted) { mValue = value; mQuoted = quoted; }

		public override string Value { get { return mValue; } set { mValue = value; } }

		public override string ToJSON() { return mQuoted ? Escape(mValue) : mValue; }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> mList = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return (index >= 0 && index < mList.Count) ? mList[index] : JSONMissing.instance; }
			set { if (index >= 0 && index < mList.Count) mList[index] = value; else mList.Add(value); }
		}

		public override JSONNode this[string key] { get { return JSONMissing.instance; } set { mList.Add(value); } }
		public override int Count { get { return mList.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return mList; } }

		public void Add(JSONNode node) { mList.Add(node); }

		public override string ToJSON()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < mList.Count; ++i)
			{
				if (i > 0) sb.Append(',');
				sb.Append(mList[i] != null ? mList[i].ToJSON() : "null");
			}
			return sb.Append(']').ToString();
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> mList = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string key)
		{
			for (int i = 0; i < mList.Count; ++i)
				if (mList[i].Key == key) return i;
			return -1;
		}

		public override JSONNode this[string key]
		{
			get { int i = IndexOf(key); return i >= 0 ? mList[i].Value : JSONMissing.instance; }
			set
			{
				int i = IndexOf(key);
				if (i >= 0) mList[i] = new KeyValuePair<string, JSONNode>(key, value);
				else mList.Add(new KeyValuePair<string, JSONNode>(key, value));
			}
		}

		public override JSONNode this[int index]
		{
			get { return (index >= 0 && index < mList.Count) ? mList[index].Value : JSONMissing.instance; }
			set { if (index >= 0 && index < mList.Count) mList[index] = new KeyValuePair<string, JSONNode>(mList[index].Key, value); }
		}

		public override int Count { get { return mList.Count; } }

		public override IEnumerable<JSONNode> Childs
		{
			get { foreach (KeyValuePair<string, JSONNode> kv in mList) yield return kv.Value; }
		}

		public override string ToJSON()
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < mList.Count; ++i)
			{
				if (i > 0) sb.Append(',');
				sb.Append(Escape(mList[i].Key)).Append(':').Append(mList[i].Value != null ? mList[i].Value.ToJSON() : "null");
			}
			return sb.Append('}').ToString();
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			if (text == null || text.Trim().Length == 0) return null;
			int pos = 0;
			JSONNode node = ParseValue(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos != text.Length) throw new System.FormatException("JSON: unexpected text at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos])) ++pos;
		}

		static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw new System.FormatException("JSON: unexpected end");
			char c = s[pos];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				++pos;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { ++pos; return obj; }
				while (true)
				{
					SkipSpace(s, ref pos);
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					obj[key] = ParseValue(s, ref pos);
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { ++pos; continue; }
					Expect(s, ref pos, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				++pos;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { ++pos; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { ++pos; continue; }
					Expect(s, ref pos, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref pos));
			int start = pos;
			while (pos < s.Length && ",:]} \t\r\n".IndexOf(s[pos]) < 0) ++pos;
			string word = s.Substring(start, pos - start);
			if (word == "null") return new JSONData("null", false);
			if (word == "true" || word == "false") return new JSONData(word, false);
			double d;
			// A bare word that is not null, true, false or a number throws here. SimpleJSON's
			// parser keeps such a word as plain text.
			if (!double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new System.FormatException("JSON: bad value '" + word + "'");
			return new JSONData(word, false);
		}

		static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c) throw new System.FormatException("JSON: expected '" + c + "' at " + pos);
			++pos;
		}

		static string ParseString(string s, ref int pos)
		{
			Expect(s, ref pos, '"');
			StringBuilder sb = new StringBuilder();
			while (pos < s.Length)
			{
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) break;
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			throw new System.FormatException("JSON: unterminated string");
		}
	}
}
