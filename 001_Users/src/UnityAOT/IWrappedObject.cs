using System;

namespace UnityAOT
{
	/// <summary>
	/// A managed object that wraps a native object's pointer.
	/// </summary>
	public interface IWrappedObject
	{
		void SetNativePtr(IntPtr self);
		IntPtr GetNativePtr();
	}
}
