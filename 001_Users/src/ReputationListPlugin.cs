/*
 * Declares native calls on a reputation list handle: its element count, the element at an index as
 * a handle, and releasing the list.
 */
using System;
using System.Runtime.InteropServices;

namespace Users
{
	public class ReputationListPlugin
	{
		[DllImport("Users")]
		public static extern uint ReputationList_Length(IntPtr self);

		[DllImport("Users")]
		public static extern IntPtr ReputationList_GetAt(IntPtr self, uint idx);

		[DllImport("Users")]
		public static extern void ReputationList_Dispose(IntPtr self);
	}
}
