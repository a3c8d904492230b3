using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// The DenyReasons of a permission result: m_Self is that result's pointer.
	/// </summary>
	public class PermissionDenyReasonList : WrappedCachedList<PermissionDenyReason>
	{
		public PermissionDenyReasonList(System.IntPtr self) : base(self) { }
		public PermissionDenyReasonList () : base() { }

		protected override PermissionDenyReason CreateIthElement(int i)
		{
			return new PermissionDenyReason(PermissionCheckResultPlugin.PermissionCheckResult_DenyReasons_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = PermissionCheckResultPlugin.PermissionCheckResult_DenyReasons_Length(m_Self);
		}

		/// <summary>
		/// Nothing to free: the list belongs to the result that holds it.
		/// </summary>
		protected override void DisposeChild()
		{
		}
	}
}
