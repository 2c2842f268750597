using System;
using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// A message as its exports read it: id, direction, date, state, text and attachments.
    /// </summary>
    public interface OptionsResolver : IconTree
    {
        string Id { get; set; }
        bool IsFromMe { get; set; }
        string Group { get; set; }
        DateTime Date { get; set; }
        string Message { get; set; }
        string State { get; set; }
        bool deleted { get; set; }
        string MessageType { get; }
        List<OptionsTable> Attachments { get; set; }
    }
}
