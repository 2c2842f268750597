namespace merged
{
	/// <summary>
	/// The rest of the audio list base: the hooks that tell the list's view that the playing state
	/// changed, so it shows the item's play button as it now is.
	/// </summary>
	public abstract partial class FunctionManager<A, T1, T2>
	{
		/// <summary>Playback reached its end.</summary>
		protected abstract void ExitStore();

		/// <summary>The playing item was chosen again and stopped.</summary>
		protected abstract void BuildSymbol();

		/// <summary>An item started playing.</summary>
		protected abstract void IncreaseRegistry();

		/// <summary>The playing item was stopped.</summary>
		protected abstract void SelectMemory();
	}
}
