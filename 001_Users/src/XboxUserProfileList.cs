/*
 * Lists user profiles over a native list handle, filling in the base class hooks that read the
 * length, build each element and release the handle.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class XboxUserProfileList : WrappedCachedList<XboxUserProfile>
	{
		public XboxUserProfileList(System.IntPtr self) : base(self) { }
		public XboxUserProfileList () : base() { }

		protected override XboxUserProfile CreateIthElement(int i)
		{
			// The int index is cast to the native uint parameter.
			return new XboxUserProfile(XboxUserProfileListPlugin.XboxUserProfileList_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = XboxUserProfileListPlugin.XboxUserProfileList_Length(m_Self);
		}

		protected override void DisposeChild()
		{
			XboxUserProfileListPlugin.XboxUserProfileList_Dispose(m_Self);
		}
	}
}
