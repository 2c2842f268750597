using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Told when a source's models of one tag are added (true) or taken away (false); a null tag
	/// stands for all of them.
	/// </summary>
	public delegate void SolutionQueue (bool isAdd, DVMTagAttribute tag);
}
