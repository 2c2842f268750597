/*
 * Maps a data type string and an extract type string to a string.
 */
namespace merged
{
    public delegate string DirectorySettings(string dataType, string extractType);
}
