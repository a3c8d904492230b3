/*
 * Starts privacy queries in native code and delivers each result to a caller's callback. Each
 * public method wraps the callback in a GetObjectAsyncOp and passes the native call two things: a
 * static thunk, and the operation's handle as userData. It then returns the operation after
 * Validate has received the native call's bool result. When native code finishes, it invokes the
 * matching thunk with a result code, an object pointer and that userData. The thunk resolves
 * userData back to the operation, completes it, and frees the handle. Each method must pass the
 * thunk whose GetMyObject type matches the operation it created.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class PrivacyService 
	{
		public static GetObjectAsyncOp<MultiplePermissionsCheckResultList> CheckMultiplePermissionsWithMultipleTargetUsersAsync(Int32 userId, string[] permissionIds, string[] targetXboxUserIds, GetObjectAsyncOp<MultiplePermissionsCheckResultList>.GetObjectAsyncCallback callback)
		{
			var op = new GetObjectAsyncOp<MultiplePermissionsCheckResultList>(callback);
			// Native code gets no array length, so counts are passed explicitly. A null array
			// becomes count 0, so three permission ids and a null target list send 3 and 0.
			return op.Validate(PrivacyServicePlugin.PrivacyService_CheckMultiplePermissionsWithMultipleTargetUsersAsync(userId, permissionIds, (uint)(permissionIds != null ? permissionIds.Length : 0), targetXboxUserIds, (uint)(targetXboxUserIds != null ? targetXboxUserIds.Length : 0), ObjectCheckMultiplePermissionsWithMultipleTargetUsersAsyncThunk, op.GetHandle()));
		}

		public static GetObjectAsyncOp<PermissionCheckResult> CheckPermissionWithTargetUserAsync(Int32 userId, string permissionId, string targetXboxUserId, GetObjectAsyncOp<PermissionCheckResult>.GetObjectAsyncCallback callback)
		{
			var op = new GetObjectAsyncOp<PermissionCheckResult>(callback);
			return op.Validate(PrivacyServicePlugin.PrivacyService_CheckPermissionWithTargetUserAsync(userId, permissionId, targetXboxUserId, ObjectCheckPermissionWithTargetUserAsyncThunk, op.GetHandle()));
		}

		public static GetObjectAsyncOp<AvoidList> GetAvoidListAsync(Int32 userId, GetObjectAsyncOp<AvoidList>.GetObjectAsyncCallback callback)
		{
			var op = new GetObjectAsyncOp<AvoidList>(callback);
			return op.Validate(PrivacyServicePlugin.PrivacyService_GetAvoidListAsync(userId, ObjectGetAvoidListAsyncThunk, op.GetHandle()));
		}

		public static GetObjectAsyncOp<MuteList> GetMuteListAsync(Int32 userId, GetObjectAsyncOp<MuteList>.GetObjectAsyncCallback callback)
		{
			var op = new GetObjectAsyncOp<MuteList>(callback);
			return op.Validate(PrivacyServicePlugin.PrivacyService_GetMuteListAsync(userId, ObjectGetMuteListAsyncThunk, op.GetHandle()));
		}

		/// <summary>
		/// MonoPInvokeCallback marks the static method so that AOT compilation lets native code
		/// call it as an ObjectResultCallback.
		/// </summary>
		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectCheckMultiplePermissionsWithMultipleTargetUsersAsyncThunk(uint result, System.IntPtr lresult, System.IntPtr userData)
		{
			// The catch keeps any exception from unwinding into the native caller and logs it
			// instead.
			try
			{
				var op = AsyncOp<GetObjectAsyncOp<MultiplePermissionsCheckResultList>>.GetMyObject(userData);
				// If GetMyObject finds no operation for this userData, the result is ignored and
				// nothing is freed.
				if (op != null)
				{
					// Completion comes before FreeHandle, so the operation is still reachable
					// through its handle while it takes the result code and pointer.
					op.Complete(result, lresult);
					op.FreeHandle();
				}
			}
			catch (Exception e)
			{
				UsersLog.LogCallbackException(Utils.FormatException(e));
				return;
			}
		}

		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectCheckPermissionWithTargetUserAsyncThunk(uint result, System.IntPtr lresult, System.IntPtr userData)
		{
			try
			{
				var op = AsyncOp<GetObjectAsyncOp<PermissionCheckResult>>.GetMyObject(userData);
				if (op != null)
				{
					op.Complete(result, lresult);
					op.FreeHandle();
				}
			}
			catch (Exception e)
			{
				UsersLog.LogCallbackException(Utils.FormatException(e));
				return;
			}
		}

		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectGetAvoidListAsyncThunk(uint result, System.IntPtr lresult, System.IntPtr userData)
		{
			try
			{
				var op = AsyncOp<GetObjectAsyncOp<AvoidList>>.GetMyObject(userData);
				if (op != null)
				{
					op.Complete(result, lresult);
					op.FreeHandle();
				}
			}
			catch (Exception e)
			{
				UsersLog.LogCallbackException(Utils.FormatException(e));
				return;
			}
		}

		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectGetMuteListAsyncThunk(uint result, System.IntPtr lresult, System.IntPtr userData)
		{
			try
			{
				var op = AsyncOp<GetObjectAsyncOp<MuteList>>.GetMyObject(userData);
				if (op != null)
				{
					op.Complete(result, lresult);
					op.FreeHandle();
				}
			}
			catch (Exception e)
			{
				UsersLog.LogCallbackException(Utils.FormatException(e));
				return;
			}
		}
	}
}
