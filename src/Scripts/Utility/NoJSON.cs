/*
 * Parses JSON by recursive descent: ParseValue looks at the first non-space character and hands
 * objects, arrays and strings to nested loops or ParseString, all sharing one index and one
 * success flag by ref. Any failure clears the flag, and JSONDecode then gives null. Encoding walks
 * IDictionary and IList recursively, writes numbers in invariant culture and quotes anything else
 * as its ToString text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

// Decodes JSON to Hashtable, ArrayList, string, double, bool or null (null too when the text is not JSON) and encodes them back
public class NoJSON
{
	public static object JSONDecode(string inJson)
	{
		int index = 0;
		bool isSuccess = true;
		object value = ParseValue(inJson, ref index, ref isSuccess);
		SkipWhiteSpace(inJson, ref index);
		// The whole text must be used: for "1 2", 1 parses but the index stops at the 2, so the
		// result is null.
		return (isSuccess && index == inJson.Length) ? value : null;
	}

	public static string JSONEncode(object inObject)
	{
		StringBuilder builder = new StringBuilder();
		EncodeValue(inObject, builder);
		return builder.ToString();
	}

	static object ParseValue(string inJson, ref int ioIndex, ref bool ioIsSuccess)
	{
		SkipWhiteSpace(inJson, ref ioIndex);
		if (ioIndex >= inJson.Length)
		{
			ioIsSuccess = false;
			return null;
		}

		char c = inJson[ioIndex];
		if (c == '{')
		{
			Hashtable table = new Hashtable();
			ioIndex++;
			SkipWhiteSpace(inJson, ref ioIndex);
			// An empty object is handled apart because the loop below expects a key first.
			if (ioIndex < inJson.Length && inJson[ioIndex] == '}')
			{
				ioIndex++;
				return table;
			}
			while (ioIsSuccess)
			{
				SkipWhiteSpace(inJson, ref ioIndex);
				// A missing key fails, including after a trailing comma: {"a":1,} reaches '}' here
				// and breaks.
				if (ioIndex >= inJson.Length || inJson[ioIndex] != '"')
				{
					break;
				}
				string key = ParseString(inJson, ref ioIndex, ref ioIsSuccess);
				SkipWhiteSpace(inJson, ref ioIndex);
				if (ioIndex >= inJson.Length || inJson[ioIndex] != ':')
				{
					break;
				}
				ioIndex++;
				// A repeated key keeps its last value.
				table[key] = ParseValue(inJson, ref ioIndex, ref ioIsSuccess);
				SkipWhiteSpace(inJson, ref ioIndex);
				if (ioIndex < inJson.Length && inJson[ioIndex] == ',')
				{
					ioIndex++;
				}
				else if (ioIndex < inJson.Length && inJson[ioIndex] == '}')
				{
					ioIndex++;
					return table;
				}
				else
				{
					break;
				}
			}
			ioIsSuccess = false;
			return null;
		}
		if (c == '[')
		{
			ArrayList array = new ArrayList();
			ioIndex++;
			SkipWhiteSpace(inJson, ref ioIndex);
			if (ioIndex < inJson.Length && inJson[ioIndex] == ']')
			{
				ioIndex++;
				return array;
			}
			while (ioIsSuccess)
			{
				// After a trailing comma, as in [1,], ParseValue meets ']' and fails.
				array.Add(ParseValue(inJson, ref ioIndex, ref ioIsSuccess));
				SkipWhiteSpace(inJson, ref ioIndex);
				if (ioIndex < inJson.Length && inJson[ioIndex] == ',')
				{
					ioIndex++;
				}
				else if (ioIndex < inJson.Length && inJson[ioIndex] == ']')
				{
					ioIndex++;
					return array;
				}
				else
				{
					break;
				}
			}
			ioIsSuccess = false;
			return null;
		}
		if (c == '"')
		{
			return ParseString(inJson, ref ioIndex, ref ioIsSuccess);
		}
		if (c == '-' || char.IsDigit(c))
		{
			int start = ioIndex;
			// Characters from the set are taken greedily and double.TryParse decides, so "1-2"
			// fails and "01" reads as 1; a failed parse still returns 0, but with the flag
			// cleared.
			while (ioIndex < inJson.Length && "0123456789+-.eE".IndexOf(inJson[ioIndex]) != -1)
			{
				ioIndex++;
			}
			double number;
			if (!double.TryParse(inJson.Substring(start, ioIndex - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				ioIsSuccess = false;
			}
			return number;
		}
		// With fewer than four characters left the lengths differ, so "tru" does not match;
		// "trueX" matches, and the caller then fails on the X.
		if (string.CompareOrdinal(inJson, ioIndex, "true", 0, 4) == 0)
		{
			ioIndex += 4;
			return true;
		}
		if (string.CompareOrdinal(inJson, ioIndex, "false", 0, 5) == 0)
		{
			ioIndex += 5;
			return false;
		}
		if (string.CompareOrdinal(inJson, ioIndex, "null", 0, 4) == 0)
		{
			ioIndex += 4;
			// A JSON null returns null with success kept, so a top-level null and a failure both
			// reach the caller as null.
			return null;
		}
		ioIsSuccess = false;
		return null;
	}

	static string ParseString(string inJson, ref int ioIndex, ref bool ioIsSuccess)
	{
		StringBuilder builder = new StringBuilder();
		// Skips the opening quote; callers call this only on '"'.
		ioIndex++;
		while (ioIndex < inJson.Length)
		{
			char c = inJson[ioIndex++];
			if (c == '"')
			{
				return builder.ToString();
			}
			if (c != '\\')
			{
				builder.Append(c);
				continue;
			}
			if (ioIndex >= inJson.Length)
			{
				break;
			}
			c = inJson[ioIndex++];
			switch (c)
			{
			case 'b': builder.Append('\b'); break;
			case 'f': builder.Append('\f'); break;
			case 'n': builder.Append('\n'); break;
			case 'r': builder.Append('\r'); break;
			case 't': builder.Append('\t'); break;
			case 'u':
				int code;
				if (ioIndex + 4 > inJson.Length || !int.TryParse(inJson.Substring(ioIndex, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					ioIsSuccess = false;
					return null;
				}
				builder.Append((char)code);
				ioIndex += 4;
				break;
			// Any other escaped character is kept as it is, so \" gives ", \\ gives \ and \/ gives
			// /.
			default: builder.Append(c); break;
			}
		}
		// Reached when the text ends before the closing quote.
		ioIsSuccess = false;
		return null;
	}

	static void SkipWhiteSpace(string inJson, ref int ioIndex)
	{
		while (ioIndex < inJson.Length && char.IsWhiteSpace(inJson[ioIndex]))
		{
			ioIndex++;
		}
	}

	static void EncodeValue(object inObject, StringBuilder inBuilder)
	{
		if (inObject == null)
		{
			inBuilder.Append("null");
		}
		else if (inObject is string)
		{
			EncodeString((string)inObject, inBuilder);
		}
		else if (inObject is bool)
		{
			inBuilder.Append((bool)inObject ? "true" : "false");
		}
		else if (inObject is IDictionary)
		{
			IDictionary table = (IDictionary)inObject;
			bool isFirst = true;
			inBuilder.Append('{');
			foreach (DictionaryEntry entry in table)
			{
				if (!isFirst)
				{
					inBuilder.Append(',');
				}
				// Keys of any type are written as their ToString text.
				EncodeString(entry.Key.ToString(), inBuilder);
				inBuilder.Append(':');
				EncodeValue(entry.Value, inBuilder);
				isFirst = false;
			}
			inBuilder.Append('}');
		}
		else if (inObject is IList)
		{
			IList array = (IList)inObject;
			inBuilder.Append('[');
			for (int i = 0; i < array.Count; i++)
			{
				if (i > 0)
				{
					inBuilder.Append(',');
				}
				EncodeValue(array[i], inBuilder);
			}
			inBuilder.Append(']');
		}
		else if (inObject is float)
		{
			// float and double come before the primitive branch so they use "R", which round-trips
			// the value.
			inBuilder.Append(((float)inObject).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (inObject is double)
		{
			inBuilder.Append(((double)inObject).ToString("R", CultureInfo.InvariantCulture));
		}
		else if ((inObject.GetType().IsPrimitive && !(inObject is char)) || inObject is decimal)
		{
			inBuilder.Append(Convert.ToString(inObject, CultureInfo.InvariantCulture));
		}
		else
		{
			// Everything else, enums among them, is written as its quoted ToString text.
			EncodeString(inObject.ToString(), inBuilder);
		}
	}

	static void EncodeString(string inString, StringBuilder inBuilder)
	{
		inBuilder.Append('"');
		foreach (char c in inString)
		{
			switch (c)
			{
			case '"': inBuilder.Append("\\\""); break;
			case '\\': inBuilder.Append("\\\\"); break;
			case '\b': inBuilder.Append("\\b"); break;
			case '\f': inBuilder.Append("\\f"); break;
			case '\n': inBuilder.Append("\\n"); break;
			case '\r': inBuilder.Append("\\r"); break;
			case '\t': inBuilder.Append("\\t"); break;
			default:
				if (c < ' ')
				{
					inBuilder.Append("\\u" + ((int)c).ToString("x4"));
				}
				else
				{
					inBuilder.Append(c);
				}
				break;
			}
		}
		inBuilder.Append('"');
	}
}
