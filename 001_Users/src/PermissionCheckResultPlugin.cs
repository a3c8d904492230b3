using System;
using System.Runtime.InteropServices;

namespace Users
{
	/// <summary>
	/// Also holds the length and item entries of the result's DenyReasons list, which reads them
	/// through this result's pointer.
	/// </summary>
	public class PermissionCheckResultPlugin
	{
		[DllImport("Users")]
		public static extern IntPtr PermissionCheckResult_PermissionRequested(IntPtr self);

		[DllImport("Users")]
		public static extern bool PermissionCheckResult_IsAllowed(IntPtr self);

		[DllImport("Users")]
		public static extern UInt32 PermissionCheckResult_DenyReasons_Length(IntPtr self);

		[DllImport("Users")]
		public static extern IntPtr PermissionCheckResult_DenyReasons_GetAt(IntPtr self, UInt32 idx);

		[DllImport("Users")]
		public static extern void PermissionCheckResult_Dispose(IntPtr self);
	}
}
