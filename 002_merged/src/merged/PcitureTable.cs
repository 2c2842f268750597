namespace merged
{
	/// <summary>
	/// The value of one hexadecimal digit.
	/// </summary>
	public delegate int PcitureTable (char digit);
}
