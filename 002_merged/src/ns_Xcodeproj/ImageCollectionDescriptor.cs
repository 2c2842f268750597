using System.Collections.Generic;
using merged;

namespace ns_Xcodeproj
{
    public sealed class ActivityQueue
    {

        public string Modules = "";
        public string thread_output = "";
        public QueueAttribute MyProperty = QueueAttribute.content;
        public string type_lib = "";
        /// <summary>
        /// By default there is one image, of kind f_gravity.
        /// </summary>
        public BitmapEditor[] images = new BitmapEditor[]{new BitmapEditor(MemoryDesigner.PublishResource (41730), BitmapEditor.DockingPaneInvoker.f_gravity)};

        public ActivityQueue()
        {
        }

        /// <summary>
        /// If _MyProperty or _images is null, the field keeps its default shown above.
        /// </summary>
        public ActivityQueue(string _Modules, string _type_lib, QueueAttribute? _MyProperty = null, string[] _images = null, BitmapEditor.DockingPaneInvoker[] _image_find_results = null)
        {
            thread_output = _Modules;
            type_lib = _type_lib;

            if (_MyProperty.HasValue) { this.MyProperty = _MyProperty.Value; }
            if (_images != null) { this.images = AddDomain(_images, _image_find_results); }
        }

        /// <summary>
        /// The first image is f_gravity and the optional second is explicitness.
        /// </summary>
        public static BitmapEditor[] AddDomain(string img, string img2 = null)
        {

            return img2 != null ? new BitmapEditor[]{new BitmapEditor(img, BitmapEditor.DockingPaneInvoker.f_gravity),
                new BitmapEditor(img2, BitmapEditor.DockingPaneInvoker.explicitness)}
                : new BitmapEditor[]{new BitmapEditor(img, BitmapEditor.DockingPaneInvoker.f_gravity)};

        }

        /// <summary>
        /// Kinds are read from find_instance by index. For indices it does not cover, the first
        /// image is f_gravity and the rest are explicitness. Example: 3 images with a 1-element
        /// find_instance give [find_instance[0], explicitness, explicitness].
        /// </summary>
        public static BitmapEditor[] AddDomain(string[] imgs, BitmapEditor.DockingPaneInvoker[] find_instance = null)
        {
            List<BitmapEditor> result = new List<BitmapEditor>();
            for (int curIdx = 0; curIdx < imgs.Length; curIdx++)
            {
                BitmapEditor.DockingPaneInvoker type_ = BitmapEditor.DockingPaneInvoker.explicitness;


                if (find_instance != null && find_instance.Length > curIdx)
                {
                    type_ = find_instance[curIdx];
                }
                else if (curIdx == 0)
                {
                    type_ = BitmapEditor.DockingPaneInvoker.f_gravity;
                }
                else
                {
                    type_ = BitmapEditor.DockingPaneInvoker.explicitness;
                }

                result.Add(new BitmapEditor(imgs[curIdx], type_));
            }
            return result.ToArray();
        }
    }


    public sealed class BitmapEditor
    {

        public string image;

        public DockingPaneInvoker var_light_ray_and_color;

        public ToolboxContext type_namespaces;

        public BitmapEditor(string var_colours, DockingPaneInvoker var_light_ray_and_color,
            ToolboxContext _type_namespaces)
        {

            this.image = var_colours;
            this.var_light_ray_and_color = var_light_ray_and_color;
            this.type_namespaces = _type_namespaces;

        }

        /// <summary>
        /// type_namespaces follows from the kind: link and explicitness give basename_or_hash, and
        /// anything else gives f_sx.
        /// </summary>
        public BitmapEditor(string img, DockingPaneInvoker _type)
        {
            this.image = img;
            this.var_light_ray_and_color = _type;

            if (_type == DockingPaneInvoker.link || _type == DockingPaneInvoker.explicitness)
            {
                this.type_namespaces = ToolboxContext.basename_or_hash;
            }
            else
            {
                this.type_namespaces = ToolboxContext.f_sx;
            }

        }

        public enum DockingPaneInvoker
        {
            f_gravity = 0,
            link,
            explicitness
        }

        public enum ToolboxContext
        {
            f_sx = 0,
            basename_or_hash,
            group
        }
    }
}
