namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Implicit values 0 and 1.
	/// </summary>
	enum SymbolInvoker
	{
		currentAddress,
		nextLine
	}
}
