/*
 * Native entry points over an avoid-list handle: fetch the element pointer at an index, read its
 * count, and release the handle.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class AvoidListPlugin 
	{
		[DllImport("Users")]
		public static extern System.IntPtr AvoidList_GetAt(System.IntPtr self, uint idx);
		[DllImport("Users")]
		public static extern uint AvoidList_Length(System.IntPtr self);
		[DllImport("Users")]
		public static extern void AvoidList_Dispose(System.IntPtr self);
	}
}
