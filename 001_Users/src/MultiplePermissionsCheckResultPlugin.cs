using System;
using System.Runtime.InteropServices;

namespace Users
{
	/// <summary>
	/// Also holds the length and item entries of the result's Items list, which reads them through
	/// this result's pointer.
	/// </summary>
	public class MultiplePermissionsCheckResultPlugin
	{
		[DllImport("Users")]
		public static extern IntPtr MultiplePermissionsCheckResult_XboxUserId(IntPtr self);

		[DllImport("Users")]
		public static extern UInt32 MultiplePermissionsCheckResult_Items_Length(IntPtr self);

		[DllImport("Users")]
		public static extern IntPtr MultiplePermissionsCheckResult_Items_GetAt(IntPtr self, UInt32 idx);

		[DllImport("Users")]
		public static extern void MultiplePermissionsCheckResult_Dispose(IntPtr self);
	}
}
