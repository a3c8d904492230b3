/*
 * Native entry points over a deny-reason handle: two return pointers for its reason and restricted
 * setting, and one releases the handle.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class PermissionDenyReasonPlugin 
	{
		[DllImport("Users")]
		public static extern System.IntPtr PermissionDenyReason_Reason(System.IntPtr self);
		[DllImport("Users")]
		public static extern System.IntPtr PermissionDenyReason_RestrictedSetting(System.IntPtr self);
		[DllImport("Users")]
		public static extern void PermissionDenyReason_Dispose(System.IntPtr self);
	}
}
