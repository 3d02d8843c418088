// Stand-in for Android.Preferences (a preference screen built from the app's Resources/xml
// file, its preferences and PreferenceActivity) and for Android.Content's shared preferences,
// which hold the preferences' values for the life of the process.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.StandIn;

namespace Android.Content
{
	public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
	{
		void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		bool Commit();
	}

	public interface ISharedPreferences : IJavaObject
	{
		bool Contains(string key);
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		ISharedPreferencesEditor Edit();
		void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	/// <summary>
	/// The app's default shared preferences. A commit tells the listeners of each key whose
	/// value it changed, on the UI thread.
	/// </summary>
	internal sealed class SharedPreferencesStore : Java.Lang.Object, ISharedPreferences
	{
		private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			private readonly SharedPreferencesStore _store;
			private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

			public Editor(SharedPreferencesStore store)
			{
				_store = store;
			}

			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

			public bool Commit()
			{
				List<string> changed = new List<string>();
				ISharedPreferencesOnSharedPreferenceChangeListener[] listeners;
				lock (_store._values)
				{
					foreach (KeyValuePair<string, object> change in _changes)
					{
						object old;
						if (_store._values.TryGetValue(change.Key, out old) && Equals(old, change.Value))
							continue;
						_store._values[change.Key] = change.Value;
						changed.Add(change.Key);
					}
					listeners = _store._listeners.ToArray();
				}
				foreach (string key in changed)
				{
					foreach (ISharedPreferencesOnSharedPreferenceChangeListener listener in listeners)
					{
						if (UiThread.IsCurrent)
							listener.OnSharedPreferenceChanged(_store, key);
						else
							UiThread.Post(() => listener.OnSharedPreferenceChanged(_store, key));
					}
				}
				// Commit always returns true in this stub, unlike Android, whose Commit returns
				// false when writing the new values to storage fails.
				return true;
			}

			private ISharedPreferencesEditor Put(string key, object value)
			{
				_changes[key] = value;
				return this;
			}
		}

		public static readonly SharedPreferencesStore Default = new SharedPreferencesStore();

		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		/// <summary>
		/// This stub holds each registered listener by a strong reference, unlike Android, which
		/// keeps listeners only weakly, so there a listener that nothing else references can stop
		/// being called.
		/// </summary>
		private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

		public bool Contains(string key)
		{
			lock (_values)
				return _values.ContainsKey(key);
		}

		public string GetString(string key, string defValue) => Get(key, defValue);
		public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
		public ISharedPreferencesEditor Edit() => new Editor(this);

		public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			lock (_values)
			{
				if (!_listeners.Contains(listener))
					_listeners.Add(listener);
			}
		}

		public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			lock (_values)
				_listeners.Remove(listener);
		}

		private T Get<T>(string key, T defValue)
		{
			lock (_values)
			{
				object value;
				// A value stored under the key with a different type gives the default in this
				// stub, unlike Android, which throws ClassCastException.
				return _values.TryGetValue(key, out value) && value is T ? (T)value : defValue;
			}
		}
	}
}

namespace Android.Preferences
{
	public class Preference : Java.Lang.Object
	{
		/// <summary>
		/// This stub ignores the context, unlike Android, where the preference keeps it and returns
		/// it from its Context property.
		/// </summary>
		public Preference(Context context)
		{
		}

		public string Key { get; set; }
		public string Title { get; set; }
		public string Summary { get; set; }
		public bool Enabled { get; set; } = true;
		public ISharedPreferences SharedPreferences => SharedPreferencesStore.Default;

		/// <summary>
		/// The android:defaultValue of the preference file.
		/// </summary>
		internal string DefaultValue { get; set; }

		/// <summary>
		/// Takes the stored value, or stores the default when there is none.
		/// </summary>
		internal virtual void InitialiseValue()
		{
		}

		/// <summary>
		/// What the preference's dialog gives when the user enters the value.
		/// </summary>
		internal virtual void SetFromUser(string value)
		{
			throw new InvalidOperationException("A " + GetType().Name + " takes no value");
		}

		protected void PersistString(string value) => SharedPreferences.Edit().PutString(Key, value).Commit();
		protected void PersistBoolean(bool value) => SharedPreferences.Edit().PutBoolean(Key, value).Commit();
	}

	public class PreferenceGroup : Preference
	{
		private readonly List<Preference> _preferences = new List<Preference>();

		public PreferenceGroup(Context context) : base(context)
		{
		}

		public int PreferenceCount => _preferences.Count;

		public Preference GetPreference(int index) => _preferences[index];

		public bool AddPreference(Preference preference)
		{
			// This stub adds the same preference again and lists it twice, unlike Android, which
			// returns true without adding a preference the group already holds.
			_preferences.Add(preference);
			return true;
		}

		/// <summary>
		/// Removes one of this group's own preferences; false for any other.
		/// </summary>
		public bool RemovePreference(Preference preference) => _preferences.Remove(preference);

		/// <summary>
		/// The preference with the key in this group or in any group inside it.
		/// </summary>
		public Preference FindPreference(string key)
		{
			foreach (Preference preference in _preferences)
			{
				if (preference.Key == key)
					return preference;
				Preference inner = (preference as PreferenceGroup)?.FindPreference(key);
				if (inner != null)
					return inner;
			}
			return null;
		}
	}

