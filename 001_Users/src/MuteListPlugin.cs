/*
 * Native entry points over a mute-list handle: fetch the element pointer at an index, read its
 * count, and release the handle.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class MuteListPlugin 
	{
		[DllImport("Users")]
		public static extern System.IntPtr MuteList_GetAt(System.IntPtr self, uint idx);
		[DllImport("Users")]
		public static extern uint MuteList_Length(System.IntPtr self);
		[DllImport("Users")]
		public static extern void MuteList_Dispose(System.IntPtr self);
	}
}
