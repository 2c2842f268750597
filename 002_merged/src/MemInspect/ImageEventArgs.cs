using System;

using System.Reflection;


namespace MemInspect
{
    /// <summary>
    /// AllowMultiple lets one target carry several instances. Inherited = false keeps the attribute
    /// off derived classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct |
        AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface |
        AttributeTargets.Parameter | AttributeTargets.Delegate,
        Inherited = false, AllowMultiple = true)]
    public sealed class ImageEventArgs : Attribute
    {
        /// <summary>
        /// Every flag defaults to true, so an attribute with no named arguments sets all of them.
        /// </summary>
        private bool _applyToMembers = true;
        private bool _exclude = true;
        private string _feature = "tw";
        private bool _strip = true;

        public ImageEventArgs() { }
        public bool Exclude
        {
            get { return _exclude; }
            set { _exclude = value; }
        }
        public string Feature
        {
            get { return _feature; }
            set { _feature = value; }
        }
        public bool ApplyToMembers
        {
            get { return _applyToMembers; }
            set { _applyToMembers = value; }
        }
        public bool StripAfterObfuscation
        {
            get { return _strip; }
            set { _strip = value; }
        }
    }
}
