using System;
using System.Collections.Generic;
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

	/// <summary>
	/// Filled by the plug-in through out; the strings are fixed UTF-16 buffers inside the struct,
	/// so the marshaller frees nothing native.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct CommonProfile
	{
		public int Id;
		public ProfileFlags Flags;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string XboxUserId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string Gamertag;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PlatformProfile
	{
		public XboxOneAgeGroup AgeGroup;
	}

	/// <summary>
	/// A signed-in user, read from the plug-in at its index. UsersManager keeps Index current and
	/// tells the User of its own display info change and removal.
	/// </summary>
	public class User
	{
		public int Id { get; private set; }
		public int Index { get; set; }
		/// <summary>
		/// The Xbox user id.
		/// </summary>
		public string UID { get; private set; }
		public string Gamertag { get; private set; }
		public bool IsSignedIn { get; private set; }
		public bool IsGuest { get; private set; }
		public List<UInt64> pairedControllerIds;

		public event OnUserObjectHasChangedDelegate OnDisplayInfoChanged;
		public event OnUserObjectHasChangedDelegate OnUserRemoved;

		public User(int index)
		{
			Index = index;
			Refresh();
		}

		/// <summary>
		/// Reads the profile and the paired controllers at Index again.
		/// </summary>
		public void Refresh()
		{
			CommonProfile profile;
			if (UsersManager.GetCommonProfile(Index, out profile))
			{
				Id = profile.Id;
				UID = profile.XboxUserId;
				Gamertag = profile.Gamertag;
				IsSignedIn = (profile.Flags & ProfileFlags.kIsSignedIn) != 0;
				IsGuest = (profile.Flags & ProfileFlags.kIsGuest) != 0;
			}
			pairedControllerIds = UsersManager.GetPairedControllerIds(Index);
		}

		public void NotifyOfDisplayInfoChange()
		{
			if (OnDisplayInfoChanged != null)
			{
				OnDisplayInfoChanged(Id);
			}
		}

		public void NotifyOfUserRemoval()
		{
			if (OnUserRemoved != null)
			{
				OnUserRemoved(Id);
			}
		}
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
