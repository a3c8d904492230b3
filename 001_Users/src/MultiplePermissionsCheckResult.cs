using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// The results for one target user, one item per permission asked for.
	/// </summary>
	public class MultiplePermissionsCheckResult : IWrappedObject, IDisposable
	{
		System.IntPtr m_Self = System.IntPtr.Zero;
		string m_XboxUserId;
		PermissionCheckResultList m_Items;

		/// <summary>
		/// The target user's Xbox user id.
		/// </summary>
		public string XboxUserId
		{
			get
			{
				return Utils.MarshalCachedString(ref m_XboxUserId, () => MultiplePermissionsCheckResultPlugin.MultiplePermissionsCheckResult_XboxUserId(m_Self));
			}
		}

		public PermissionCheckResultList Items
		{
			get
			{
				if (m_Items == null)
				{
					m_Items = new PermissionCheckResultList(m_Self);
				}
				return m_Items;
			}
		}

		public MultiplePermissionsCheckResult(System.IntPtr self) { SetNativePtr(self); }
		public MultiplePermissionsCheckResult() { }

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
			MultiplePermissionsCheckResultPlugin.MultiplePermissionsCheckResult_Dispose(m_Self);
		}
	}
}
