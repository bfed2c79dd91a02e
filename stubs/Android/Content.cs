// Stand-in for Android: Android.Content, Android.Content.Res, Android.Content.PM, Android.OS and
// Android.Preferences as the app uses them; resources, assets and the manifest are read from the
// app's Resources/, Assets/ and Properties/AndroidManifest.xml, preferences persist on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Android.Host;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method";

		Res.Resources _resources;

		public virtual Res.Resources Resources
		{
			get { return _resources ?? (_resources = new Res.Resources()); }
		}

		public Res.AssetManager Assets
		{
			get { return new Res.AssetManager(); }
		}

		public PM.PackageManager PackageManager
		{
			get { return new PM.PackageManager(); }
		}

		public string PackageName
		{
			get { return PM.PackageManager.Manifest.Root.Attribute("package")?.Value; }
		}

		public Java.IO.File FilesDir
		{
			// This only names the folder, which may not exist yet; Android's FilesDir and CacheDir
			// create it when missing.
			get { return new Java.IO.File(Path.Combine(Phone.DataDir, "files")); }
		}

		public Java.IO.File CacheDir
		{
			get { return new Java.IO.File(Path.Combine(Phone.DataDir, "cache")); }
		}

		public string GetString(int resId)
		{
			return Resources.GetString(resId);
		}

		public Java.Lang.Object GetSystemService(string name)
		{
			// Any name but input_method gives null here, unlike Android, which returns a service
			// for each name it defines.
			return name == InputMethodService ? new Views.InputMethods.InputMethodManager() : null;
		}

		public virtual void StartActivity(Intent intent)
		{
			Phone.StartActivity(intent);
		}
	}

	public class ContextWrapper : Context
	{
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ExtraText = "android.intent.extra.TEXT";

		internal readonly Dictionary<string, string> Extras = new Dictionary<string, string>();

		public Intent(Context context, Type type)
		{
			Component = type;
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Type Component { get; private set; }
		public string Action { get; private set; }
		public string Type { get; private set; }

		public Intent PutExtra(string name, string value)
		{
			Extras[name] = value;
			return this;
		}

		public string GetStringExtra(string name)
		{
			Extras.TryGetValue(name, out var value);
			return value;
		}

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}
	}

	public interface ISharedPreferences
	{
		bool Contains(string key);
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		float GetFloat(string key, float defValue);
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
	}

	/// <summary>
	/// Preferences kept as JSON in the phone's data folder; an editor's changes reach the file on
	/// Commit.
	/// </summary>
	class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		readonly string _file;
		Dictionary<string, JsonElement> _values;

		internal SharedPreferences(string file)
		{
			_file = file;
			_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
		}

		public bool Contains(string key) { return _values.ContainsKey(key); }
		public bool GetBoolean(string key, bool defValue) { return _values.TryGetValue(key, out var v) ? v.GetBoolean() : defValue; }
		public int GetInt(string key, int defValue) { return _values.TryGetValue(key, out var v) ? v.GetInt32() : defValue; }
		public float GetFloat(string key, float defValue) { return _values.TryGetValue(key, out var v) ? v.GetSingle() : defValue; }
		public string GetString(string key, string defValue) { return _values.TryGetValue(key, out var v) ? v.GetString() : defValue; }

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences _preferences;
			readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

			public Editor(SharedPreferences preferences)
			{
				_preferences = preferences;
			}

			public ISharedPreferencesEditor PutBoolean(string key, bool value) { _changes[key] = value; return this; }
			public ISharedPreferencesEditor PutInt(string key, int value) { _changes[key] = value; return this; }
			public ISharedPreferencesEditor PutFloat(string key, float value) { _changes[key] = value; return this; }
			public ISharedPreferencesEditor PutString(string key, string value) { _changes[key] = value; return this; }
			public ISharedPreferencesEditor Remove(string key) { _changes[key] = null; return this; }

			public bool Commit()
			{
				foreach (var change in _changes)
				{
					if (change.Value == null)
						_preferences._values.Remove(change.Key);
					else
						_preferences._values[change.Key] = JsonSerializer.SerializeToElement(change.Value);
				}
				_changes.Clear();
				Directory.CreateDirectory(Path.GetDirectoryName(_preferences._file));
				File.WriteAllText(_preferences._file, JsonSerializer.Serialize(_preferences._values));
				return true;
			}
		}
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static Content.ISharedPreferences GetDefaultSharedPreferences(Content.Context context)
		{
			// Each call reads the file into a new object, so one obtained earlier misses commits
			// made through another; Android gives back one shared instance per file, and keeps it
			// as XML, not JSON.
			return new Content.SharedPreferences(Path.Combine(Phone.DataDir, "shared_prefs", context.PackageName + "_preferences.json"));
		}
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		/// <summary>
		/// The locale is fixed to Portuguese here; on Android it follows the device's language
		/// setting.
		/// </summary>
		public Java.Util.Locale Locale { get; } = new Java.Util.Locale("pt");
	}

	public class Resources : Java.Lang.Object
	{
		public Configuration Configuration
		{
			get { return new Configuration(); }
		}

		public string GetString(int id)
		{
			return ResourceTable.Value("string", id);
		}

		public Graphics.Color GetColor(int id)
		{
			return Graphics.Color.Parse(ResourceTable.Value("color", id));
		}

		public bool GetBoolean(int id)
		{
			return bool.Parse(ResourceTable.Value("bool", id));
		}

		public Graphics.Drawables.Drawable GetDrawable(int id)
		{
			// An unknown id gives a drawable with a null name, rather than the NotFoundException
			// Android throws.
			return new Graphics.Drawables.Drawable(ResourceTable.Name(id));
		}

		/// <summary>
		/// Reads "package:type/name"; the framework's ids are those of the stand-in's own views.
		/// </summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			if (Widget.SearchView.FrameworkIds.TryGetValue(name, out int id))
				return id;
			// defType and defPackage are ignored, so the name must hold "type/name"; Android fills
			// a missing type or package from them.
			var parts = name.Substring(name.IndexOf(':') + 1).Split('/');
			return ResourceTable.Id(parts[0], parts[1]);
		}
	}

	public class AssetManager : Java.Lang.Object
	{
		public Stream Open(string fileName)
		{
			return File.OpenRead(Path.Combine(Phone.AppDir, "Assets", fileName));
		}
	}

	/// <summary>
	/// The app's resources: ids come from the Resource classes the build made, values and files
	/// from Resources/ (values-sw600dp over values on a tablet).
	/// </summary>
	static class ResourceTable
	{
		static readonly Dictionary<string, string> kinds = new Dictionary<string, string>
		{
			["Layout"] = "layout", ["Drawable"] = "drawable", ["Animation"] = "anim", ["Menu"] = "menu",
			["String"] = "string", ["Color"] = "color", ["Boolean"] = "bool", ["Id"] = "id"
		};
		static Dictionary<int, string> names;
		static Dictionary<string, int> ids;
		static Dictionary<string, string> values;

		internal static void Load()
		{
			names = new Dictionary<int, string>();
			ids = new Dictionary<string, int>();
			var self = typeof(ResourceTable).Assembly.GetName().Name;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == self)))
			{
				foreach (var resource in assembly.GetTypes().Where(t => t.Name == "Resource" && !t.IsNested))
				{
					foreach (var nested in resource.GetNestedTypes().Where(n => kinds.ContainsKey(n.Name)))
					{
						foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						{
							int id = (int)field.GetValue(null);
							names[id] = kinds[nested.Name] + "/" + field.Name;
							ids[kinds[nested.Name] + "/" + field.Name] = id;
						}
					}
				}
			}
			values = new Dictionary<string, string>();
			foreach (var folder in Phone.IsTablet ? new[] { "values", "values-sw600dp" } : new[] { "values" })
			{
				var dir = Path.Combine(Phone.AppDir ?? AppContext.BaseDirectory, "Resources", folder);
				if (!Directory.Exists(dir))
					continue;
				foreach (var file in Directory.GetFiles(dir, "*.xml"))
				{
					foreach (var element in XDocument.Load(file).Root.Elements())
						values[element.Name.LocalName + "/" + element.Attribute("name").Value] = element.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
				}
			}
		}

		static void Ensure()
		{
			if (names == null)
				Load();
		}

		/// <summary>
		/// "kind/name" of an id, or null for an id no resource has.
		/// </summary>
		internal static string KindAndName(int id)
		{
			Ensure();
			names.TryGetValue(id, out var name);
			return name;
		}

		internal static string Name(int id)
		{
			var name = KindAndName(id);
			return name?.Substring(name.IndexOf('/') + 1);
		}

		internal static int Id(string kind, string name)
		{
			Ensure();
			ids.TryGetValue(kind + "/" + name, out int id);
			return id;
		}

		internal static string Value(string kind, int id)
		{
			var name = KindAndName(id);
			if (name == null || !name.StartsWith(kind + "/") || !values.TryGetValue(name, out var value))
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return value;
		}

		internal static string Value(string kind, string name)
		{
			Ensure();
			values.TryGetValue(kind + "/" + name, out var value);
			return value;
		}

		/// <summary>
		/// A text attribute: "@string/x" gives that string, any other text stays as it is.
		/// </summary>
		internal static string Text(string text)
		{
			return text != null && text.StartsWith("@string/") ? Value("string", text.Substring(8)) : text;
		}

		internal static string File(string kind, int id, string extension)
		{
			return Path.Combine(Phone.AppDir ?? AppContext.BaseDirectory, "Resources", kind, Name(id) + extension);
		}
	}

	public class NotFoundException : Exception
	{
		public NotFoundException(string message) : base(message)
		{
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1
	}

	public enum PackageInfoFlags
	{
		MetaData = 0x80
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public OS.Bundle MetaData { get; internal set; }
	}

	/// <summary>
	/// Reads the app's manifest, Properties/AndroidManifest.xml.
	/// </summary>
	public class PackageManager : Java.Lang.Object
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

		internal static XDocument Manifest
		{
			get { return XDocument.Load(Path.Combine(Phone.AppDir ?? AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")); }
		}

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			// The package name and flags are ignored: meta-data is filled in even without the
			// MetaData flag, which Android needs before it sets it.
			var data = Manifest.Root.Element("application")?.Elements("meta-data").ToDictionary(e => e.Attribute(android + "name").Value, e => e.Attribute(android + "value")?.Value);
			return new ApplicationInfo { MetaData = data == null || data.Count == 0 ? null : new OS.Bundle(data) };
		}
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, string> _values;

		internal Bundle(Dictionary<string, string> values)
		{
			_values = values;
		}

		public string GetString(string key)
		{
			_values.TryGetValue(key, out var value);
			return value;
		}
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21
	}

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt
			{
				// Always Lollipop here, whatever the host; on Android this is the device's API
				// level.
				get { return BuildVersionCodes.Lollipop; }
			}
		}
	}

	public interface IBinder
	{
	}
}
