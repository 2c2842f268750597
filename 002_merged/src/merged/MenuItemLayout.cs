namespace merged
{
    /// <summary>
    /// Builds the view model that shows one backup file.
    /// </summary>
    public delegate norbera.presenter.DataViewModel MenuItemLayout(EmulatorStream file);
}
