namespace norbera.services {
	public delegate int SelectionHelper(merged.ActivityQueue mp);
}
