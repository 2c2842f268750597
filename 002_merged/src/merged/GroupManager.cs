namespace merged
{
    /// <summary>
    /// Shows a position attached to a message, given its latitude and longitude.
    /// </summary>
    public interface GroupManager
    {
        void IncreaseFile(double latitude, double longitude);
    }
}
