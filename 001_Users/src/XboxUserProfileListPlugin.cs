/*
 * Native imports over a profile-list handle: count, element pointer at an index, and release, used
 * by XboxUserProfileList's overrides.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class XboxUserProfileListPlugin 
	{
		[DllImport("Users")]
		public static extern UInt32 XboxUserProfileList_Length(System.IntPtr self);
		[DllImport("Users")]
		public static extern System.IntPtr XboxUserProfileList_GetAt(System.IntPtr self, UInt32 idx);
		[DllImport("Users")]
		public static extern void XboxUserProfileList_Dispose(System.IntPtr self);
	}
}
