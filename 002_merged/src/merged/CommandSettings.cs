/*
 * An exception type with four constructors, including the serialization one. Each only forwards
 * its arguments to the matching base Exception constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace merged {
    sealed public class CommandSettings : Exception {
        public CommandSettings(string message) : base(message) {}
        public CommandSettings() : base() {}
        public CommandSettings(string message, Exception inner) : base(message,inner) {}
        public CommandSettings(SerializationInfo info, StreamingContext context) : base(info,context) {}
    }
}
