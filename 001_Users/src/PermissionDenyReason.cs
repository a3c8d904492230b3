/*
 * Wraps one native deny reason. Its Reason and RestrictedSetting strings are copied from native
 * memory on the first get and kept after that.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class PermissionDenyReason : IWrappedObject, IDisposable
	{
		System.IntPtr m_Self = System.IntPtr.Zero;
		string m_Reason;
		string m_RestrictedSetting;

		public string Reason
		{
			get
			{
				return Utils.MarshalCachedString(ref m_Reason, () => PermissionDenyReasonPlugin.PermissionDenyReason_Reason(m_Self));
			}
		}

		public string RestrictedSetting
		{
			get
			{
				return Utils.MarshalCachedString(ref m_RestrictedSetting, () => PermissionDenyReasonPlugin.PermissionDenyReason_RestrictedSetting(m_Self));
			}
		}

		/// <summary>
		/// PermissionDenyReasonList uses this constructor for each element pointer. The
		/// parameterless form lets the pointer be set later through SetNativePtr.
		/// </summary>
		public PermissionDenyReason(System.IntPtr self) { SetNativePtr(self); }
		public PermissionDenyReason() { }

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
			PermissionDenyReasonPlugin.PermissionDenyReason_Dispose(m_Self);
		}
	}
}
