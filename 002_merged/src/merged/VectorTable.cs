namespace merged
{
	public delegate void VectorTable(object sender, OptionsStack args);
}
