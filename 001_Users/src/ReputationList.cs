/*
 * Lists reputations over a native list handle by supplying the base list's hooks for length,
 * element creation and disposal.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class ReputationList : WrappedCachedList<Reputation>
	{
		public ReputationList(System.IntPtr self) : base(self) { }
		public ReputationList () : base() { }

		protected override Reputation CreateIthElement(int i)
		{
			// Each call wraps a fresh Reputation around the native element at index i.
			return new Reputation(ReputationListPlugin.ReputationList_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = ReputationListPlugin.ReputationList_Length(m_Self);
		}

		protected override void DisposeChild()
		{
			ReputationListPlugin.ReputationList_Dispose(m_Self);
		}
	}
}
