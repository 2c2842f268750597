/*
 * Keeps two strings from its constructor. ToString sends them, urlInitialized then userDataHandle,
 * to ActionLoader.PublishResource with the text of MemoryDesigner.PublishResource(2567).
 */
namespace merged
{
  public sealed class TreeNodeInfo
  {
    public string urlInitialized;

    public string userDataHandle;

    public TreeNodeInfo(string first, string second) {
      this.urlInitialized = first;
      this.userDataHandle = second;
    }

    public override string ToString() {
      return ActionLoader.PublishResource(merged.MemoryDesigner.PublishResource(2567), new string[] { this.urlInitialized, this.userDataHandle });
    }
  }
}
