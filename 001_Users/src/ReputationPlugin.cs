/*
 * Declares native getters that read one reputation entry through its handle: the communications,
 * fairplay, overall and user-generated-content scores, a creation value returned as UInt64, and
 * the Xbox user id as a raw pointer, plus a call that releases the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Users
{
	public class ReputationPlugin
	{
		[DllImport("Users")]
		public static extern uint Reputation_CommunicationsReputation(IntPtr self);

		[DllImport("Users")]
		public static extern UInt64 Reputation_DateCreated(IntPtr self);

		[DllImport("Users")]
		public static extern uint Reputation_FairplayReputation(IntPtr self);

		[DllImport("Users")]
		public static extern uint Reputation_OverallReputation(IntPtr self);

		[DllImport("Users")]
		public static extern uint Reputation_UserGeneratedContentReputation(IntPtr self);

		/// <summary>
		/// The id comes back as an IntPtr, not a string, so the caller does any string conversion.
		/// </summary>
		[DllImport("Users")]
		public static extern IntPtr Reputation_XboxUserId(IntPtr self);

		[DllImport("Users")]
		public static extern void Reputation_Dispose(IntPtr self);
	}
}
