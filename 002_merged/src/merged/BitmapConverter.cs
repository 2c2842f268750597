/*
 * Represents one item as an object that raises change notifications: the constructor passes a
 * dispatcher to the base helper and keeps a comparison supplied by the caller. Name, Description,
 * ItemImage and attributes raise notifications through the base methods when set, while the other
 * properties assign with no notification. Sorting depends entirely on that stored comparison,
 * through CompareTo.
 */
using norbera.presenter;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace merged
{
    public sealed class BitmapConverter : RaiseAndSetHelper, IComparable<BitmapConverter>
    {
        private ActionScope category;

        private string name;

        private string description;

        private MenuSerializer itemIcon;

        private bool shouldShowImage;

        private byte[] itemImage;

        private readonly Comparison<BitmapConverter> comparison;

        private DirectoryFactory attributesValue;

        private bool canOpenFolder;

        private Action openFolder;
        /// <summary>
        /// Only the base class uses the dispatcher; the comparison is stored without a check, so
        /// CompareTo needs it to be non-null.
        /// </summary>
        public BitmapConverter(Comparison<BitmapConverter> comparison, Action<Action> dispatcher) : base(dispatcher)
        {
            this.comparison = comparison;
        }
        public ActionScope Category
        {
            get
            {
                return category;
            }
            // Plain assignment with no notification, as with ItemIcon, ShouldShowImage,
            // CanOpenFolder and OpenFolder.
            set
            {
                category = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Unlike Description, this passes null before the resource key; the empty body
                // ignores the returned change result.
                if (SetAndRaiseIfChanged(ref name, value, null, MemoryDesigner.PublishResource(3626)))
                {
                }
            }
        }
        public string Initials
        {
            get
            {
                // Computed from name on every read rather than stored, so it always reflects the
                // latest Name value.
                return ActionLoader.IncreaseFile(name);
            }
        } 
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref description, value, MemoryDesigner.PublishResource(3643)))
                {
                }
            }
        }
        public MenuSerializer ItemIcon
        {
            get
            {
                return itemIcon;
            }
            set
            {
                itemIcon = value;
            }
        }
        public bool ShouldShowImage
        {
            get
            {
                return shouldShowImage;
            }
            set
            {
                shouldShowImage = value;
            }
        }
        public byte[] ItemImage
        {
            get
            {
                return itemImage;
            }
            set
            {
                // Reference comparison: a new array with identical bytes still raises a
                // notification, while editing the current array in place raises nothing.
                if (itemImage == value)
                {
                    return;
                }

                itemImage = value;

                Raise(null, MemoryDesigner.PublishResource(3666));
            }
        }
        public DirectoryFactory attributes
        {
            get
            {
                return attributesValue;
            }
            set
            {
                if (SetAndRaiseIfChanged(ref attributesValue, value, MemoryDesigner.PublishResource(3685)))
                {
                }
            }
        }
        public bool CanOpenFolder
        {
            get
            {
                return canOpenFolder;
            }
            set
            {
                canOpenFolder = value;
            }
        }
        public Action OpenFolder
        {
            get
            {
                return openFolder;
            }
            set
            {
                openFolder = value;
            }
        }
        public int CompareTo(BitmapConverter other)
        {
            // Delegates to the comparison given to the constructor, with this instance as the
            // first argument; a null other is passed straight through.
            return comparison(this, other);
        }
    }
}
