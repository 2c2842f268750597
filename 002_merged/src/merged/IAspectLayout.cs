/*
 * Maps a device string to a SolutionStream.
 */
namespace merged
{
    public delegate SolutionStream AspectLayout(string device);
}
