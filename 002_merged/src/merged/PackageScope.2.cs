/*
 * Holds one record of seven values and checks whether a text definition describes a matching
 * seven-column layout. The constructor fills the fields in a fixed order from an object array,
 * converting each through VectorTree.TreeNodeFactory.CopyAddin. The static CopyAddin(string)
 * compares a parsed definition against fixed name and type lists, position by position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace merged
{
    public sealed class PackageScope : OutlineStream, PageResolver
    {
        /// <summary>
        /// Five of the seven values sit in private fields behind properties and are hidden from
        /// debugger views, so the debugger shows the properties instead; optionsID and blx are
        /// public fields with no property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long uidField;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long recordIdField;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long propertyField;
        public long optionsID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long? labelField;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string valueField;
        public string blx;

        /// <summary>
        /// Reads positions 0 to 6 of values, so a shorter array throws before the object is built,
        /// and any extra items are ignored.
        /// </summary>
        public PackageScope(Object[] values)
        {
            UID = VectorTree.TreeNodeFactory.CopyAddin<long>(values[0]);
            record_id = VectorTree.TreeNodeFactory.CopyAddin<long>(values[1]);
            property = VectorTree.TreeNodeFactory.CopyAddin<long>(values[2]);
            optionsID = VectorTree.TreeNodeFactory.CopyAddin<long>(values[3]);
            label = VectorTree.TreeNodeFactory.CopyAddin<long?>(values[4]);
            value = VectorTree.TreeNodeFactory.CopyAddin<string>(values[5]);
            blx = VectorTree.TreeNodeFactory.CopyAddin<string>(values[6]);
        }

        public long UID
        {
            get { return uidField; }
            set { uidField = value; }
        }

        public long record_id
        {
            get { return recordIdField; }
            set { recordIdField = value; }
        }

        public long property
        {
            get { return propertyField; }
            set { propertyField = value; }
        }

        public long? label
        {
            get { return labelField; }
            set { labelField = value; }
        }

        public String value
        {
            get { return valueField; }
            set { valueField = value; }
        }

        public static String CopyAddin()
        {
            return SelectionScope.CopyAddin(79541);
        }

        public static bool CopyAddin(String definition)
        {
            string[] names = new string[]
            {
                SelectionScope.CopyAddin(79178), SelectionScope.CopyAddin(79185), SelectionScope.CopyAddin(79204),
                SelectionScope.CopyAddin(79221), SelectionScope.CopyAddin(79242), SelectionScope.CopyAddin(78956),
                SelectionScope.CopyAddin(73364)
            };
            // One type string repeats five times and another twice, the same five-then-two split
            // as the constructor's long and string reads.
            string[] types = new string[]
            {
                SelectionScope.CopyAddin(47074), SelectionScope.CopyAddin(47074), SelectionScope.CopyAddin(47074),
                SelectionScope.CopyAddin(47074), SelectionScope.CopyAddin(47074), SelectionScope.CopyAddin(47104),
                SelectionScope.CopyAddin(47104)
            };

            // A definition that fails this first BuilderSerializer test is rejected before any
            // parsing happens.
            if (!BuilderSerializer.CopyAddin(definition, SelectionScope.CopyAddin(79405), false))
                return false;

            Dictionary<int, string[]> columns = BuilderSerializer.des(definition, SelectionScope.CopyAddin(79430));
            // The parsed dictionary must hold exactly seven columns. The loop then reads keys 0 to
            // 6, taking item 1 of each entry as the name and item 2 as the type, and a single
            // mismatch returns false.
            if (columns.Values.Count != names.Length)
                return false;

            for (int index = 0; index < names.Length; index++)
            {
                if (names[index] != columns[index][1])
                    return false;
                if (types[index] != columns[index][2])
                    return false;
            }
            return true;
        }
    }
}
