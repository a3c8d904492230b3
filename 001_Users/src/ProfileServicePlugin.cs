/*
 * Native imports that start profile requests. Each returns a bool and later reports back through
 * the given callback with userData.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class ProfileServicePlugin 
	{
		[DllImport("Users")]
		public static extern bool ProfileService_GetUserProfileAsync(Int32 requestingUserId, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, ObjectResultCallback callback, System.IntPtr userData);

		/// <summary>
		/// The array is marshalled toward native code only, as pointers to wide strings, and its
		/// count is passed separately.
		/// </summary>
		[DllImport("Users")]
		public static extern bool ProfileService_GetUserProfilesAsync(Int32 requestingUserId, [In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]string[] xboxUserIds, UInt32 numXboxUserIds, ObjectResultCallback callback, System.IntPtr userData);
	}
}
