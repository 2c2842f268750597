/*
 * Implements MenuItemStream with methods whose bodies are empty and a CopyAddin property that
 * returns null, so every call on an instance does nothing.
 */
#pragma warning disable 1591

namespace merged
{
    public sealed class EditorManager : MenuItemStream
    {
        public EditorManager()
        {
        }

        public void OrderImage(string formattedMessage)
        {
        }

        public void DisconnectTreeNode(string prefix, string formattedMessage)
        {
        }

        public void GenerateTemplate()
        {
        }

        public void DisconnectComponent()
        {
        }

        public MenuProvider CopyAddin
        {
            get { return null; }
        }

    }
}
