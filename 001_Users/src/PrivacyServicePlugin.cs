/*
 * Declares the native privacy requests: the mute list, the avoid list, one permission against one
 * target, and many permissions against many targets. Each request takes the caller's user id, an
 * ObjectResultCallback, and userData that is handed back to that callback.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// Each entry returns whether the native request started. Id arrays go in as wide-character
	/// strings, with their counts.
	/// </summary>
	public class PrivacyServicePlugin 
	{
		/// <summary>
		/// Each array goes in as a bare pointer with no length, so each count must equal its
		/// array's Length. For example, two permission ids and three targets go in as 2 and 3.
		/// </summary>
		[DllImport("Users")]
		public static extern bool PrivacyService_CheckMultiplePermissionsWithMultipleTargetUsersAsync(Int32 userId, [In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]string[] permissionIds, UInt32 numPermissionIds, [In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]string[] targetXboxUserIds, UInt32 numTargetXboxUserIds, ObjectResultCallback callback, System.IntPtr userData);
		[DllImport("Users")]
		public static extern bool PrivacyService_CheckPermissionWithTargetUserAsync(Int32 userId, [MarshalAs(UnmanagedType.LPWStr)] string permissionId, [MarshalAs(UnmanagedType.LPWStr)] string targetXboxUserId, ObjectResultCallback callback, System.IntPtr userData);
		[DllImport("Users")]
		public static extern bool PrivacyService_GetAvoidListAsync(Int32 userId, ObjectResultCallback callback, System.IntPtr userData);
		[DllImport("Users")]
		public static extern bool PrivacyService_GetMuteListAsync(Int32 userId, ObjectResultCallback callback, System.IntPtr userData);
	}
}
