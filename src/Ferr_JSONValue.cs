using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One JSON value: its type and its data, a string, a float, a bool, a list of Ferr_JSONObject
/// fields for an object or a list of values for an array. Null data is JSON null.
/// </summary>
public class Ferr_JSONValue {
	public Ferr_JSONType type;
	public object data;

	/// <summary>
	/// An empty object, ready for fields.
	/// </summary>
	public Ferr_JSONValue()
	{
		type = Ferr_JSONType.Object;
		data = new List<Ferr_JSONObject>();
	}

	public static implicit operator Ferr_JSONValue(float aValue)
	{
		return new Ferr_JSONValue { type = Ferr_JSONType.Number, data = aValue };
	}
	public static implicit operator Ferr_JSONValue(string aValue)
	{
		return new Ferr_JSONValue { type = Ferr_JSONType.String, data = aValue };
	}
	public static implicit operator Ferr_JSONValue(bool aValue)
	{
		return new Ferr_JSONValue { type = Ferr_JSONType.Bool, data = aValue };
	}

	/// <summary>
	/// An object's field by name: null where it has none; setting adds or replaces it.
	/// </summary>
	public Ferr_JSONValue this[string aName]
	{
		get
		{
			Ferr_JSONObject field = ((List<Ferr_JSONObject>)data).Find(f => f.name == aName);
			return field == null ? null : field.val;
		}
		set
		{
			List<Ferr_JSONObject> fields = (List<Ferr_JSONObject>)data;
			Ferr_JSONObject field = fields.Find(f => f.name == aName);
			if (field == null)
				fields.Add(new Ferr_JSONObject(aName, value));
			else
				field.val = value;
		}
	}

	/// <summary>
	/// Throws on a text that is no JSON value.
	/// </summary>
	public void FromString(string aText)
	{
		aText = aText.Trim();
		float number;
		if (aText.Length >= 2 && aText[0] == '{' && aText[aText.Length - 1] == '}')
		{
			type = Ferr_JSONType.Object;
			List<Ferr_JSONObject> fields = new List<Ferr_JSONObject>();
			foreach (string part in Ferr_JSON._Split(aText.Substring(1, aText.Length - 2).Trim(), ',', true))
				fields.Add(new Ferr_JSONObject(part));
			data = fields;
		}
		else if (aText.Length >= 2 && aText[0] == '[' && aText[aText.Length - 1] == ']')
		{
			type = Ferr_JSONType.Array;
			List<Ferr_JSONValue> items = new List<Ferr_JSONValue>();
			foreach (string part in Ferr_JSON._Split(aText.Substring(1, aText.Length - 2).Trim(), ',', true))
			{
				Ferr_JSONValue item = new Ferr_JSONValue();
				item.FromString(part);
				items.Add(item);
			}
			data = items;
		}
		else if (aText.Length >= 2 && aText[0] == '\"' && aText[aText.Length - 1] == '\"')
		{
			type = Ferr_JSONType.String;
			data = aText.Substring(1, aText.Length - 2);
		}
		else if (aText == "true" || aText == "false")
		{
			type = Ferr_JSONType.Bool;
			data = aText == "true";
		}
		else if (aText == "null")
		{
			type = Ferr_JSONType.Object;
			data = null;
		}
		else if (float.TryParse(aText, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			type = Ferr_JSONType.Number;
			data = number;
		}
		else
			throw new Exception("Bad JSON Value: " + aText);
	}

	public override string ToString ()
	{
		if (data == null)
			return "null";
		switch (type)
		{
		case Ferr_JSONType.String:
			return "\"" + data + "\"";
		case Ferr_JSONType.Number:
			return ((float)data).ToString(CultureInfo.InvariantCulture);
		case Ferr_JSONType.Bool:
			return (bool)data ? "true" : "false";
		case Ferr_JSONType.Array:
			return "[" + string.Join(",", (List<Ferr_JSONValue>)data) + "]";
		default:
			return "{" + string.Join(",", (List<Ferr_JSONObject>)data) + "}";
		}
	}
}
