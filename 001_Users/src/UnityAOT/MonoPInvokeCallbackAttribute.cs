using System;

namespace UnityAOT
{
	/// <summary>
	/// Marks a static method that is handed to native code as a callback, so that an AOT build
	/// keeps a way in for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}
