/*
 * Subclasses Toolbox with fixed type arguments. The static constructor stores a handle from
 * WindowSite.FormatMenuItem in the base's shared variableHandle before any instance exists. Every
 * constructor runs the empty Initialize. DeleteAddin hands back View as a ResourceSerializer.
 */
using System;

namespace merged {
    public sealed class ProjectEditor : Toolbox<ResourceSerializer, norbera.presenter.DataViewModels.Call> {
        static ProjectEditor() {
            // variableHandle belongs to the closed base type, so it is shared with any other class
            // deriving from Toolbox with these same arguments.
            Toolbox<ResourceSerializer, norbera.presenter.DataViewModels.Call>.variableHandle = WindowSite.FormatMenuItem (143344);
        }
        public ProjectEditor (nint handle) : base (handle)
            => Initialize ();
        [Foundation.ExportAttribute ("initWithCoder:")]
        public ProjectEditor (Foundation.NSCoder coder) : base (coder)
            => Initialize ();
        public ProjectEditor () : base (WindowSite.FormatMenuItem (143311))
            => Initialize ();
        void Initialize () { }
        /// <summary>
        /// The cast throws if View holds another type.
        /// </summary>
        public ResourceSerializer SearchCommand => (ResourceSerializer) View;
        protected override ResourceSerializer DeleteAddin() => SearchCommand;
    }
}
