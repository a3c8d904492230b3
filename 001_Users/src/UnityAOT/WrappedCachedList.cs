using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityAOT
{
	/// <summary>
	/// A native list whose elements are created on first use and kept, so each one is read from
	/// native code once.
	/// </summary>
	public abstract class WrappedCachedList<T> : IWrappedObject, IDisposable, IEnumerable<T>
	{
		protected IntPtr m_Self = IntPtr.Zero;
		T[] m_Elements = new T[0];
		bool m_Disposed = false;

		/// <summary>
		/// Set by SetupLength when the native pointer is set.
		/// </summary>
		public uint Length { get; protected set; }

		public WrappedCachedList(IntPtr self) { SetNativePtr(self); }
		public WrappedCachedList() { }

		protected abstract T CreateIthElement(int i);
		protected abstract void SetupLength();
		/// <summary>
		/// Releases the native list; Dispose calls it once.
		/// </summary>
		protected abstract void DisposeChild();

		public void SetNativePtr(IntPtr self)
		{
			m_Self = self;
			SetupLength();
			m_Elements = new T[Length];
		}

		public IntPtr GetNativePtr()
		{
			return m_Self;
		}

		public T this[int i]
		{
			get
			{
				if (m_Elements[i] == null)
				{
					m_Elements[i] = CreateIthElement(i);
				}
				return m_Elements[i];
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < Length; ++i)
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Dispose()
		{
			if (!m_Disposed)
			{
				m_Disposed = true;
				DisposeChild();
			}
		}
	}
}
