using System;

namespace merged
{
	public interface TreeNodeContext
	{
	    ulong  UncheckQueue { get; }
	
	    event Action<long>  userDataLength;
	}
}
