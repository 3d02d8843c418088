// Stand-in for Android.Content.Res.Resources: the app's strings, string arrays and colours from
// Resources/values/*.xml, drawables by id, resource names, and the display metrics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Android.Util.AndroidRuntimeException
		{
			public NotFoundException(string name) : base(name)
			{
			}
		}

		private static readonly object _gate = new object();
		private static Dictionary<(string Kind, string Name), XElement> _values;

		/// <summary>
		/// One screen for the whole phone.
		/// </summary>
		internal static readonly Resources Shared = new Resources();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public string GetString(int id) => StringValue(Value(id, "string"));

		public string GetText(int id) => GetString(id);

		public string[] GetStringArray(int id) => ArrayValue(Value(id, "array"));

		public Color GetColor(int id) => ColorValue(Value(id, "color"));

		/// <summary>
		/// A blank drawable that keeps its id; nothing is decoded.
		/// </summary>
		public Drawable GetDrawable(int id) => new Drawable(id, AppPackage.GetName(id, "drawable"));

		/// <summary>
		/// The text of a literal or of a "@string/x" reference, as layouts and preference files
		/// give it. References go by name, so a string that only the resource files use needs no
		/// id.
		/// </summary>
		internal string Text(string value)
		{
			string kind, name;
			if (AppPackage.TryParseReference(value, out kind, out name) && kind == "string")
				return StringValue(Value(kind, name));
			return value;
		}

		/// <summary>
		/// The items of a "@array/x" reference, or null for none.
		/// </summary>
		internal string[] TextArray(string reference)
		{
			string kind, name;
			if (!AppPackage.TryParseReference(reference, out kind, out name))
				return null;
			return ArrayValue(Value("array", name));
		}

		private static XElement Value(int id, string kind)
		{
			string name = AppPackage.GetName(id, kind);
			XElement element;
			if (!Values().TryGetValue((kind, name), out element))
				throw new NotFoundException(kind + " resource ID #0x" + id.ToString("x") + " (" + name + ")");
			return element;
		}

		private static XElement Value(string kind, string name)
		{
			XElement element;
			if (!Values().TryGetValue((kind, name), out element))
				throw new NotFoundException("Resource @" + kind + "/" + name);
			return element;
		}

		/// <summary>
		/// Every value in Resources/values/*.xml by kind and name, read once.
		/// </summary>
		private static Dictionary<(string Kind, string Name), XElement> Values()
		{
			lock (_gate)
			{
				if (_values == null)
				{
					Dictionary<(string, string), XElement> values = new Dictionary<(string, string), XElement>();
					string folder = System.IO.Path.Combine(AppPackage.ResourceFolder, "values");
					if (Directory.Exists(folder))
					{
						foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
						{
							foreach (XElement element in XDocument.Load(file).Root.Elements())
							{
								string kind = element.Name.LocalName == "string-array" ? "array" : element.Name.LocalName;
								values[(kind, (string)element.Attribute("name"))] = element;
							}
						}
					}
					_values = values;
				}
				return _values;
			}
		}

		/// <summary>
		/// A string as Android reads it: a reference is followed; otherwise white space runs
		/// become one space unless the text is in double quotes, and backslash escapes are
		/// undone.
		/// </summary>
		private string StringValue(XElement element)
		{
			string text = element.Value;
			if (text.StartsWith("@string/"))
				return Text(text.Trim());

			if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
				text = text.Substring(1, text.Length - 2);
			else
				text = Regex.Replace(text, @"\s+", " ").Trim();

			StringBuilder result = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != '\\' || i + 1 == text.Length)
				{
					result.Append(text[i]);
					continue;
				}
				char next = text[++i];
				if (next == 'u' && i + 4 < text.Length)
				{
					result.Append((char)int.Parse(text.Substring(i + 1, 4), NumberStyles.HexNumber));
					i += 4;
				}
				else
					result.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
			}
			return result.ToString();
		}

		private string[] ArrayValue(XElement element) => element.Elements("item").Select(StringValue).ToArray();

		/// <summary>
		/// #RGB, #ARGB, #RRGGBB or #AARRGGBB, or a reference to another colour.
		/// </summary>
		private Color ColorValue(XElement element)
		{
			string text = element.Value.Trim();
			if (text.StartsWith("@color/"))
				return ColorValue(Value("color", text.Substring("@color/".Length)));

			string hex = text.TrimStart('#');
			if (hex.Length <= 4)
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			if (hex.Length == 6)
				hex = "FF" + hex;
			return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber)));
		}
	}
}
