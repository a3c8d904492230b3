/*
 * Declares the native calls that start the reputation requests. Each call takes a callback and a
 * userData pointer that native code hands back on completion. Its bool result is passed to
 * Validate by ReputationService.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class ReputationServicePlugin
	{
		[DllImport("Users")]
		public static extern bool ReputationService_GetReputationHistoryAsync(int requestingUserId, ObjectResultCallback callback, IntPtr userData);

		[DllImport("Users")]
		public static extern bool ReputationService_GetReputationHistoryAsyncEx(int requestingUserId, ulong timeSpan, ObjectResultCallback callback, IntPtr userData);

		/// <summary>
		/// The four strings are marshalled as pointers to null-terminated UTF-16 text.
		/// </summary>
		[DllImport("Users")]
		public static extern bool ReputationService_SubmitReputationFeedbackAsync(int requestingUserId, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId, ReputationFeedbackType reputationFeedbackType, [MarshalAs(UnmanagedType.LPWStr)] string sessionName, [MarshalAs(UnmanagedType.LPWStr)] string reasonMessage, [MarshalAs(UnmanagedType.LPWStr)] string evidenceResourceId, GenericActionCallback callback, IntPtr userData);
	}
}
