using System;
using System.Runtime.InteropServices;
using UnityAOT;

namespace Users
{
	/// <summary>
	/// Entries of the native "Users" plug-in that UsersManager, User, SignOutDeferral and the audio
	/// event args call. A user id is stable for the app's lifetime; an index is a position among the
	/// signed-in users and moves when one signs out.
	/// </summary>
	public class UsersPlugin
	{
		[DllImport("Users")]
		public static extern void InitializePlugin(int creationFlags);

		[DllImport("Users")]
		public static extern void RegisterUsersChangedCallback(OnUserChangeDelegate callback);
		[DllImport("Users")]
		public static extern void RemoveUsersChangedCallback(OnUserChangeDelegate callback);
		[DllImport("Users")]
		public static extern void RegisterUserSignedInCallback(OnUserObjectHasChangedDelegate callback);
		[DllImport("Users")]
		public static extern void RemoveUserSignedInCallback(OnUserObjectHasChangedDelegate callback);
		[DllImport("Users")]
		public static extern void RegisterUserSignedOutCallback(OnUserObjectHasChangedDelegate callback);
		[DllImport("Users")]
		public static extern void RemoveUserSignedOutCallback(OnUserObjectHasChangedDelegate callback);
		[DllImport("Users")]
		public static extern void RegisterUserDisplayInfoChangedCallback(OnUserObjectHasChangedDelegate callback);
		[DllImport("Users")]
		public static extern void RemoveUserDisplayInfoChangedCallback(OnUserObjectHasChangedDelegate callback);
		[DllImport("Users")]
		public static extern void RegisterUserSignOutStartedCallback(OnUserSignOutStartedDelegate callback);
		[DllImport("Users")]
		public static extern void RemoveUserSignOutStartedCallback(OnUserSignOutStartedDelegate callback);
		[DllImport("Users")]
		public static extern void RegisterAudioDeviceAddedCallback(ObjectResultCallback callback);
		[DllImport("Users")]
		public static extern void RemoveAudioDeviceAddedCallback(ObjectResultCallback callback);
		[DllImport("Users")]
		public static extern void RegisterAudioDeviceChangedCallback(ObjectResultCallback callback);
		[DllImport("Users")]
		public static extern void RemoveAudioDeviceChangedCallback(ObjectResultCallback callback);
		[DllImport("Users")]
		public static extern void RegisterAudioDeviceRemovedCallback(ObjectResultCallback callback);
		[DllImport("Users")]
		public static extern void RemoveAudioDeviceRemovedCallback(ObjectResultCallback callback);
		[DllImport("Users")]
		public static extern void RegisterControllerPairingChangedNativeCallback(OnControllerPairingChangedNativeCallback callback);
		[DllImport("Users")]
		public static extern void RemoveControllerPairingChangedNativeCallback(OnControllerPairingChangedNativeCallback callback);
		[DllImport("Users")]
		public static extern void RegisterAppCurrentUserChangedCallback(AppCurrentUserChangedCallback callback);
		[DllImport("Users")]
		public static extern void RemoveAppCurrentUserChangedCallback(AppCurrentUserChangedCallback callback);

		[DllImport("Users")]
		public static extern int GetNumUsers();

		/// <summary>
		/// Returns false when the request is refused; otherwise the callback tells how it ended.
		/// </summary>
		[DllImport("Users")]
		public static extern bool RequestSignIn(AccountPickerOptions options, UInt64 controllerId, OnSignInCompleteDelegate callback);

		[DllImport("Users")]
		public static extern bool IsSignedIn();

		/// <summary>
		/// Both look-ups return -1 when no signed-in user matches.
		/// </summary>
		[DllImport("Users")]
		public static extern int FindUserIndexById(int id);
		[DllImport("Users")]
		public static extern int FindUserIndexByTrackingId(UInt64 trackingId);

		[DllImport("Users")]
		public static extern bool GetCommonProfile(int idx, out CommonProfile profile);
		[DllImport("Users")]
		public static extern bool GetPlatformProfile(int idx, out PlatformProfile profile);

		/// <summary>
		/// Fills at most maxControllers ids and sets count to the number filled.
		/// </summary>
		[DllImport("Users")]
		public static extern bool GetPairedControllerIds(int idx, [Out] UInt64[] controllerIds, int maxControllers, out int count);

		[DllImport("Users")]
		public static extern bool GetGamerPictureAsync(int idx, int userPictureSize, IntPtr texture, OnAsyncImageLoadedDelegate callback);
		[DllImport("Users")]
		public static extern bool GetApplicationPictureAsync(int idx, int userPictureSize, IntPtr texture, OnAsyncImageLoadedDelegate callback);

		[DllImport("Users")]
		public static extern void SetTraceLevelForUsersLiveContext(int id, XboxServicesDiagnosticsTraceLevel traceLevel);

		/// <summary>
		/// Returns a user id, or -1 when the app has no current user.
		/// </summary>
		[DllImport("Users")]
		public static extern int GetAppCurrentUserId();

		[DllImport("Users")]
		public static extern void SignOutDeferral_OwnDeferral(IntPtr self);
		[DllImport("Users")]
		public static extern void SignOutDeferral_CompleteDeferral(IntPtr self);

		/// <summary>
		/// Readers of the native audio device event, which lives only while its callback runs.
		/// DeviceId returns a native UTF-16 string.
		/// </summary>
		[DllImport("Users")]
		public static extern int AudioDeviceEvent_UserId(IntPtr self);
		[DllImport("Users")]
		public static extern IntPtr AudioDeviceEvent_DeviceId(IntPtr self);
		[DllImport("Users")]
		public static extern AudioDeviceType AudioDeviceEvent_DeviceType(IntPtr self);
		[DllImport("Users")]
		public static extern AudioDeviceCategory AudioDeviceEvent_DeviceCategory(IntPtr self);
		[DllImport("Users")]
		public static extern AudioDeviceSharing AudioDeviceEvent_DeviceSharing(IntPtr self);
	}
}
