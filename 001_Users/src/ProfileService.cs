/*
 * Requests one or several user profiles from native code on behalf of a requesting user. Each
 * request builds a GetObjectAsyncOp around the caller's callback and hands its handle to the
 * native call as userData, along with a static thunk. It then returns the validated operation. The
 * thunk later maps userData back to the operation, completes it with the result code and object
 * pointer, and then frees the handle. Exceptions in the thunk are logged rather than thrown into
 * native code.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class ProfileService 
	{
		public static GetObjectAsyncOp<XboxUserProfile> GetUserProfileAsync(Int32 requestingUserId, string xboxUserId, GetObjectAsyncOp<XboxUserProfile>.GetObjectAsyncCallback callback)
		{
			var op = new GetObjectAsyncOp<XboxUserProfile>(callback);
			return op.Validate(ProfileServicePlugin.ProfileService_GetUserProfileAsync(requestingUserId, xboxUserId, ObjectGetUserProfileAsyncThunk, op.GetHandle()));
		}

		public static GetObjectAsyncOp<XboxUserProfileList> GetUserProfilesAsync(Int32 requestingUserId, string[] xboxUserIds, GetObjectAsyncOp<XboxUserProfileList>.GetObjectAsyncCallback callback)
		{
			var op = new GetObjectAsyncOp<XboxUserProfileList>(callback);
			// A null id array is sent with count 0 instead of throwing on Length.
			return op.Validate(ProfileServicePlugin.ProfileService_GetUserProfilesAsync(requestingUserId, xboxUserIds, (uint)(xboxUserIds != null ? xboxUserIds.Length : 0), ObjectGetUserProfilesAsyncThunk, op.GetHandle()));
		}

		[MonoPInvokeCallback(typeof(ObjectResultCallback))]
		public static void ObjectGetUserProfileAsyncThunk(uint result, System.IntPtr lresult, System.IntPtr userData)
		{
			try
			{
				var op = AsyncOp<GetObjectAsyncOp<XboxUserProfile>>.GetMyObject(userData);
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
		public static void ObjectGetUserProfilesAsyncThunk(uint result, System.IntPtr lresult, System.IntPtr userData)
		{
			try
			{
				var op = AsyncOp<GetObjectAsyncOp<XboxUserProfileList>>.GetMyObject(userData);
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
