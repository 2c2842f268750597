using System.Collections.Generic;

namespace ns_Xcodeproj
{
    /// <summary>
    /// One error of the report: its message, its type id, the frames as method ids and its causes.
    /// </summary>
    sealed class FormTable
    {
        public FormTable()
        {}

        public string message { get; set; }

        public int type { get; set; }

        public List<FormTable> causes { get; set; }

        public List<int> frames { get; set; }
    }
}
