/*
 * Wraps a native audio device event in managed args. The base constructor copies the user id, the
 * device id string and the three device enums out of the event pointer. The Added, Changed and
 * Removed subclasses only pass that pointer up.
 */
using System;
using System.Runtime.InteropServices;

namespace Users
{
	/// <summary>
	/// Reads every field in the constructor, because the native event is gone once its callback
	/// returns.
	/// </summary>
	public class AudioDeviceEventArgs
	{
		public int UserId { get; private set; }
		public string DeviceId { get; private set; }
		public AudioDeviceType DeviceType { get; private set; }
		public AudioDeviceCategory DeviceCategory { get; private set; }
		public AudioDeviceSharing DeviceSharing { get; private set; }
		/// <summary>
		/// This value is not read from the native event. It stays null until code outside this
		/// class sets it.
		/// </summary>
		public User User { get; set; }

		public AudioDeviceEventArgs(IntPtr self)
		{
			UserId = UsersPlugin.AudioDeviceEvent_UserId(self);
			DeviceId = Marshal.PtrToStringUni(UsersPlugin.AudioDeviceEvent_DeviceId(self));
			DeviceType = UsersPlugin.AudioDeviceEvent_DeviceType(self);
			DeviceCategory = UsersPlugin.AudioDeviceEvent_DeviceCategory(self);
			DeviceSharing = UsersPlugin.AudioDeviceEvent_DeviceSharing(self);
		}
	}

	public class AudioDeviceAddedEventArgs : AudioDeviceEventArgs
	{
		public AudioDeviceAddedEventArgs(IntPtr self) : base(self) { }
	}

	public class AudioDeviceChangedEventArgs : AudioDeviceEventArgs
	{
		public AudioDeviceChangedEventArgs(IntPtr self) : base(self) { }
	}

	public class AudioDeviceRemovedEventArgs : AudioDeviceEventArgs
	{
		public AudioDeviceRemovedEventArgs(IntPtr self) : base(self) { }
	}
}
