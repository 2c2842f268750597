// Stand-in for Foundation.You_Should_Not_Call_base_In_This_Method: thrown by the optional members of
// 003_EVDANOR's protocol models when a subclass calls base.
using System;

namespace Foundation
{
	public partial class You_Should_Not_Call_base_In_This_Method : Exception
	{
		public You_Should_Not_Call_base_In_This_Method () : base ("You should not call base in this method") { }
	}
}
