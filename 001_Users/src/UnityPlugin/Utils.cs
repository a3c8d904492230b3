using System;
using System.Runtime.InteropServices;

namespace UnityPlugin
{
	/// <summary>
	/// Helpers shared by the wrappers of native objects.
	/// </summary>
	public static class Utils
	{
		public static string FormatException(Exception e)
		{
			return e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace;
		}

		/// <summary>
		/// Reads a native UTF-16 string the first time and keeps it in cache.
		/// </summary>
		public static string MarshalCachedString(ref string cache, Func<IntPtr> getter)
		{
			if (cache == null)
			{
				cache = Marshal.PtrToStringUni(getter());
			}
			return cache;
		}

		/// <summary>
		/// Converts a native FILETIME (100 ns since 1601, UTC) the first time and keeps it in cache.
		/// </summary>
		public static DateTime MarshalCachedDateTime(ref DateTime cache, Func<UInt64> getter)
		{
			if (cache == default(DateTime))
			{
				cache = DateTime.FromFileTimeUtc((long)getter());
			}
			return cache;
		}
	}
}
