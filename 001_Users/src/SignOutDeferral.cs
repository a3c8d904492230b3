/*
 * Holds a native sign-out deferral, claims it on construction, and completes it once, through
 * Complete or Dispose.
 */
using System;

namespace Users
{
	public class SignOutDeferral : IDisposable
	{
		private IntPtr m_Self;
		public SignOutDeferral(IntPtr self)
		{
			m_Self = self;
			if (self != IntPtr.Zero)
			{
				UsersPlugin.SignOutDeferral_OwnDeferral(self);
			}
		}
		public void Dispose()
		{
			Complete();
		}
		public void Complete()
		{
			if (m_Self != IntPtr.Zero)
			{
				UsersPlugin.SignOutDeferral_CompleteDeferral(m_Self);
				// Zeroing the pointer makes a second Complete or a later Dispose do nothing.
				m_Self = IntPtr.Zero;
			}
		}
	}
}
