/*
 * Wraps two constructor strings. ToString supplies both, in field order, to
 * ActionLoader.PublishResource along with the template that MemoryDesigner.PublishResource(2567)
 * gives.
 */
namespace merged
{
  public sealed class XmlFileHelper
  {
    public string urlInitialized;

    public string userDataHandle;

    public XmlFileHelper(string first, string second) {
      this.urlInitialized = first;
      this.userDataHandle = second;
    }

    public override string ToString() {
      return ActionLoader.PublishResource(merged.MemoryDesigner.PublishResource(2567), new string[] { this.urlInitialized, this.userDataHandle });
    }
  }
}
