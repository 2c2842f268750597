namespace Weldebex.Entity.Shopify.Types
{
    /// <summary>
    /// The device's "specification" block; nothing reads its fields.
    /// </summary>
    public sealed class DeviceSerializer
    {
    }
}
