/*
 * Passes the given delimiter string unchanged to the TextFileFactory base constructor and adds
 * nothing else.
 */
using System;
using merged;

namespace merged {
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
  internal sealed class DelimitedFileFactory: TextFileFactory {
    public DelimitedFileFactory(string delimiter): base(delimiter) {
    }
  }
}
