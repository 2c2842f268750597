/*
 * A Json.NET-bound record describing how a message sits in a thread: its reply type, the previous
 * thread header and message count, and whether it is from me. The reply type is stored as raw
 * text, and the DeleteBitmap property maps that text to and from the ReplyTypes enum.
 */
using System;
using Newtonsoft.Json;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
  public sealed class ReferenceEventArgs
  {
    private string replyType;

    private string previousThreadHeader;

    private int? previousThreadMessageCount;

    private bool isFromMe;

    public ReferenceEventArgs() {
    }

    /// <summary>
    /// Json.NET reads and writes the raw "replyType" text through this private property because it
    /// carries JsonProperty.
    /// </summary>
    [JsonProperty("replyType")]
    private string _ReplyType { get {
      return this.replyType;
    } set {
      this.replyType = value;
    } }
    public enum ReplyTypes
    {
      ThreadOriginator,
      ThreadHeader,
      ThreadReply,
      LastMessageInThread,
      Normal
    }
    /// <summary>
    /// The getter runs the stored text through AssemblyConverter.GenerateComponent and then
    /// compares the result against five resource strings in enum order. Any text that matches none
    /// of them throws, and the message includes the untransformed stored value.
    /// </summary>
    public ReplyTypes DeleteBitmap { get {
      var text = AssemblyConverter.GenerateComponent(this._ReplyType);
      if (text == MemoryDesigner.PublishResource(67785))
        return ReplyTypes.ThreadOriginator;
      if (text == MemoryDesigner.PublishResource(67818))
        return ReplyTypes.ThreadHeader;
      if (text == MemoryDesigner.PublishResource(67843))
        return ReplyTypes.ThreadReply;
      if (text == MemoryDesigner.PublishResource(67866))
        return ReplyTypes.LastMessageInThread;
      if (text == MemoryDesigner.PublishResource(67905))
        return ReplyTypes.Normal;
      throw new ArgumentException(MemoryDesigner.PublishResource(67918) + this._ReplyType + MemoryDesigner.PublishResource(67943));
    } set {
      // The setter stores the enum name, so ThreadReply is saved as "ThreadReply".
      this._ReplyType = value.ToString();
    } }
    [JsonProperty("previousThreadHeader")]
    public string PreviousThreadHeader { get {
      return this.previousThreadHeader;
    } set {
      this.previousThreadHeader = value;
    } }
    [JsonProperty("previousThreadMessageCount")]
    public int? PreviousThreadMessageCount { get {
      return this.previousThreadMessageCount;
    } set {
      this.previousThreadMessageCount = value;
    } }
    [JsonProperty("isFromMe")]
    public bool IsFromMe { get {
      return this.isFromMe;
    } set {
      this.isFromMe = value;
    } }
  }
}
