/*
 * Models the display order of optional content groups as a tree and converts it to and from the
 * nested array form of an Order array. PdfOptionalContentDisplayTree holds the top-level nodes.
 * Each PdfOptionalContentDisplayTreeNode is either a group or a text label, and it has its own
 * child nodes. PdfOptionalContentDisplayTreeNodeCollection parses nested arrays recursively and
 * rebuilds them. Group entries are matched to wrappers through
 * PdfOptionalContentGroupList.GetOptionalContentGroupForCosObject, so an entry with no match is
 * dropped on load. Writing goes node by node: each node returns a small array, and the collection
 * splices that array into its own.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent {
	public class PdfOptionalContentDisplayTree {

		private PdfOptionalContentDisplayTreeNodeCollection nodes;

		public PdfOptionalContentDisplayTree() {
			nodes = new PdfOptionalContentDisplayTreeNodeCollection();
		}

		/// <summary>
		/// Walks the top-level array. A group dictionary or a string adds a node, and that node
		/// becomes lastNode. A nested array that follows becomes that node's children.
		/// </summary>
		internal PdfOptionalContentDisplayTree(PdfCosArray cosOrderArray, PdfOptionalContentGroupList groups) :
			this() {
			PdfOptionalContentDisplayTreeNode lastNode = null;

			int i = 0;
			while (i < cosOrderArray.Length) {
				PdfCosDictionaryContainer cosGroup = cosOrderArray[i] as PdfCosDictionaryContainer;
				PdfOptionalContentGroup group;

				if (cosGroup != null) {
					group = groups.GetOptionalContentGroupForCosObject(cosGroup);

					if (group != null) {
						lastNode = new PdfOptionalContentDisplayTreeNode(group);
						this.nodes.Add(lastNode);
					}
				}

				PdfCosString cosLabel = cosOrderArray[i] as PdfCosString;

				if (cosLabel != null) {
					lastNode = new PdfOptionalContentDisplayTreeNode(cosLabel.Value);
					this.nodes.Add(lastNode);
				}

				PdfCosArray cosChildren = cosOrderArray[i] as PdfCosArray;

				if (cosChildren != null) {
					if (lastNode != null) {
						lastNode.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(cosChildren, groups);
					} else {
						PdfOptionalContentDisplayTreeNodeCollection childNodes = new PdfOptionalContentDisplayTreeNodeCollection(cosChildren, groups);

						if (childNodes.Count > 0) {
							this.nodes.Add(childNodes[0]);
						}
					}
				}

				++i;
			}
		}

		public PdfOptionalContentDisplayTreeNodeCollection Nodes {
			get {
				return nodes;
			}
		}

		internal PdfCosArray ToCosArray() {
			return nodes.ToCosArray();
		}

	}

	/// <summary>
	/// Exactly one of Label and Group is set at a time. Each setter clears the other and rejects
	/// null.
	/// </summary>
	public class PdfOptionalContentDisplayTreeNode {

		private string label;
		private PdfOptionalContentGroup group;
		private PdfOptionalContentDisplayTreeNodeCollection nodes;

		public PdfOptionalContentDisplayTreeNode(PdfOptionalContentGroup group) {
			Group = group;
			label = null;
			nodes = new PdfOptionalContentDisplayTreeNodeCollection();
		}

		public PdfOptionalContentDisplayTreeNode(string label) {
			Label        = label;
			group        = null;
			nodes = new PdfOptionalContentDisplayTreeNodeCollection();
		}

		public string Label {
			get {
				return label;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("Label");
				}

				label      = value;
				group = null;
			}
		}

		public PdfOptionalContentGroup Group {
			get {
				return group;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("Group");
				}

				group = value;
				label          = null;
			}
		}

		public PdfOptionalContentDisplayTreeNodeCollection Nodes {
			get {
				return nodes;
			}
			internal set {
				nodes = value;
			}
		}

		/// <summary>
		/// Returns the items this node adds to its parent array, not a wrapper around them.
		/// Example: a group G with children C1 and C2 gives [G, [C1, C2]]. A label L with the same
		/// children gives [[L, C1, C2]]. A label with no children gives [L].
		/// </summary>
		internal PdfCosArray ToCosArray() {
			PdfCosArray result = new PdfCosArray();

			if (group != null) {
				result.Add(group.CosDictionary);

				if (nodes.Count > 0) {
					result.Add(nodes.ToCosArray());
				}
			} else if (nodes.Count > 0) {
				PdfCosArray labeledArray = new PdfCosArray();
				labeledArray.Add(new PdfCosString(label));

				PdfCosArray childArray = nodes.ToCosArray();

				int i = 0;
				while (i < childArray.Length) {
					labeledArray.Add(childArray[i]);
					++i;
				}

				result.Add(labeledArray);
			} else {
				result.Add(new PdfCosString(label));
			}

			return result;
		}

	}

	public class PdfOptionalContentDisplayTreeNodeCollection : Collection<PdfOptionalContentDisplayTreeNode> {

		public PdfOptionalContentDisplayTreeNodeCollection() {
		}

		/// <summary>
		/// A string at index 0 labels the whole array. In that case target switches to the label's
		/// Nodes, so all later items become its children. Example: ["Layers", G1, G2] yields one
		/// node, Layers, with children G1 and G2. A nested array attaches to the latest node. A
		/// nested array with no node before it is skipped.
		/// </summary>
		internal PdfOptionalContentDisplayTreeNodeCollection(PdfCosArray cosArray, PdfOptionalContentGroupList groups) {
			PdfOptionalContentDisplayTreeNodeCollection target = this;

			PdfOptionalContentDisplayTreeNode lastNode = null;

			int i = 0;
			while (i < cosArray.Length) {
				PdfCosDictionaryContainer cosGroup = cosArray[i] as PdfCosDictionaryContainer;

				PdfOptionalContentGroup group;

				if (cosGroup != null) {
					group = groups.GetOptionalContentGroupForCosObject(cosGroup);

					if (group != null) {
						lastNode = new PdfOptionalContentDisplayTreeNode(group);
						target.Add(lastNode);
					}
				}

				PdfCosString cosLabel = cosArray[i] as PdfCosString;

				if (cosLabel != null) {
					lastNode = new PdfOptionalContentDisplayTreeNode(cosLabel.Value);
					target.Add(lastNode);

					if (i == 0) {
						target = lastNode.Nodes;
					}
				}

				PdfCosArray cosChildren = cosArray[i] as PdfCosArray;

				if (cosChildren != null && lastNode != null) {
					lastNode.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(cosChildren, groups);
				}

				++i;
			}
		}

		/// <summary>
		/// Adding a node that is already in the collection is silently ignored, so Add and Insert
		/// keep each node at most once. SetItem does not make this check.
		/// </summary>
		protected override void InsertItem(int index, PdfOptionalContentDisplayTreeNode newItem) {
			if (IndexOf(newItem) == -1) {
				base.InsertItem(index, newItem);
			}
		}

		protected override void SetItem(int index, PdfOptionalContentDisplayTreeNode newItem) {
			base.SetItem(index, newItem);
		}

		protected override void RemoveItem(int index) {
			base.RemoveItem(index);
		}

		protected override void ClearItems() {
			base.ClearItems();
		}

		/// <summary>
		/// Flattens one level: the items of each child's array are appended in order. This is what
		/// lets a group's child array sit right after the group itself.
		/// </summary>
		internal PdfCosArray ToCosArray() {
			PdfCosArray result = new PdfCosArray();

			int i = 0;
			while (i < Count) {
				PdfCosArray nodeArray = base[i].ToCosArray();

				int j = 0;
				while (j < nodeArray.Length) {
					result.Add(nodeArray[j]);
					++j;
				}

				++i;
			}

			return result;
		}

	}

}
