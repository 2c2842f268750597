using System;
using System.Collections.Generic;


namespace merged{
	public static class DomainAttribute {
		/// <summary>
		/// Calling this again replaces all three earlier instances.
		/// </summary>
		public static void Register(PaneConverter pane,ServerEditor editor,ActivatorManager activator){
			SolutionToken<PaneConverter>.Set (pane);
			SolutionToken<ServerEditor>.Set (editor);
			SolutionToken<ActivatorManager>.Set (activator);
		}
	}
    /// <summary>
    /// Each closed type, e.g. SolutionToken&lt;ServerEditor&gt;, has its own static dictionary
    /// holding only the key typeof(A).
    /// </summary>
    public static class SolutionToken<A>
    {
        ///values is a dictionary storing the generic type and its value.
        private static Dictionary<Type, object> values = new Dictionary<Type, object>();
        /// <summary>
        /// Set is used for assigning the value to the generic type
        /// </summary>
        public static void Set(A value)
        { 
            values[typeof(A)] = value;
        }

        /// <summary>
        /// Value is used for getting the assigned value
        /// </summary>
        public static A Value
        {
            get { 
                // Reading before Set for this type throws.
                if(!values.ContainsKey(typeof(A)))
                {
                throw new InvalidOperationException(WindowSite.FormatMenuItem(163754));
            }
            else
            { 
                 return (A) values[typeof(A)];
            }
            }
        }

    }
}
