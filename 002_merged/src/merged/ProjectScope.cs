/*
 * Stores two strings given to the constructor. ToString forwards them in order, with the text from
 * MemoryDesigner.PublishResource(2567), to ActionLoader.PublishResource and returns the result.
 */
namespace merged
{
  public sealed class ProjectScope
  {
    public string urlInitialized;

    public string userDataHandle;

    public ProjectScope(string first, string second) {
      this.urlInitialized = first;
      this.userDataHandle = second;
    }

    public override string ToString() {
      return ActionLoader.PublishResource(merged.MemoryDesigner.PublishResource(2567), new string[] { this.urlInitialized, this.userDataHandle });
    }
  }
}
