using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// Each element is an Xbox user id, read from its native UTF-16 string.
	/// </summary>
	public class AvoidList : WrappedCachedList<string>
	{
		public AvoidList(System.IntPtr self) : base(self) { }
		public AvoidList () : base() { }

		protected override string CreateIthElement(int i)
		{
			return Marshal.PtrToStringUni(AvoidListPlugin.AvoidList_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = AvoidListPlugin.AvoidList_Length(m_Self);
		}

		protected override void DisposeChild()
		{
			AvoidListPlugin.AvoidList_Dispose(m_Self);
		}
	}
}
