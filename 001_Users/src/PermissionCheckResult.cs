/*
 * Wraps one native permission result. PermissionRequested is read and cached on its first get, and
 * IsAllowed calls native code on every get. DenyReasons builds a list over this result's own
 * pointer, once.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// Whether one permission is allowed, and the reasons when it is not.
	/// </summary>
	public class PermissionCheckResult : IWrappedObject, IDisposable
	{
		System.IntPtr m_Self = System.IntPtr.Zero;
		string m_PermissionRequested;
		PermissionDenyReasonList m_DenyReasons;

		public string PermissionRequested
		{
			get
			{
				return Utils.MarshalCachedString(ref m_PermissionRequested, () => PermissionCheckResultPlugin.PermissionCheckResult_PermissionRequested(m_Self));
			}
		}

		public bool IsAllowed
		{
			get
			{
				return PermissionCheckResultPlugin.PermissionCheckResult_IsAllowed(m_Self);
			}
		}

		public PermissionDenyReasonList DenyReasons
		{
			get
			{
				if (m_DenyReasons == null)
				{
					// Passes this result's pointer, not a list pointer. The list reads its length
					// during construction, so m_Self must already be set when DenyReasons is first
					// read.
					m_DenyReasons = new PermissionDenyReasonList(m_Self);
				}
				return m_DenyReasons;
			}
		}

		public PermissionCheckResult(System.IntPtr self) { SetNativePtr(self); }
		public PermissionCheckResult() { }

		public void SetNativePtr(System.IntPtr self)
		{
			m_Self = self;
		}

		public System.IntPtr GetNativePtr()
		{
			return m_Self;
		}

		public void Dispose()
		{
			PermissionCheckResultPlugin.PermissionCheckResult_Dispose(m_Self);
		}
	}
}
