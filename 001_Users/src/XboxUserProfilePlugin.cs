using System;
using System.Runtime.InteropServices;

namespace Users
{
	/// <summary>
	/// The string accessors return native UTF-16 pointers that live as long as the profile.
	/// </summary>
	public class XboxUserProfilePlugin
	{
		[DllImport("Users")]
		public static extern IntPtr XboxUserProfile_XboxUserId(IntPtr self);

		[DllImport("Users")]
		public static extern IntPtr XboxUserProfile_Gamertag(IntPtr self);

		[DllImport("Users")]
		public static extern void XboxUserProfile_Dispose(IntPtr self);
	}
}
