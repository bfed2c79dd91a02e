/*
 * Static settings facade that forwards every call to one registered subclass instance, which
 * supplies the typed storage, language handling and Persist. A subclass must call RegisterInstance
 * before any static member is used; until then each call throws NullReferenceException on
 * _instance. A later registration replaces the earlier one, since the field holds a single
 * instance.
 */
using System;

namespace Ralnevex.Settings
{
	public abstract class AppSettings
	{
		protected void RegisterInstance()
		{
			_instance = this;
		}

		/// <summary>
		/// Shared by all AppSettings subclasses: one slot, not one per subclass.
		/// </summary>
		static AppSettings _instance;

		protected abstract string AppLanguage { get; }

		protected abstract void SetAppLanguage(string language);
		protected abstract bool Bool(string key);
		protected abstract int Int32(string key);
		protected abstract float Float(string key);
		protected abstract double Double(string key);
		protected abstract string String(string key);
		protected abstract bool ContainsKey(string key);

		protected abstract void PutBool(string key, bool value);
		protected abstract void PutInt32(string key, int value);
		protected abstract void PutFloat(string key, float value);
		protected abstract void PutDouble(string key, double value);
		protected abstract void PutString(string key, string value);
		protected abstract void DeleteKey(string key);

		protected abstract void Persist();

		public static void Save()
		{
			_instance.Persist();
		}

		/// <summary>
		/// Goes through SetAppLanguage; Language then reads back whatever AppLanguage the subclass
		/// returns.
		/// </summary>
		public static void ForceLanguage(string language)
		{
			_instance.SetAppLanguage(language);
		}

		public static string Language
		{
			get { return _instance.AppLanguage; }
		}

		public static void Remove(string key)
		{
			_instance.DeleteKey(key);
		}

		public static bool Contains(string key)
		{
			return _instance.ContainsKey(key);
		}

		public static bool GetBool(string key)
		{
			return _instance.Bool(key);
		}

		public static Int32 GetInt32(string key)
		{
			return _instance.Int32(key);
		}

		public static float GetFloat(string key)
		{
			return _instance.Float(key);
		}

		/// <summary>
		/// Returns whatever the subclass's String gives for a missing key; nothing here checks
		/// Contains first.
		/// </summary>
		public static string GetString(string key)
		{
			return _instance.String(key);
		}

		public static double GetDouble(string key)
		{
			return _instance.Double(key);
		}

		public static void SetBool(string key, bool value)
		{
			_instance.PutBool(key, value);
		}

		public static void SetInt32(string key, int value)
		{
			_instance.PutInt32(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			_instance.PutFloat(key, value);
		}

		public static void SetDouble(string key, double value)
		{
			_instance.PutDouble(key, value);
		}

		public static void SetString(string key, string value)
		{
			_instance.PutString(key, value);
		}
	}
}
