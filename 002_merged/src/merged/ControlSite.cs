/*
 * ToggleRegistry takes nine values; action is write-only, letting callers install a callback.
 */
using System;
namespace merged
{
	public interface ControlSite
	{
		void ToggleRegistry(string p0, string p1, string p2, bool p3, DateTime p4, string p5, ContextList p6, string p7, string p8);
		void Close();
		System.Action<AssistantInvoker> action { set; }
	}
}
