// Stand-in for the program maker's USB device library: the exceptions and result codes that the program
// raises and tests for. No device is attached here, so nothing else of the library is needed.
using System;

namespace USB
{
	public class USBMessageException : Exception
	{
		public USBMessageException () { }
		public USBMessageException (string message) : base (message) { }
		public USBMessageException (string message, bool warning) : base (message) { Warning = warning; }
		public USBMessageException (string message, Exception inner) : base (message, inner) { }
		public bool Warning { get; }
	}

	public class DeviceDisconnectedException : Exception
	{
		public DeviceDisconnectedException () { }
		public DeviceDisconnectedException (string message) : base (message) { }
	}

	public class DeviceNotPairedException : Exception
	{
		public DeviceNotPairedException () { }
		public DeviceNotPairedException (string message) : base (message) { }
	}

	public class DevicePasscodeProtectedException : Exception
	{
		public DevicePasscodeProtectedException () { }
		public DevicePasscodeProtectedException (string message) : base (message) { }
	}

	public class CannotPairOverNetworkExeption : Exception
	{
		public CannotPairOverNetworkExeption () { }
		public CannotPairOverNetworkExeption (string message) : base (message) { }
	}

	public enum AFCError
	{
		Success = 0,
		ObjectNotFound = 8,
		ServiceNotConnected,
		EmptyResponse,
	}

	public class AFCException : Exception
	{
		public AFCException (AFCError error) : base (error.ToString ()) { ErrorCode = error; }
		public AFCException (AFCError error, string message) : base (message) { ErrorCode = error; }
		public AFCError ErrorCode { get; }
	}

	public enum BackupFailure
	{
		SUCCESS,
		CANCELLED,
		DISCONNECTED,
		NOT_TRUSTED,
		PASSCODE_PROTECTED,
		ERROR_WITH_MESSAGE,
		WARNING_WITH_MESSAGE,
		ERROR_WITH_WARNING,
	}

	public enum ConnectionType
	{
		USB,
		WiFi,
		Connected_UnknownType,
	}

	public enum SetEncryptionResult
	{
		SUCCESS,
		ERROR,
		INCORRECT_PASSWORD,
		DEVICE_LOCKED,
	}
}
