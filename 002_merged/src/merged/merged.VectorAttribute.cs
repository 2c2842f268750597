using System.Collections.Generic;

namespace merged
{
	public interface VectorAttribute
	{
	    MethodCollection  IncreaseFile(string name, Dictionary<string, string> id, int value);
	    MethodCollection  PublishResource(string description, int count);
	}
}
