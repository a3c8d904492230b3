using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public enum XboxOnePrivileges : int
	{
		XPRIVILEGE_ADD_FRIEND = 255,
		XPRIVILEGE_CLOUD_GAMING_JOIN_SESSION = 208,
		XPRIVILEGE_CLOUD_GAMING_MANAGE_SESSION = 207,
		XPRIVILEGE_CLOUD_SAVED_GAMES = 209,
		XPRIVILEGE_COMMUNICATIONS = 252,
		XPRIVILEGE_COMMUNICATION_VOICE_INGAME = 205,
		XPRIVILEGE_COMMUNICATION_VOICE_SKYPE = 206,
		XPRIVILEGE_GAME_DVR = 198,
		XPRIVILEGE_MULTIPLAYER_PARTIES = 203,
		XPRIVILEGE_MULTIPLAYER_SESSIONS = 254,
		XPRIVILEGE_PREMIUM_CONTENT = 214,
		XPRIVILEGE_PREMIUM_VIDEO = 224,
		XPRIVILEGE_PROFILE_VIEWING = 249,
		XPRIVILEGE_PURCHASE_CONTENT = 245,
		XPRIVILEGE_SHARE_KINECT_CONTENT = 199,
		XPRIVILEGE_SOCIAL_NETWORK_SHARING = 220,
		XPRIVILEGE_SUBSCRIPTION_CONTENT = 219,
		XPRIVILEGE_USER_CREATED_CONTENT = 247,
		XPRIVILEGE_VIDEO_COMMUNICATIONS = 235,
		XPRIVILEGE_VIEW_FRIENDS_LIST = 197
	}

	public enum XboxServicesDiagnosticsTraceLevel : int
	{
		Off = 0,
		Error = 1,
		Warning = 2,
		Info = 3,
		Verbose = 4
	}

	public delegate void AppCurrentUserChangedCallback();
	public delegate void OnAsyncImageLoadedDelegate(uint hresult, IntPtr texture, int userId);
	public delegate void OnControllerPairingChangedNativeCallback([MarshalAs(UnmanagedType.LPWStr)] string controllerType, UInt64 controllerId, int previousUserId, int userId);
	public delegate void OnSignInCompleteDelegate(int resultType, int userId);
	public delegate void OnUserChangeDelegate(int id, bool wasAdded);
	public delegate void OnUserObjectHasChangedDelegate(int id);
	public delegate void OnUserSignOutStartedDelegate(int id, IntPtr deferral);

	/// <summary>
	/// Profile flags, combined via bitwise OR.
	/// </summary>
	[FlagsAttribute]
	public enum ProfileFlags
	{
		kIsSignedIn = 1,
		kIsGuest = 2
	}

	/// <summary>
	/// ResultType to choose from in signin event handling
	/// </summary>
	public enum ResultType
	{
		Started,
		Completed,	// Successfully signed in, new user
		Canceled,
		Error
	}

	public enum XboxOneAgeGroup
	{
		Unknown = 0,
		Child = 1,
		Teen = 2,
		Adult = 3
	}

	/// <summary>
	/// Options combine bitwise, so 3 allows guests and requires distinct controller types.
	/// </summary>
	[FlagsAttribute]
	public enum AccountPickerOptions
	{
		None						= 0x00000000,
		AllowGuests					= 0x00000001,
		AllowOnlyDistinctControllerTypes = 0x00000002
	}

	public enum AudioDeviceType
	{
		Capture,
		Render
	}

	public enum AudioDeviceCategory
	{
		Communications,
		Voice,
		Multimedia
	}

	public enum AudioDeviceSharing
	{
		Exclusive,
		Private,
		Shared
	}

	public class Picture
	{
		public enum Size
		{
			Small = 1,
			Medium,
			Large,
			ExtraLarge
		}

		/// <summary>
		/// Indexed directly by Size, whose values start at 1, so slot 0 is unused by Size; Large
		/// maps to 424.
		/// </summary>
		public static int[] Dimension = { 64, 64, 208, 424, 1080 };

		/// <summary>
		/// Sizes outside 1 to 4 still index the array; anything beyond 0 to 4 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static int GetDimension(Size size)
		{
			return Dimension[(int)size];
		}
	}
}
