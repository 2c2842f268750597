using System;
namespace merged
{
    /// <summary>
    /// Controls how the marked element is treated by obfuscation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly
                    | AttributeTargets.Class 
                    | AttributeTargets.Struct
                    | AttributeTargets.Enum
                    | AttributeTargets.Method
                    | AttributeTargets.Property
                    | AttributeTargets.Field
                    | AttributeTargets.Event
                    | AttributeTargets.Interface
                    | AttributeTargets.Parameter
                    | AttributeTargets.Delegate
                    , AllowMultiple = true
                    , Inherited = false)]
    public sealed class PathFactory : Attribute
    {
        private bool _applyToMembers = true;
        private bool _exclude = true;
        /// <summary>
        /// The default feature name is resolved once for each attribute instance, when that
        /// instance is created.
        /// </summary>
        private string _feature = WindowSite.FormatMenuItem(166321);
        private bool _strip = true;
        public PathFactory() { }
        /// <summary>
        /// Specifies whether the element should be excluded.
        /// </summary>
        /// <value>Defaults to <c>true</c>.</value>
        public bool Exclude
        {
            get { return _exclude; }
            set { _exclude = value; }
        }
        /// <summary>
        /// Specifies the feature the attribute applies to.
        /// </summary>
        public string Feature
        {
            get { return _feature; }
            set { _feature = value; }
        }
        /// <summary>
        /// Specifies whether the attribute applies to the members of the type.
        /// </summary>
        /// <value>Defaults to <c>true</c>.</value>
        public bool ApplyToMembers
        {
            get { return _applyToMembers; }
            set { _applyToMembers = value; }
        }

        /// <summary>
        /// Specifies whether the attribute is stripped after obfuscation.
        /// </summary>
        /// <value>Defaults to <c>true</c>.</value>
        public bool StripAfterObfuscation
        {
            get { return _strip; }
            set { _strip = value; }
        }
    }
}
