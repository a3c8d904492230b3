using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// The Items of a multiple-permissions result: m_Self is that result's pointer.
	/// </summary>
	public class PermissionCheckResultList : WrappedCachedList<PermissionCheckResult>
	{
		public PermissionCheckResultList(System.IntPtr self) : base(self) { }
		public PermissionCheckResultList () : base() { }

		protected override PermissionCheckResult CreateIthElement(int i)
		{
			return new PermissionCheckResult(MultiplePermissionsCheckResultPlugin.MultiplePermissionsCheckResult_Items_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = MultiplePermissionsCheckResultPlugin.MultiplePermissionsCheckResult_Items_Length(m_Self);
		}

		/// <summary>
		/// Nothing to free: the list belongs to the result that holds it.
		/// </summary>
		protected override void DisposeChild()
		{
		}
	}
}
