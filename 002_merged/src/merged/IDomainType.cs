/*
 * A callback that receives a source string and returns nothing.
 */
namespace merged
{
    public delegate void DomainType(string source);
}
