/*
 * An ApplicationException subtype whose constructors pass the message and optional inner exception
 * to the base.
 */
using System;
using System.Security.Permissions;

namespace merged {
    sealed public class ToolbarHelper : ApplicationException {
        public ToolbarHelper(string message) : base(message) {}
        public ToolbarHelper(string message, Exception inner) : base(message,inner) {}
    }
}
