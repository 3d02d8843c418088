// Stand-in for the installed app package: the resource ids of the app's resource designer, the
// resource files beside the app's assembly and the manifest's package name and version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
	internal static class AppPackage
	{
		public const string DesignerTypeName = "_Microsoft.Android.Resource.Designer.Resource";
		public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		private static readonly object _gate = new object();
		private static Type _designer;
		private static Dictionary<int, (string Kind, string Name)> _names;
		private static Dictionary<(string Kind, string Name), int> _ids;
		private static XElement _manifest;

		/// <summary>
		/// The designer class, found in the loaded assemblies; throws while no loaded assembly
		/// declares it.
		/// </summary>
		public static Type Designer
		{
			get
			{
				lock (_gate)
				{
					if (_designer == null)
					{
						_designer = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(DesignerTypeName, false)).FirstOrDefault(t => t != null);
						if (_designer == null)
							throw new InvalidOperationException("No loaded assembly declares " + DesignerTypeName);

						_names = new Dictionary<int, (string, string)>();
						_ids = new Dictionary<(string, string), int>();
						foreach (Type kind in _designer.GetNestedTypes())
						{
							foreach (FieldInfo member in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
							{
								int id = (int)member.GetValue(null);
								_names[id] = (kind.Name.ToLowerInvariant(), member.Name);
								_ids[(kind.Name.ToLowerInvariant(), member.Name)] = id;
							}
						}
					}
					return _designer;
				}
			}
		}

		/// <summary>
		/// The folder of the app's assembly.
		/// </summary>
		public static string Folder => Path.GetDirectoryName(Designer.Assembly.Location);

		public static string ResourceFolder => Path.Combine(Folder, "Resources");

		/// <summary>
		/// The kind (lower case: "string", "layout", "id" ...) and name of a resource id.
		/// </summary>
		public static bool TryGetName(int id, out string kind, out string name)
		{
			_ = Designer;
			(string Kind, string Name) entry;
			bool found = _names.TryGetValue(id, out entry);
			kind = entry.Kind;
			name = entry.Name;
			return found;
		}

		/// <summary>
		/// The name of an id of the given kind; throws NotFoundException for any other id.
		/// </summary>
		public static string GetName(int id, string kind)
		{
			string foundKind, name;
			if (!TryGetName(id, out foundKind, out name) || foundKind != kind)
				throw new Android.Content.Res.Resources.NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
			return name;
		}

		public static bool TryGetId(string kind, string name, out int id)
		{
			_ = Designer;
			return _ids.TryGetValue((kind, name), out id);
		}

		/// <summary>
		/// Splits a resource reference such as "@string/x" or "@+id/x"; false for a literal or a
		/// reference to the framework's own resources.
		/// </summary>
		public static bool TryParseReference(string value, out string kind, out string name)
		{
			kind = name = null;
			if (value == null || !value.StartsWith("@") || value.StartsWith("@android:"))
				return false;
			int slash = value.IndexOf('/');
			if (slash < 0)
				return false;
			kind = value.Substring(1, slash - 1).TrimStart('+');
			name = value.Substring(slash + 1);
			return true;
		}

		/// <summary>
		/// The file of a resource in Resources/&lt;folder&gt;: the exact name with any extension,
		/// else a name that differs only in case; null when there is none.
		/// </summary>
		public static string FindFile(string folder, string name)
		{
			string dir = Path.Combine(ResourceFolder, folder);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir);
			return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
				?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The XML file of a layout or xml resource id.
		/// </summary>
		public static XElement LoadXml(int id, string kind) => LoadXml(kind, GetName(id, kind));

		/// <summary>
		/// The XML file Resources/&lt;kind&gt;/&lt;name&gt;.xml.
		/// </summary>
		public static XElement LoadXml(string kind, string name)
		{
			string file = FindFile(kind, name);
			if (file == null)
				throw new Android.Content.Res.Resources.NotFoundException("File res/" + kind + "/" + name + ".xml");
			return XDocument.Load(file).Root;
		}

		/// <summary>
		/// The manifest element of AndroidManifest.xml beside the app's assembly (also looked for
		/// under Properties), or null when there is none.
		/// </summary>
		public static XElement Manifest
		{
			get
			{
				lock (_gate)
				{
					if (_manifest == null)
					{
						string file = new[] { "AndroidManifest.xml", Path.Combine("Properties", "AndroidManifest.xml") }.Select(f => Path.Combine(Folder, f)).FirstOrDefault(File.Exists);
						_manifest = file == null ? new XElement("manifest") : XDocument.Load(file).Root;
					}
					return _manifest;
				}
			}
		}

		/// <summary>
		/// The manifest's package, else the app assembly's name.
		/// </summary>
		public static string PackageName => (string)Manifest.Attribute("package") ?? Designer.Assembly.GetName().Name;

		/// <summary>
		/// The manifest's versionName, else the app assembly's version.
		/// </summary>
		public static string VersionName => (string)Manifest.Attribute(AndroidNs + "versionName") ?? Designer.Assembly.GetName().Version.ToString();

		/// <summary>
		/// A type by its full name in any loaded assembly, ignoring case; null when none has it.
		/// </summary>
		public static Type FindType(string fullName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(fullName, false, true);
				if (type != null)
					return type;
			}
			return null;
		}
	}
}
