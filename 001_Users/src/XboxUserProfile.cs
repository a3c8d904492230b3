/*
 * Wraps a native user profile. Its id and gamertag strings are copied from native memory on the
 * first get and returned from the cache afterwards.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	/// <summary>
	/// A thin wrapper over a native profile; its strings are read once and cached.
	/// </summary>
	public class XboxUserProfile : IWrappedObject, IDisposable
	{
		System.IntPtr m_Self = System.IntPtr.Zero;
		string m_XboxUserId;
		string m_Gamertag;

		public string XboxUserId
		{
			get
			{
				return Utils.MarshalCachedString(ref m_XboxUserId, () => XboxUserProfilePlugin.XboxUserProfile_XboxUserId(m_Self));
			}
		}

		public string Gamertag
		{
			get
			{
				return Utils.MarshalCachedString(ref m_Gamertag, () => XboxUserProfilePlugin.XboxUserProfile_Gamertag(m_Self));
			}
		}

		public XboxUserProfile(System.IntPtr self) { SetNativePtr(self); }
		/// <summary>
		/// Meets the new() constraint of GetObjectAsyncOp&lt;T&gt;, which creates the wrapper empty
		/// and then calls SetNativePtr with the result pointer.
		/// </summary>
		public XboxUserProfile() { }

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
			XboxUserProfilePlugin.XboxUserProfile_Dispose(m_Self);
		}
	}
}
