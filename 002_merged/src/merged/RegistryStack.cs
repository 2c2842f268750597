using System;

namespace merged
{
    /// <summary>
    /// Data model for the upgrade prompt. Every property only stores and returns its field, with no
    /// checks, so any of them may be null.
    /// </summary>
    public sealed class Activity
    {
        Uri lockCollection;
        int? nagCount;
        string nagText;
        string userDataList;
        string cancelHandle;
        string activeColor;
        string previousMessage;
        FileTable continueHandler;
        FileTable buyHandler;
        string addressHeader;

        /// <summary>
        /// The icon is kept as a Uri, so a string location must be parsed before it is assigned.
        /// </summary>
        public Uri nagTypeIconSVG
        {
            get
            {
                return this.lockCollection;
            }
            set
            {
                this.lockCollection = value;
            }
        }

        /// <summary>
        /// Nullable so that an unset count stays distinct from a count of zero.
        /// </summary>
        public int? nagTypeCount
        {
            get
            {
                return this.nagCount;
            }
            set
            {
                this.nagCount = value;
            }
        }

        public string nagTypeText
        {
            get
            {
                return this.nagText;
            }
            set
            {
                this.nagText = value;
            }
        }

        public string nagFreeText
        {
            get
            {
                return this.userDataList;
            }
            set
            {
                this.userDataList = value;
            }
        }

        public string nagPaidText
        {
            get
            {
                return this.cancelHandle;
            }
            set
            {
                this.cancelHandle = value;
            }
        }

        public string topEditionSubTitle
        {
            get
            {
                return this.activeColor;
            }
            set
            {
                this.activeColor = value;
            }
        }

        public string continueButtonText
        {
            get
            {
                return this.previousMessage;
            }
            set
            {
                this.previousMessage = value;
            }
        }

        /// <summary>
        /// Handler for the continue choice; it may be null, and this class never invokes it.
        /// </summary>
        public FileTable continueAction
        {
            get
            {
                return this.continueHandler;
            }
            set
            {
                this.continueHandler = value;
            }
        }

        /// <summary>
        /// Handler for the buy choice; like continueAction it may be null and is only stored here.
        /// </summary>
        public FileTable buyAction
        {
            get
            {
                return this.buyHandler;
            }
            set
            {
                this.buyHandler = value;
            }
        }

        public string viewTitle
        {
            get
            {
                return this.addressHeader;
            }
            set
            {
                this.addressHeader = value;
            }
        }
    }
}
