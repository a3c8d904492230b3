using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// Each element is an Xbox user id, read from its native UTF-16 string.
	/// </summary>
	public class MuteList : WrappedCachedList<string>
	{
		public MuteList(System.IntPtr self) : base(self) { }
		public MuteList () : base() { }

		protected override string CreateIthElement(int i)
		{
			return Marshal.PtrToStringUni(MuteListPlugin.MuteList_GetAt(m_Self, (uint)i));
		}

		protected override void SetupLength()
		{
			this.Length = MuteListPlugin.MuteList_Length(m_Self);
		}

		protected override void DisposeChild()
		{
			MuteListPlugin.MuteList_Dispose(m_Self);
		}
	}
}
