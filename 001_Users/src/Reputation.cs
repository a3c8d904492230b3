/*
 * Wraps a native reputation object held in m_Self. The four score getters call native code on
 * every read. DateCreated and XboxUserId go through Utils helpers that keep a copy in a backing
 * field.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class Reputation : IWrappedObject, IDisposable
	{
		System.IntPtr m_Self = System.IntPtr.Zero;
		System.DateTime m_DateCreated;
		string m_XboxUserId;

		public UInt32 CommunicationsReputation
		{
			get
			{
				return ReputationPlugin.Reputation_CommunicationsReputation(m_Self);
			}
		}

		public System.DateTime DateCreated
		{
			get
			{
				return Utils.MarshalCachedDateTime(ref m_DateCreated, () => ReputationPlugin.Reputation_DateCreated(m_Self));
			}
		}

		public UInt32 FairplayReputation
		{
			get
			{
				return ReputationPlugin.Reputation_FairplayReputation(m_Self);
			}
		}

		public UInt32 OverallReputation
		{
			get
			{
				return ReputationPlugin.Reputation_OverallReputation(m_Self);
			}
		}

		public UInt32 UserGeneratedContentReputation
		{
			get
			{
				return ReputationPlugin.Reputation_UserGeneratedContentReputation(m_Self);
			}
		}

		public string XboxUserId
		{
			get
			{
				return Utils.MarshalCachedString(ref m_XboxUserId, () => ReputationPlugin.Reputation_XboxUserId(m_Self));
			}
		}

		public Reputation(System.IntPtr self) { SetNativePtr(self); }
		/// <summary>
		/// Leaves m_Self at zero, so SetNativePtr must be called before any getter.
		/// </summary>
		public Reputation() { }

		public void SetNativePtr(System.IntPtr self)
		{
			m_Self = self;
		}

		public System.IntPtr GetNativePtr()
		{
			return m_Self;
		}

		/// <summary>
		/// Releases the native object; every getter reads through m_Self, so none should be used
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			ReputationPlugin.Reputation_Dispose(m_Self);
		}
	}
}
