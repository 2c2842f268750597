/*
 * Contract with Close, a SearchTextFile whose arguments are optional, and write-only setters for
 * two callbacks and a flag.
 */
namespace merged
{
	public interface ConditionInvoker
	{
		void Close();

		void SearchTextFile(string content = null, FunctionAttribute callback = null);

		FunctionAttribute RequestClose { set; }

		PcitureConverter<ToolboxAttribute, bool> Login { set; }

		bool PrintTemplate { set; }
	}

}
