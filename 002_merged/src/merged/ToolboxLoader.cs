/*
 * Resolves a conversation's participant handles to contact names and derives a group label from
 * them. The static caches resolvedHandles and contactRecords are shared by every instance, and
 * ReplacePartition must run first because it creates the handle map that OpenPlugin and BuildGroup
 * read. Calling OpenPlugin before reading Group lets BuildGroup use the resolved names instead of
 * the raw handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
  public abstract class ToolboxLoader : RegistryDictionary
  {
    private string conversationId;
    private static Dictionary<string,string> resolvedHandles;
    private static Dictionary<norbera.presenter.DataViewModels.Contact,IEnumerable<object>> contactRecords;

    public IEnumerable<string> queryHandle;

    private List<string> resolvedIds;

    private bool isGroupChat;

    private bool groupResolved;

    private string group;

    protected ToolboxLoader() {
    }

    public string ConversationId { get {
      return this.conversationId;
    } set {
      this.conversationId = value;
    } }
    public override bool IsGroupChat { get {
      return this.isGroupChat;
    } }
    /// <summary>
    /// The group label is computed once, on first read. The setter ignores null or empty values,
    /// while any non-empty value marks the chat as a group and fixes the label.
    /// </summary>
    public override string Group { get {
      if (!this.groupResolved) {
        this.group = this.BuildGroup();
        this.groupResolved = true;
      }
      return this.group;
    } set {
      if (!string.IsNullOrEmpty(value)) {
        this.isGroupChat = true;
        this.group = value;
        this.groupResolved = true;
      }
    } }
    /// <summary>
    /// Prefers resolvedIds over queryHandle. With handles [A, B, C], the format receives the joined
    /// "B…C" first and "A" second. With one handle or none, the method falls back to the cached
    /// name for Actor, or returns null.
    /// </summary>
    private string BuildGroup() {
      var handles = this.resolvedIds ?? this.queryHandle as IEnumerable<string>;
      if (handles == null)
        return null;
      if (handles.Count() > 1)
        this.isGroupChat = true;
      if (this.ConversationId != null && this.ConversationId.Contains(MemoryDesigner.PublishResource(67979)))
        return this.ConversationId;
      if (handles.Count() > 1)
        return string.Format(MemoryDesigner.PublishResource(67988), string.Join(MemoryDesigner.PublishResource(8031), handles.Skip(1)), handles.First());
      else if (this.Actor != null && resolvedHandles.ContainsKey(this.Actor))
        return resolvedHandles[this.Actor];
      else
        return null;
    }

    public static void ReplacePartition() {
      resolvedHandles = new Dictionary<string,string>();
      contactRecords = null;
    }

    /// <summary>
    /// Fills contactRecords only while it is null, so later contact lists are ignored until
    /// ReplacePartition clears it. Each contact must be distinct, or ToDictionary throws. If
    /// queryHandle is empty, a single fallback handle is used instead: Actor when ConversationId
    /// contains the marker, otherwise ConversationId. Null handles are skipped.
    /// </summary>
    public void OpenPlugin(IEnumerable<norbera.presenter.DataViewModels.Contact> contacts) {
      if (contactRecords == null)
        ToolboxLoader.contactRecords = contacts.ToDictionary<norbera.presenter.DataViewModels.Contact, norbera.presenter.DataViewModels.Contact, IEnumerable<object>>(c => c, c => AspectEventArgs.RebuildBuilder(c));
      this.resolvedIds = new List<string>();
      var fallback = new List<string>();
      fallback.Add(this.ConversationId != null && this.ConversationId.Contains(MemoryDesigner.PublishResource(67979)) ? this.Actor : this.ConversationId);
      foreach (var handle in this.queryHandle.Any() ? this.queryHandle : fallback) {
        if (handle != null) {
          string resolved = null;
          if (resolvedHandles.ContainsKey(handle))
            resolved = resolvedHandles[handle];
          else {
            // Takes the first record that belongs to any contact's record list and uses that
            // contact's SplitStore text as the name.
            foreach (var record in AspectEventArgs.DisposeFile(handle)) {
              var matches = from kvp in contactRecords
                  where kvp.Value.Contains((object)record)
                  select kvp;
              if (matches.Any()) {
                resolved = AssemblyConverter.SplitStore(matches.First().Key);
                break;
              }
            }
            // A handle that matches no contact resolves to itself, and the result is cached either
            // way, so a miss is never searched again.
            if (resolved == null)
              resolved = handle;
            resolvedHandles[handle] = resolved;
          }
          this.resolvedIds.Add(resolved);
        }
      }
    }
  }
}
