// Bindings of the stand-in's own exports (Users.c), which play the person at the console for the
// example and the tests. Not part of the Users library.
using System;
using System.Runtime.InteropServices;

namespace Stubs
{
	public static class UsersStub
	{
		/// <summary>
		/// Returns the new account's id, stable and never reused.
		/// </summary>
		[DllImport("Users", CharSet = CharSet.Unicode)]
		public static extern int UsersStub_AddAccount(string xuid, string gamertag, int ageGroup, UInt64 trackingId, bool guest);
		/// <summary>
		/// The account the next RequestSignIn's picker chooses; -1 makes it cancel.
		/// </summary>
		[DllImport("Users")]
		public static extern void UsersStub_SetPickerAccount(int id);
		[DllImport("Users")]
		public static extern bool UsersStub_SignIn(int id);
		[DllImport("Users")]
		public static extern bool UsersStub_SignOut(int id);
		[DllImport("Users", CharSet = CharSet.Unicode)]
		public static extern void UsersStub_SetGamertag(int id, string gamertag);
		/// <summary>
		/// userId -1 pairs the controller with nobody.
		/// </summary>
		[DllImport("Users", CharSet = CharSet.Unicode)]
		public static extern void UsersStub_PairController(string controllerType, UInt64 controllerId, int userId);
		[DllImport("Users")]
		public static extern void UsersStub_SetAppCurrentUser(int id);
		/// <summary>
		/// kind: 0 added, 1 changed, 2 removed.
		/// </summary>
		[DllImport("Users", CharSet = CharSet.Unicode)]
		public static extern void UsersStub_RaiseAudioDeviceEvent(int kind, int userId, string deviceId, Users.AudioDeviceType type, Users.AudioDeviceCategory category, Users.AudioDeviceSharing sharing);
		[DllImport("Users")]
		public static extern void UsersStub_SetMuteList(int id, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] xuids, uint count);
		[DllImport("Users")]
		public static extern void UsersStub_SetAvoidList(int id, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] xuids, uint count);
		/// <summary>
		/// dateCreated is a FILETIME (100 ns since 1601, UTC).
		/// </summary>
		[DllImport("Users")]
		public static extern void UsersStub_AddReputation(int id, uint overall, uint fairplay, uint communications, uint userGeneratedContent, UInt64 dateCreated);
		[DllImport("Users")]
		public static extern uint UsersStub_GetFeedbackCount();
		[DllImport("Users")]
		static extern IntPtr UsersStub_GetFeedback(uint idx);
		[DllImport("Users")]
		public static extern int UsersStub_GetTraceLevel(int id);
		[DllImport("Users")]
		static extern IntPtr UsersStub_GetLastLog();
		[DllImport("Users")]
		public static extern int UsersStub_LiveObjects();

		/// <summary>
		/// Target, type, session name, reason and evidence id of a submitted feedback.
		/// </summary>
		public static string[] GetFeedback(uint idx)
		{
			return Marshal.PtrToStringUni(UsersStub_GetFeedback(idx)).Split('\t');
		}

		/// <summary>
		/// The last message logged through UsersLog.
		/// </summary>
		public static string GetLastLog()
		{
			return Marshal.PtrToStringUni(UsersStub_GetLastLog());
		}
	}
}
