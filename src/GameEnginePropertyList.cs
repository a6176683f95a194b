/*
 * Reads and writes XML property lists as nested dictionaries. Loading parses the XML into a fresh
 * tree and only then replaces the contents. Saving walks the tree back into XML elements. Typed
 * getters go through one path lookup and fall back to defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// An Apple XML property list: a dict whose values are strings, integers, reals, booleans, dates, data,
/// arrays and nested dicts (as GameEnginePropertyList). Reads take '/' paths into nested dicts.
/// </summary>
public class GameEnginePropertyList : Dictionary<string, object>
{
	/// <summary>
	/// Dates are stored as UTC with a literal Z, to whole seconds.
	/// </summary>
	private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";

	#region values

	public object GetValueForPath(string path, object defaultValue = null)
	{
		object value;
		// The whole path is first tried as a literal key, so a key that itself contains '/' wins
		// over nested lookup.
		if (TryGetValue(path, out value))
		{
			return value;
		}

		GameEnginePropertyList node = this;
		string[] parts = path.Split('/');
		// For example, "a/b" reads this["a"]; if that is a dict it reads its "b". If a middle part
		// is not a dict, node becomes null and the next part returns defaultValue.
		for (int i = 0; i < parts.Length; i++)
		{
			if (node == null || !node.TryGetValue(parts[i], out value))
			{
				return defaultValue;
			}
			node = value as GameEnginePropertyList;
		}
		return value;
	}

	public string getString(string key, string defaultValue = "")
	{
		object value = GetValueForPath(key);
		// A missing key gives defaultValue; any other value is converted, so an int 5 becomes "5".
		return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public void setString(string key, string value)
	{
		// Setters write top-level keys without splitting on '/', so setString("a/b") makes a
		// literal key, which the first lookup then finds.
		this[key] = value;
	}

	public int getInt(string key, int defaultValue = 0)
	{
		object value = GetValueForPath(key);
		// A numeric string is parsed and a double is rounded; a non-numeric string throws
		// FormatException.
		return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public int setInt(string key, int value)
	{
		this[key] = value;
		return value;
	}

	public void addInt(string key, int value)
	{
		// A missing key counts as 0: a stored 3 plus 2 stores 5, and an absent key plus 2 stores
		// 2.
		setInt(key, getInt(key, 0) + value);
	}

	public float getFloat(string key)
	{
		// With the 0f default, a missing key reads as 0.
		return Convert.ToSingle(GetValueForPath(key, 0f), CultureInfo.InvariantCulture);
	}

	public bool getBool(string key, bool defaultValue = false)
	{
		object value = GetValueForPath(key);
		return value == null ? defaultValue : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
	}

	public void setBool(string key, bool value)
	{
		this[key] = value;
	}

	public DateTime getDate(string key, DateTime defaultValue)
	{
		object value = GetValueForPath(key);
		// Only a stored DateTime counts; a date string or any other type gives defaultValue.
		return value is DateTime ? (DateTime)value : defaultValue;
	}

	public void setDate(string key, DateTime value)
	{
		this[key] = value;
	}

	public GameEnginePropertyList getPropertyList(string key)
	{
		// A missing key or a value that is not a dict gives null.
		return GetValueForPath(key) as GameEnginePropertyList;
	}

	public void setPropertyList(string key, GameEnginePropertyList value)
	{
		this[key] = value;
	}

	#endregion

	#region reading

	public bool LoadFromBytes(byte[] data)
	{
		return LoadFromString(Encoding.UTF8.GetString(data));
	}

	public bool LoadFromString(string text)
	{
		XElement dict;
		try
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// Ignoring the DTD lets the DOCTYPE written by GetBytes be read back without fetching
			// it.
			settings.DtdProcessing = DtdProcessing.Ignore;
			XDocument document = XDocument.Load(XmlReader.Create(new StringReader(text), settings));
			if (document.Root.Name != "plist")
			{
				return false;
			}
			dict = document.Root.Element("dict");
			if (dict == null)
			{
				return false;
			}
			// Parsing into a separate list means a malformed document throws before Clear, so the
			// current contents stay as they were.
			GameEnginePropertyList read = ReadDict(dict);
			Clear();
			foreach (KeyValuePair<string, object> entry in read)
			{
				this[entry.Key] = entry.Value;
			}
		}
		catch (XmlException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
		return true;
	}

	private static GameEnginePropertyList ReadDict(XElement dict)
	{
		GameEnginePropertyList list = new GameEnginePropertyList();
		string key = null;
		// Each key pairs with the next non-key element. A second key before any value replaces the
		// pending key, and a key at the end with no value is dropped.
		foreach (XElement element in dict.Elements())
		{
			if (element.Name == "key")
			{
				key = element.Value;
			}
			else if (key != null)
			{
				list[key] = ReadValue(element);
				key = null;
			}
			else
			{
				// The FormatException is caught by LoadFromString, which then returns false.
				throw new FormatException("plist value without key");
			}
		}
		return list;
	}

	private static object ReadValue(XElement element)
	{
		switch (element.Name.LocalName)
		{
		case "dict":
			return ReadDict(element);
		case "array":
			List<object> array = new List<object>();
			foreach (XElement item in element.Elements())
			{
				array.Add(ReadValue(item));
			}
			return array;
		case "string":
			return element.Value;
		case "integer":
			// Values that fit in an int come back as int, others as long; 3000000000 stays a long.
			long integer = long.Parse(element.Value.Trim(), CultureInfo.InvariantCulture);
			if (integer >= int.MinValue && integer <= int.MaxValue)
			{
				return (int)integer;
			}
			return integer;
		case "real":
			return double.Parse(element.Value.Trim(), CultureInfo.InvariantCulture);
		case "true":
			return true;
		case "false":
			return false;
		case "date":
			// The text is read as UTC and then converted to local time, and WriteValue converts it
			// back to UTC, so a value survives a load and save unchanged to the second.
			return DateTime.ParseExact(element.Value.Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
		case "data":
			return Convert.FromBase64String(element.Value.Trim());
		default:
			// Unknown element names, such as "uid", stop the whole load.
			throw new FormatException("unknown plist element " + element.Name);
		}
	}

	#endregion

	#region writing

	/// <summary>
	/// utf8 is the XML text; this property list has no binary form, so binary is null.
	/// </summary>
	public bool GetBytes(out byte[] utf8, out byte[] binary)
	{
		// The root dict is built from this list, with the standard Apple DOCTYPE and version 1.0.
		XDocument document = new XDocument(
			new XDocumentType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null),
			new XElement("plist", new XAttribute("version", "1.0"), WriteValue(this)));
		StringBuilder text = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.IndentChars = "\t";
		// UTF8Encoding(false) writes no byte order mark.
		settings.Encoding = new UTF8Encoding(false);
		using (MemoryStream stream = new MemoryStream())
		{
			// The writer is disposed before ToArray, so all buffered output is in the stream when
			// it is copied.
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				document.Save(writer);
			}
			utf8 = stream.ToArray();
		}
		binary = null;
		return true;
	}

	private static XElement WriteValue(object value)
	{
		// Checks run in this order for a reason: byte[] implements IList, so the byte[] test must
		// come before the IList test, or data would be written as an array.
		if (value is GameEnginePropertyList)
		{
			XElement dict = new XElement("dict");
			foreach (KeyValuePair<string, object> entry in (GameEnginePropertyList)value)
			{
				dict.Add(new XElement("key", entry.Key), WriteValue(entry.Value));
			}
			return dict;
		}
		if (value is string)
		{
			return new XElement("string", value);
		}
		if (value is bool)
		{
			return new XElement((bool)value ? "true" : "false");
		}
		// Both widths write the same integer element; ReadValue later chooses int or long by
		// range.
		if (value is int || value is long)
		{
			return new XElement("integer", Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		if (value is float || value is double)
		{
			// A float is widened to double, and the "R" format writes enough digits to parse back
			// to the same double.
			return new XElement("real", Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
		}
		if (value is DateTime)
		{
			return new XElement("date", ((DateTime)value).ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture));
		}
		if (value is byte[])
		{
			return new XElement("data", Convert.ToBase64String((byte[])value));
		}
		if (value is IList)
		{
			XElement array = new XElement("array");
			foreach (object item in (IList)value)
			{
				array.Add(WriteValue(item));
			}
			return array;
		}
		// Other types throw, and a null entry throws NullReferenceException at GetType; GetBytes
		// does not catch either.
		throw new ArgumentException("GameEnginePropertyList: no plist form for " + value.GetType().Name);
	}

	#endregion
}
