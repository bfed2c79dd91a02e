/*
 * Static lookup of configuration entries that forwards GetEntry to the last subclass to call
 * RegisterInstance.
 */
namespace Ralnevex.Settings
{
	public abstract class Configuration
	{
		protected void RegisterInstance()
		{
			_instance = this;
		}

		static Configuration _instance;

		protected abstract string GetConfiguration(string key);

		public static string GetEntry(string key)
		{
			return _instance.GetConfiguration(key);
		}
	}
}
