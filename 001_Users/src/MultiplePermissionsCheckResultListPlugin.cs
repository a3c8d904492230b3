/*
 * Declares the native entries that the results list uses: its length, the element at an index, and
 * the call that frees the list.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class MultiplePermissionsCheckResultListPlugin 
	{
		[DllImport("Users")]
		public static extern UInt32 MultiplePermissionsCheckResultList_Length(System.IntPtr self);
		[DllImport("Users")]
		public static extern System.IntPtr MultiplePermissionsCheckResultList_GetAt(System.IntPtr self, UInt32 idx);
		[DllImport("Users")]
		public static extern void MultiplePermissionsCheckResultList_Dispose(System.IntPtr self);
	}
}
