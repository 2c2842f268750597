using System.Collections.Generic;
using MemoryDesigner = merged.MemoryDesigner;

using QueueAttribute = norbera.services.QueueAttribute;

namespace merged
{
    public sealed partial class ActivityQueue
    {

        public string urlInitialized = "";
        public string userDataHandle = "";
        public QueueAttribute childOutput = QueueAttribute.urlInitialized;
        public string idHandle = "";
        /// <summary>
        /// By default there is one image, of kind urlInitialized.
        /// </summary>
        public BitmapEditor[] managerAvailable = new BitmapEditor[]{new BitmapEditor(MemoryDesigner.PublishResource (41730), BitmapEditor.DockingPaneInvoker.urlInitialized)};

        public ActivityQueue()
        {
        }

        /// <summary>
        /// If _MyProperty or _images is null, the field keeps its default shown above.
        /// </summary>
        public ActivityQueue(string _Modules, string _type_lib, QueueAttribute? _MyProperty = null, string[] _images = null, BitmapEditor.DockingPaneInvoker[] _image_find_results = null)
        {
            userDataHandle = _Modules;
            idHandle = _type_lib;

            if (_MyProperty.HasValue) { this.childOutput = _MyProperty.Value; }
            if (_images != null) { this.managerAvailable = AddDomain(_images, _image_find_results); }
        }

        /// <summary>
        /// The first image is of kind urlInitialized and the optional second of kind childOutput.
        /// </summary>
        public static BitmapEditor[] AddDomain(string img, string img2 = null)
        {

            return img2 != null ? new BitmapEditor[]{new BitmapEditor(img, BitmapEditor.DockingPaneInvoker.urlInitialized),
                new BitmapEditor(img2, BitmapEditor.DockingPaneInvoker.childOutput)}
                : new BitmapEditor[]{new BitmapEditor(img, BitmapEditor.DockingPaneInvoker.urlInitialized)};

        }

        /// <summary>
        /// Kinds are read from find_instance by index. For indices it does not cover, the first
        /// image is of kind urlInitialized and the rest of kind childOutput. Example: 3 images with a 1-element
        /// find_instance give [find_instance[0], childOutput, childOutput].
        /// </summary>
        public static BitmapEditor[] AddDomain(string[] imgs, BitmapEditor.DockingPaneInvoker[] find_instance = null)
        {
            List<BitmapEditor> result = new List<BitmapEditor>();
            for (int curIdx = 0; curIdx < imgs.Length; curIdx++)
            {
                BitmapEditor.DockingPaneInvoker type_ = BitmapEditor.DockingPaneInvoker.childOutput;


                if (find_instance != null && find_instance.Length > curIdx)
                {
                    type_ = find_instance[curIdx];
                }
                else if (curIdx == 0)
                {
                    type_ = BitmapEditor.DockingPaneInvoker.urlInitialized;
                }
                else
                {
                    type_ = BitmapEditor.DockingPaneInvoker.childOutput;
                }

                result.Add(new BitmapEditor(imgs[curIdx], type_));
            }
            return result.ToArray();
        }
    }


    public sealed class BitmapEditor
    {

        public string urlInitialized;

        public DockingPaneInvoker userDataHandle;

        public ToolboxContext childOutput;

        public BitmapEditor(string var_colours, DockingPaneInvoker userDataHandle,
            ToolboxContext _type_namespaces)
        {

            this.urlInitialized = var_colours;
            this.userDataHandle = userDataHandle;
            this.childOutput = _type_namespaces;

        }

        /// <summary>
        /// childOutput follows from the kind: userDataHandle and childOutput give ToolboxContext.userDataHandle, and
        /// anything else gives ToolboxContext.urlInitialized.
        /// </summary>
        public BitmapEditor(string img, DockingPaneInvoker _type)
        {
            this.urlInitialized = img;
            this.userDataHandle = _type;

            if (_type == DockingPaneInvoker.userDataHandle || _type == DockingPaneInvoker.childOutput)
            {
                this.childOutput = ToolboxContext.userDataHandle;
            }
            else
            {
                this.childOutput = ToolboxContext.urlInitialized;
            }

        }

        public enum DockingPaneInvoker
        {
            urlInitialized = 0,
            userDataHandle,
            childOutput
        }

        public enum ToolboxContext
        {
            urlInitialized = 0,
            userDataHandle,
            childOutput
        }
    }
}
