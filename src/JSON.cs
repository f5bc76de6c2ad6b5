/*
 * Parses and writes a small JSON subset built on Ferr_JSONValue. Parse hands the whole text to
 * Ferr_JSONValue and records any exception in the static failed and error fields instead of
 * throwing. Ferr_JSONObject reads one "name":value pair by splitting with _Split at a top-level
 * colon. MakeShallow turns an object's public instance fields into a value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class Ferr_JSONObject {

	public Ferr_JSONValue val;
	public string name;

	public Ferr_JSONObject(string aText)
	{
		FromString(aText);
	}
	public Ferr_JSONObject (string aName, Ferr_JSONValue aVal)
	{
		name = aName;
		val = aVal;
	}

	public void FromString(string aText)
	{
		aText = aText.Trim();
		// With outer-only splitting, colons inside braces, brackets or quotes don't split, so
		// "a":{"b":1} gives exactly two parts; any other count throws.
		string[] parts = Ferr_JSON._Split(aText, ':', true);
		if (parts.Length != 2)
			throw new Exception("Bad JSON Object: " + aText);

		// Every double quote is stripped from the name, not just the surrounding pair.
		name = parts[0].Trim().Replace("\"", string.Empty);
		val = new Ferr_JSONValue();
		val.FromString(parts[1]);
	}

	public override string ToString ()
	{
		return "\"" + name + "\":" + (val == null ? "null" : val.ToString());

	}
}

public static class Ferr_JSON {
	public static bool failed = false;
	public static Exception error = null;

	public static Ferr_JSONValue Parse(string aText)
	{
		Ferr_JSONValue ret = null;
		// Both flags are reset on each call, so they describe only the latest parse; on failure
		// the partly filled value is still returned, so callers must check failed.
		failed = false;
		error = null;
		try
		{
			ret = new Ferr_JSONValue();
			ret.FromString(aText);
		}
		catch (Exception ex)
		{
			error = ex;
			failed = true;
		}
		return ret;
	}

	public static Ferr_JSONValue MakeShallow(object obj)
	{
		Type ObjType = obj.GetType();
		FieldInfo[] fields = ObjType.GetFields(BindingFlags.Public
		                                       | BindingFlags.Instance);
		
		Ferr_JSONValue val = new Ferr_JSONValue();
		
		for (int i = 0; i < fields.Length; i++)
		{
			object temp = fields[i].GetValue(obj);
			// All numbers become float, so large int or long values lose precision; a null field
			// gives null.
			if (temp is float || temp is int || temp is double || temp is long)
				val[fields[i].Name] = Convert.ToSingle(temp);
			else if (temp == null || temp is string)
				val[fields[i].Name] = (string)temp;
			else if (temp is bool)
				val[fields[i].Name] = (bool)temp;
			else
				val[fields[i].Name] = temp.ToString();
		}
		return val;
	}

	/// <summary>
	/// A trailing empty piece is dropped but inner empty ones are kept: "a,,b," splits into "a",
	/// "", "b".
	/// </summary>
	public static string[] _Split(string aText, char aDelimeter, bool aOuterOnly = false)
	{
		List<string> Parts = new List<string>();
		string part = string.Empty;
		bool inQuote = false;
		int depth = 0;
		for (int i = 0; i < aText.Length; i++)
		{
			if (aText[i] == '\"')
				inQuote = !inQuote;
			if (aText[i] == '{' || aText[i] == '[')
				depth++;
			if (aText[i] == '}'|| aText[i] == ']')
				depth--;
			if (!aOuterOnly || depth <= 0)
				if (!inQuote && aText[i] == aDelimeter)
				{
					Parts.Add(part);
					part = string.Empty;
					continue;
				}
			part += aText[i];
		}
		if (part != string.Empty)
			Parts.Add(part);
		return Parts.ToArray();
	}
}
