/*
 * Relays calls to callers' delegates. DisposeOutline raises urlInitialized with its argument and
 * does nothing when no handler is attached. QuoteBookmark, DeleteBitmap and AddDomain each pass
 * one fixed DeploymentCollection value to the action delegate, which must be assigned before any
 * of them is called.
 */
namespace merged {
  using System;

  public sealed class PageInfo : merged.SolutionStack {
    public event System.Action<merged.ToolboxStack> urlInitialized;
    private System.Action<merged.DeploymentCollection> actionCallback;
    public PageInfo() {
    }

    public void DisposeOutline(merged.ToolboxStack a) {
      if(null != this.urlInitialized) {
        this.urlInitialized(a);
      }
    }
    public System.Action<merged.DeploymentCollection> action {
      get {
        return this.actionCallback;
      }
      set {
        this.actionCallback = value;
      }
    }

    public void QuoteBookmark() {
      // Invoked without a null check, so it throws NullReferenceException while action is unset.
      this.action(merged.DeploymentCollection.urlInitialized);
    }

    public void DeleteBitmap() {
      this.action(merged.DeploymentCollection.userDataHandle);
    }

    public void AddDomain() {
      this.action(merged.DeploymentCollection.childOutput);
    }
  }
}
