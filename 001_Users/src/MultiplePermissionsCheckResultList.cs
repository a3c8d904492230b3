/*
 * Exposes the native list of per-target results as a cached list. The length is read when the
 * pointer is set, and each result is wrapped the first time its index is read.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// One result per target user, in the order the targets were asked for.
	/// </summary>
	public class MultiplePermissionsCheckResultList : WrappedCachedList<MultiplePermissionsCheckResult>
	{
		public MultiplePermissionsCheckResultList(System.IntPtr self) : base(self) { }
		public MultiplePermissionsCheckResultList () : base() { }

		protected override MultiplePermissionsCheckResult CreateIthElement(int i)
		{
			// Wraps the native element pointer. The base class stores the wrapper, so GetAt is
			// called at most once per index.
			return new MultiplePermissionsCheckResult(MultiplePermissionsCheckResultListPlugin.MultiplePermissionsCheckResultList_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = MultiplePermissionsCheckResultListPlugin.MultiplePermissionsCheckResultList_Length(m_Self);
		}

		protected override void DisposeChild()
		{
			MultiplePermissionsCheckResultListPlugin.MultiplePermissionsCheckResultList_Dispose(m_Self);
		}
	}
}
