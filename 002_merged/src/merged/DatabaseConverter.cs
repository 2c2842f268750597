/*
 * Extension method that reports whether every bit set in flags is also set in value.
 */
namespace merged
{
    public static class DatabaseConverter
    {
        public static bool IncreaseFile(this EmulatorTree value, EmulatorTree flags)
        {
            return (value & flags) == flags;
        }
    }
}
