using System;
namespace merged
{
    public interface SolutionSite
    {
        /// <summary>
        /// Nine positional values including a date and the ContextList icon; order matters.
        /// </summary>
        void FormatMenuItem(string first, string second, string third, bool flag, DateTime date, string fourth, ContextList options, string fifth, string sixth);
        void Close();
        /// <summary>
        /// Write-only callback receiving AssistantInvoker codes.
        /// </summary>
        Action<AssistantInvoker> action { set; }
    }
}
