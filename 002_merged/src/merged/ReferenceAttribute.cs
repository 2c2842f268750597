/*
 * An Exception subtype that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace merged {
  public sealed class ReferenceAttribute : Exception {
    public ReferenceAttribute(String message) : base(message) {}
    public ReferenceAttribute(String message, Exception innerException) : base(message, innerException) {}
  }
}
