using System;

namespace merged
{
    /// <summary>
    /// A chat message as a conversation view and its export show it: who sent it, when, and
    /// whether the sender name and the date divider are drawn above it.
    /// </summary>
    public interface MethodFactory
    {
        string Actor { get; set; }
        bool IsFromMe { get; set; }
        DateTime Date { get; set; }
        string Group { get; set; }
        bool ShowName { get; set; }
        bool ShowDate { get; set; }
        /// <summary>
        /// True for an iMessage.
        /// </summary>
        bool FormatMenuItem { get; set; }
    }
}
