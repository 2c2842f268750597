/*
 * Declares a contract that asynchronously yields a Stream and accepts an unsigned 64-bit value.
 */
namespace merged
{
    public interface LineService
    {
        System.Threading.Tasks.Task<System.IO.Stream> DeleteBitmap();
        void AddDomain(ulong p0);
    }
}
