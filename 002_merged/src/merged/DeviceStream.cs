/*
 * Exception that CommandHelper throws for a null dictionary or an unconvertible value; its
 * serialization constructor lets it be deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace merged
{
	public sealed class DeviceStream : Exception
	{
		public DeviceStream(string message)
			: base(message)
		{
		}

		public DeviceStream()
		{
		}

		public DeviceStream(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public DeviceStream(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
