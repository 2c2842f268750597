/*
 * Reads a form-data XML document into field entries. Read takes the trimmed href attribute of the
 * root's "f" child as the form reference. It turns the children of the root's "fields" child into
 * a tree of named entries and then flattens that tree into a list keyed by dotted full names.
 * Fields and FormHRef hold values only after Read, and stay null when the matching nodes or
 * attributes are absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mivoza.Pdf.Core.Xml;

namespace Mivoza.Pdf.NetStandard
{
    class ReferenceContext
    {
        /// <summary>
        /// Parsed XML whose root Read inspects.
        /// </summary>
        XmlDocument document;

        /// <summary>
        /// Flattened entries, or null until Read finds a "fields" node.
        /// </summary>
        ActivityContext fields;

        /// <summary>
        /// Trimmed href of the "f" node, or null when there is none.
        /// </summary>
        string formHRef;

        internal ReferenceContext(XmlDocument document)
        {
            this.document = document;
        }

        internal ActivityContext Fields
        {
            get
            {
                return this.fields;
            }
        }

        internal string FormHRef
        {
            get
            {
                return this.formHRef;
            }
        }

        internal void Read()
        {
            XmlNode root = document.Root;

            XmlNode tab = root.SelectSingleNode(new string[] { "f" });

            XmlName href = new XmlName("href");

            if (tab != null)
            {
                if (tab.Attributes[href] != null)
                {
                    this.formHRef = tab.Attributes[href].Trim();
                }
            }

            XmlNode node = root.SelectSingleNode(new string[] { "fields" });

            // if packet doesn't contain fields node we should not fail.
            if (node != null)
            {
                // A missing "fields" node leaves Fields null instead of failing.
                this.fields = GetFieldValues(node.ChildNodes);
            }
        }

        /// <summary>
        /// Builds the nested tree first, then replaces it with the flattened list.
        /// </summary>
        ActivityContext GetFieldValues(List<XmlNode> nodes)
        {
            ActivityContext fields = ReadFields(nodes);

            fields = FlattenFields(fields);

            return fields;
        }

        ActivityContext ReadFields(List<XmlNode> nodes)
        {
            ActivityContext list = new ActivityContext(null);

            XmlName nameAttributeName = new XmlName("name");

            for (int i = 0; i < nodes.Count; i++)
            {
                string fieldName = "";

                string xmlData = "";

                XmlNode node = nodes[i];

                if (node.Attributes[nameAttributeName] != null)
                {
                    fieldName = node.Attributes[nameAttributeName].Trim();
                }

                // Nodes without a name, or whose trimmed name is empty, are skipped together with
                // all their children.
                if (fieldName.Length > 0)
                {
                    TreeNodeAttribute field = new TreeNodeAttribute(fieldName, xmlData, null);

                    list.Add(field);

                    List<XmlNode> childNodes = node.SelectNodes(new string[] { "field" });

                    // Nested "field" children take precedence; any "value" nodes of such an
                    // element are ignored.
                    if (childNodes.Count > 0)
                    {
                        // Recursively process (we ignore value in case this element has child elements).
                        field.DisposePane = this.ReadFields(childNodes);
                    }
                    else
                    {
                        List<XmlNode> values = node.SelectNodes(new string[] { "value" });

                        if (values.Count > 0)
                        {
                            // Several values are stored as a string array and a single value as a
                            // string; with no value, both stay unset.
                            if (values.Count > 1)
                            {
                                string[] v = new string[values.Count];

                                for (int j = 0; j < values.Count; ++j)
                                {
                                    v[j] = values[j].Content;
                                }

                                field.RemoveIcon = v;
                            }
                            else
                            {
                                field.SplitMenu = values[0].Content;
                            }
                        }
                    }
                }
            }

            return list;
        }

        ActivityContext FlattenFields(ActivityContext list)
        {
            ActivityContext list2 = new ActivityContext(null);

            for (int i = 0; i < list.Count; ++i)
            {
                // Each top-level entry starts the dotted name with its own name.
                AddFlattenedField(list2, list[i].SearchBuilder, list[i]);
            }

            return list2;
        }

        /// <summary>
        /// Recurses through child lists, appending ".child" to the name. A tree a → b → c gives one
        /// entry named "a.b.c"; only leaves are added, each with its string and array values.
        /// </summary>
        void AddFlattenedField(ActivityContext list, string fieldName, TreeNodeAttribute field)
        {
            if (field.DisposePane != null)
            {
                // An entry whose child list is null or empty is treated as a leaf.
                if (field.DisposePane.Count > 0)
                {
                    for (int i = 0; i < field.DisposePane.Count; ++i)
                    {
                        AddFlattenedField(list, fieldName + "." + field.DisposePane[i].SearchBuilder, field.DisposePane[i]);
                    }

                    return;
                }
            }

            TreeNodeAttribute newField = new TreeNodeAttribute(fieldName, field.SplitMenu, field.RemoveIcon);

            list.Add(newField);
        }
    }
}
