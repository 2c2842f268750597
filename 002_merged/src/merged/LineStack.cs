using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.Serialization;

namespace merged
{
	public sealed class LineStack
	{
				/// <summary>
				/// Static counters shared process-wide; instances carry no state.
				/// </summary>
				public static int lockCollection;
		
		public static int userDataList;
		
		public static int cancelHandle;
		
		public static int activeColor;
		public LineStack()
		{
		}
	}
}
