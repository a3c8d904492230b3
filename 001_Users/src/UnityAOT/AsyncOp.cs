using System;
using System.Runtime.InteropServices;

namespace UnityAOT
{
	public delegate void ObjectResultCallback(uint result, IntPtr lresult, IntPtr userData);
	public delegate void GenericActionCallback(uint result, IntPtr userData);

	/// <summary>
	/// A request to native code. Its handle goes out as userData and comes back to a thunk, which
	/// finds the op again with GetMyObject. T is the op's own type.
	/// </summary>
	public class AsyncOp<T> where T : class
	{
		const uint E_FAIL = 0x80004005;
		GCHandle m_Handle;

		/// <summary>
		/// The HRESULT the request completed with.
		/// </summary>
		public uint HResult { get; protected set; }
		public bool IsComplete { get; protected set; }
		public bool Succeeded { get { return IsComplete && (int)HResult >= 0; } }

		public IntPtr GetHandle()
		{
			if (!m_Handle.IsAllocated)
			{
				m_Handle = GCHandle.Alloc(this);
			}
			return GCHandle.ToIntPtr(m_Handle);
		}

		public void FreeHandle()
		{
			if (m_Handle.IsAllocated)
			{
				m_Handle.Free();
			}
		}

		public static T GetMyObject(IntPtr userData)
		{
			if (userData == IntPtr.Zero)
				return null;
			return GCHandle.FromIntPtr(userData).Target as T;
		}

		/// <summary>
		/// Takes the native start call's result. A request that did not start will never call
		/// back, so its handle is freed and the op reads as complete and failed.
		/// </summary>
		public T Validate(bool started)
		{
			if (!started)
			{
				FreeHandle();
				HResult = E_FAIL;
				IsComplete = true;
			}
			return this as T;
		}
	}

	/// <summary>
	/// A request whose result is a native object, wrapped in a new T.
	/// </summary>
	public class GetObjectAsyncOp<T> : AsyncOp<GetObjectAsyncOp<T>> where T : IWrappedObject, new()
	{
		public delegate void GetObjectAsyncCallback(GetObjectAsyncOp<T> op);

		GetObjectAsyncCallback m_Callback;

		/// <summary>
		/// The wrapped result; set only when the request succeeded.
		/// </summary>
		public T Result { get; private set; }

		public GetObjectAsyncOp(GetObjectAsyncCallback callback)
		{
			m_Callback = callback;
		}

		public void Complete(uint result, IntPtr lresult)
		{
			HResult = result;
			if ((int)result >= 0)
			{
				T obj = new T();
				obj.SetNativePtr(lresult);
				Result = obj;
			}
			IsComplete = true;
			if (m_Callback != null)
			{
				m_Callback(this);
			}
		}
	}

	/// <summary>
	/// A request with no result but its HRESULT. An exception from the caller's callback goes to
	/// the logger, never back into native code.
	/// </summary>
	public class ActionAsyncOp : AsyncOp<ActionAsyncOp>
	{
		public delegate void ActionAsyncCallback(ActionAsyncOp op);

		ActionAsyncCallback m_Callback;
		Action<string> m_Logger;

		public ActionAsyncOp(ActionAsyncCallback callback, Action<string> logger)
		{
			m_Callback = callback;
			m_Logger = logger;
		}

		/// <summary>
		/// Kept in a static field so the delegate handed to native code is not collected.
		/// </summary>
		public static GenericActionCallback GenericActionThunk = OnGenericAction;

		[MonoPInvokeCallback(typeof(GenericActionCallback))]
		static void OnGenericAction(uint result, IntPtr userData)
		{
			var op = GetMyObject(userData);
			if (op != null)
			{
				op.Complete(result);
				op.FreeHandle();
			}
		}

		void Complete(uint result)
		{
			HResult = result;
			IsComplete = true;
			try
			{
				if (m_Callback != null)
				{
					m_Callback(this);
				}
			}
			catch (Exception e)
			{
				if (m_Logger != null)
				{
					m_Logger(UnityPlugin.Utils.FormatException(e));
				}
			}
		}
	}
}
