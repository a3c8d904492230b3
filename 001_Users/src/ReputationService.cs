/*
 * Starts native reputation requests and routes their completion back to managed callbacks. Each
 * public method wraps the caller's callback in an async op and passes the op's handle to the
 * native call as userData, together with a static thunk. It returns the op after Validate gets the
 * native call's bool result. When the native side finishes, the thunk looks the op up from
 * userData, completes it with the result code and object pointer, and then frees the handle.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class ReputationService
	{
		public static GetObjectAsyncOp<ReputationList> GetReputationHistoryAsync(int requestingUserId, GetObjectAsyncOp<ReputationList>.GetObjectAsyncCallback callback)
		{
			var asyncOp = new GetObjectAsyncOp<ReputationList>(callback);
			// The handle travels through native code unchanged and comes back as the thunk's
			// userData argument.
			return asyncOp.Validate(ReputationServicePlugin.ReputationService_GetReputationHistoryAsync(requestingUserId, ObjectGetReputationHistoryAsyncThunk, asyncOp.GetHandle()));
		}

		public static GetObjectAsyncOp<ReputationList> GetReputationHistoryAsyncEx(int requestingUserId, ulong timeSpan, GetObjectAsyncOp<ReputationList>.GetObjectAsyncCallback callback)
		{
			var asyncOp = new GetObjectAsyncOp<ReputationList>(callback);
			// Same as above; timeSpan goes to the native Ex call unchanged.
			return asyncOp.Validate(ReputationServicePlugin.ReputationService_GetReputationHistoryAsyncEx(requestingUserId, timeSpan, ObjectGetReputationHistoryAsyncExThunk, asyncOp.GetHandle()));
		}

		public static ActionAsyncOp SubmitReputationFeedbackAsync(int requestingUserId, string xboxUserId, ReputationFeedbackType reputationFeedbackType, string sessionName, string reasonMessage, string evidenceResourceId, ActionAsyncOp.ActionAsyncCallback callback)
		{
			// Unlike the history ops, this op is also given UsersLog.LogCallbackException.
			var asyncOp = new ActionAsyncOp(callback, UsersLog.LogCallbackException);
			// Completion arrives through the shared ActionAsyncOp.GenericActionThunk rather than a
			// thunk in this class.
			return asyncOp.Validate(ReputationServicePlugin.ReputationService_SubmitReputationFeedbackAsync(requestingUserId, xboxUserId, reputationFeedbackType, sessionName, reasonMessage, evidenceResourceId, ActionAsyncOp.GenericActionThunk, asyncOp.GetHandle()));
		}

		/// <summary>
		/// MonoPInvokeCallback lets native code call this static method as a callback under AOT
		/// compilation.
		/// </summary>
		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectGetReputationHistoryAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
		{
			// The whole body sits in try so no exception propagates back into the native code that
			// invoked the thunk.
			try
			{
				var asyncOp = AsyncOp<GetObjectAsyncOp<ReputationList>>.GetMyObject(userData);
				// A userData value that maps to no op is ignored.
				if (asyncOp != null)
				{
					asyncOp.Complete(result, lresult);
					// The handle is released only after the result has been delivered.
					asyncOp.FreeHandle();
				}
			}
			catch (Exception e)
			{
				UsersLog.LogCallbackException(Utils.FormatException(e));
			}
		}

		/// <summary>
		/// Same steps as the thunk above, kept as a separate entry point for the Ex request.
		/// </summary>
		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectGetReputationHistoryAsyncExThunk(uint result, IntPtr lresult, IntPtr userData)
		{
			try
			{
				var asyncOp = AsyncOp<GetObjectAsyncOp<ReputationList>>.GetMyObject(userData);
				if (asyncOp != null)
				{
					asyncOp.Complete(result, lresult);
					asyncOp.FreeHandle();
				}
			}
			catch (Exception e)
			{
				UsersLog.LogCallbackException(Utils.FormatException(e));
			}
		}
	}
}
