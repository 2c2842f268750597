namespace MemInspect
{
    /// <summary>
    /// Reads a ushort byte count, then that many raw bytes, so the payload is at most 65535 bytes.
    /// </summary>
    internal sealed class EmulatorStack : ActivityList
    {
        public byte[] lockCollection;
        public EmulatorStack(ComponentStream header)
        {
            ushort namedParameter = header.ToggleRegistry(-2);
            this.lockCollection = header.fqv((int)namedParameter);
        }
        public override string ToString()
        {
            // The format gets no arguments, so the output never depends on the stored bytes.
            string text = string.Format("tw", new object[0]);
            return text;
        }
    }
}
