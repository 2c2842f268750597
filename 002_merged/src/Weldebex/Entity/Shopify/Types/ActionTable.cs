namespace Weldebex.Entity.Shopify.Types
{
    /// <summary>
    /// One hardware revision entry; nothing reads its fields.
    /// </summary>
    public sealed class ActionTable
    {
    }
}
