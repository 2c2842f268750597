/*
 * Declares a response-like contract with a success flag, a JSON body, text content and a status
 * code.
 */
namespace merged
{
    public interface PartitionSet
    {
        bool ok { get; }
        object json();
        string content { get; }
        int status_code { get; }
    }
}
