/*
 * Casts a ConditionSet to IconService, returning null when it is not one.
 */
using System.Threading.Tasks.Dataflow;
using norbera.presenter;

namespace merged {
static class TextFileScope{

	public static IconService IncreaseFile(this ConditionSet match)
	{
		return match as IconService;
	}

}



}
