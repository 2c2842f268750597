using CoreGraphics;
using CoreText;
using Foundation;

namespace merged
{
    /// <summary>
    /// Two-state flag with explicit values 0 and 1.
    /// </summary>
    public enum OutlineDesigner
    {
        nextLine = 0,
        lastNode = 1,
    }
    internal enum ServerOptions
    {
        nextLine = 0,
        lastNode = 1,
    }
    public delegate void MemoryTree<A>(A arg1);
    /// <summary>
    /// Values start at 1, so default(DeploymentConverter) is 0, which matches no member.
    /// </summary>
    public enum DeploymentConverter
    {
        nextLine = 1,
        lastNode = 2,
        currentLog = 3,
        urlInitialized = 4,
    }
    /// <summary>
    /// Three states numbered from 0.
    /// </summary>
    public enum NetworkSet
    {
        nextLine = 0,
        lastNode = 1,
        currentLog = 2,
    }
    internal enum ConditionResolver
    {
        nextLine = 0,
        lastNode = 1,
    }
}
