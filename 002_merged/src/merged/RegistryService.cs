namespace merged
{
	/// <summary>
	/// Written from its caller (DriveSite): the gate the image previewer asks before it shows its
	/// gated view; true lets the view through.
	/// </summary>
	public delegate bool RegistryService();
}
