namespace merged
{
	/// <summary>
	/// A gate in front of a command (Obneto.FileContext builds them, ProcessTree runs them): it
	/// says whether the command may run, and hands out the upgrade prompt to show (command), how
	/// many runs are left before it (length) and what to restore afterwards (restore).
	/// </summary>
	public delegate bool SelectionConverter (out Activity command, out int? length, out string restore);
}
