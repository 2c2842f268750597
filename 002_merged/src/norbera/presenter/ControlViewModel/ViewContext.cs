namespace norbera.presenter.ControlViewModel
{
    public static class ViewContext
    {
        /// <summary>
        /// Writes the whole array from offset zero.
        /// </summary>
        public static void ResolveTextFile(this System.IO.Stream _stream, byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
        }
    }
}
