namespace norbera.presenter.DataViewModels
{


	// How often a notification is delivered.
	public enum Frequency
	{
		/// <summary>
		/// The values are explicit, so reordering members keeps their numbers.
		/// </summary>
		OneTime = 0,
		Daily = 1,
		Weekly = 2,
		Monthly = 3,
		Yearly = 4,
	}

	public enum NoteType
	{
		ICLOUD = 0,
		LOCAL = 1,
		EXTERNAL = 2
	}

}