	public sealed class PreferenceScreen : PreferenceGroup
	{
		internal PreferenceScreen(Context context) : base(context)
		{
		}
	}

	public class PreferenceCategory : PreferenceGroup
	{
		public PreferenceCategory(Context context) : base(context)
		{
		}
	}

	public class DialogPreference : Preference
	{
		public DialogPreference(Context context) : base(context)
		{
		}
	}

	public class EditTextPreference : DialogPreference
	{
		private string _text;

		public EditTextPreference(Context context) : base(context)
		{
		}

		/// <summary>
		/// Setting the text stores it.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				PersistString(value);
			}
		}

		internal override void InitialiseValue()
		{
			if (SharedPreferences.Contains(Key))
				_text = SharedPreferences.GetString(Key, null);
			else if (DefaultValue != null)
				Text = DefaultValue;
		}

		internal override void SetFromUser(string value) => Text = value;
	}

	public class ListPreference : DialogPreference
	{
		private string _value;

		public ListPreference(Context context) : base(context)
		{
		}

		/// <summary>
		/// What the list shows for each value.
		/// </summary>
		internal string[] Entries { get; set; } = new string[0];
		internal string[] EntryValues { get; set; } = new string[0];

		/// <summary>
		/// Setting the value stores it.
		/// </summary>
		public string Value
		{
			get { return _value; }
			set
			{
				_value = value;
				PersistString(value);
			}
		}

		public int FindIndexOfValue(string value) => Array.IndexOf(EntryValues, value);

		internal override void InitialiseValue()
		{
			if (SharedPreferences.Contains(Key))
				_value = SharedPreferences.GetString(Key, null);
			else if (DefaultValue != null)
				Value = DefaultValue;
		}

		/// <summary>
		/// The user picks an entry: by its value or by the text shown for it.
		/// </summary>
		internal override void SetFromUser(string value)
		{
			int index = FindIndexOfValue(value);
			if (index < 0)
				index = Array.IndexOf(Entries, value);
			if (index < 0)
				throw new InvalidOperationException("Preference " + Key + " offers no " + value);
			Value = EntryValues[index];
		}
	}

	public class TwoStatePreference : Preference
	{
		private bool _checked;

		public TwoStatePreference(Context context) : base(context)
		{
		}

		/// <summary>
		/// Setting the state stores it.
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				PersistBoolean(value);
			}
		}

		internal override void InitialiseValue()
		{
			if (SharedPreferences.Contains(Key))
				_checked = SharedPreferences.GetBoolean(Key, false);
			else if (DefaultValue != null)
				Checked = bool.Parse(DefaultValue);
		}

		internal override void SetFromUser(string value) => Checked = bool.Parse(value);
	}

	public class CheckBoxPreference : TwoStatePreference
	{
		public CheckBoxPreference(Context context) : base(context)
		{
		}
	}

	/// <summary>
	/// An activity that shows a preference screen.
	/// </summary>
	public class PreferenceActivity : Activity
	{
		public PreferenceScreen PreferenceScreen { get; set; }

		/// <summary>
		/// Adds the preferences of Resources/xml/&lt;name&gt;.xml to the screen: elements of
		/// Android.Preferences types (or full type names) with android:key, title, summary,
		/// enabled, defaultValue, entries and entryValues.
		/// </summary>
		public void AddPreferencesFromResource(int preferencesResId)
		{
			XElement root = AppPackage.LoadXml(preferencesResId, "xml");
			PreferenceScreen ??= new PreferenceScreen(this);
			foreach (XElement element in root.Elements())
				PreferenceScreen.AddPreference(Create(element));
		}

		private Preference Create(XElement element)
		{
			string tag = element.Name.LocalName;
			Type type = tag.Contains('.') ? AppPackage.FindType(tag) : typeof(Preference).Assembly.GetType("Android.Preferences." + tag);
			if (type == null || !typeof(Preference).IsAssignableFrom(type))
				throw new Android.Views.InflateException("Error inflating class " + tag);

			Preference preference = (Preference)Activator.CreateInstance(type, this);
			Android.Content.Res.Resources resources = Resources;
			string Attribute(string name) => (string)element.Attribute(AppPackage.AndroidNs + name);
			preference.Key = resources.Text(Attribute("key"));
			preference.Title = resources.Text(Attribute("title"));
			preference.Summary = resources.Text(Attribute("summary"));
			preference.Enabled = Attribute("enabled") == null || bool.Parse(Attribute("enabled"));
			preference.DefaultValue = resources.Text(Attribute("defaultValue"));
			if (preference is ListPreference list)
			{
				list.Entries = resources.TextArray(Attribute("entries")) ?? list.Entries;
				list.EntryValues = resources.TextArray(Attribute("entryValues")) ?? list.EntryValues;
			}
			if (preference.Key != null)
				preference.InitialiseValue();

			if (preference is PreferenceGroup group)
			{
				foreach (XElement child in element.Elements())
					group.AddPreference(Create(child));
			}
			return preference;
		}
	}
}
