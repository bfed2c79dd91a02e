/*
 * Carries either a loaded result or the exception that stopped the load, for completion callbacks.
 */
using System;

namespace TalmeTor.NorviLia
{
	public class LoadInfo<T>
	{
		public T Data{ get;  set; }
		public Exception Error{ get;  set; }

		public LoadInfo (Exception error)
		{
			Error = error;
		}

		public LoadInfo(T data)
		{
			Data = data;
		}
	}
}
