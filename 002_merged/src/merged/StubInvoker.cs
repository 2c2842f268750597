/*
 * Holds a message name and its creation time for elapsed-time reporting.
 */
using System;


	namespace merged {
	public sealed class StubInvoker {
		public DateTime variableHandle;
		public string ekh;


		public StubInvoker(string name) {
			variableHandle = DateTime.Now;
			ekh = name;
		}
	}
}
