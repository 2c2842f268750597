/*
 * Maintains a number tree that maps integer keys to PDF objects and is stored as PDF dictionaries.
 * The root holds either a flat Nums array of alternating keys and values, or Kids whose nodes
 * carry Limits pairs [lowest, highest]. Insertion, removal and lookup each first check whether the
 * root itself has Nums, and if so work on that array directly; otherwise they walk down Kids by
 * Limits to a leaf. Insertion picks its leaf with FindInsertPath and widens Limits along the way,
 * while removal and lookup use FindPath, which only descends into nodes whose range contains the
 * key.
 */
using System.Collections.Generic;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class PageContext
    {
#region Builders

        /// <summary>
        /// Builds an empty tree: a root whose Kids holds one leaf with an empty Nums array and
        /// Limits [0, 0]. With that lower limit in place, later inserts lower it only for negative
        /// keys.
        /// </summary>
        internal PageContext()
        {
            PdfCosDictionaryContainer leaf = new PdfCosDictionaryContainer();
            leaf[PdfNames.Nums] = new PdfCosArray();
            PdfCosArray limits = new PdfCosArray();
            limits.Add(new PdfCosNumber(0));
            limits.Add(new PdfCosNumber(0));
            leaf[PdfNames.Limits] = limits;
            PdfCosArray kids = new PdfCosArray();
            kids.Add(leaf);
            _dict = new PdfCosDictionaryContainer();
            _dict[PdfNames.Kids] = kids;
        }

        internal PageContext(PdfCosDictionary dictionary)
        {
            _dict = dictionary;
        }

#endregion

#region Properties

        internal PdfCosDictionary CheckActivator
        {
            get
            {
                return _dict;
            }
        }

#endregion

#region Public methods

        /// <summary>
        /// Inserts a key/value pair and keeps each Nums array sorted by key. An existing equal key
        /// is not replaced; the new pair goes after it.
        /// </summary>
        internal void ReduceTreeNode(int key, PdfCosObject value)
        {
            // have only Nums!
            if (_dict[PdfNames.Nums] != null)
            {
                InsertEntry(_dict[PdfNames.Nums] as PdfCosArray, key, value);
                return;
            }

            PdfCosArray kids = _dict[PdfNames.Kids] as PdfCosArray;

            // The leaf is the last element of the path. Limits on the whole path are widened
            // before the entry is added, so the parent nodes cover the new key.
            List<PdfCosDictionary> path = FindInsertPath(kids, key);

            UpdateLimits(path, key);

            // add new key / value pair to the last leaf dictionary
            // select last object in tree
            PdfCosDictionary leaf = path[path.Count - 1];
            PdfCosArray nums = leaf[PdfNames.Nums] as PdfCosArray;

            if (nums == null)
            {
                nums = new PdfCosArray();
                leaf[PdfNames.Nums] = nums;
            }

            InsertEntry(nums, key, value);
        }

        /// <summary>
        /// Removes the first pair with this key. A missing key leaves the tree unchanged, and
        /// Limits are not narrowed after a removal.
        /// </summary>
        internal void BatchBuildConnection(int key)
        {
            // have only Nums!
            if (_dict[PdfNames.Nums] != null)
            {
                RemoveEntry(_dict[PdfNames.Nums] as PdfCosArray, key);
                return;
            }

            PdfCosArray kids = _dict[PdfNames.Kids] as PdfCosArray;

            List<PdfCosDictionary> path = FindPath(kids, key);

            // A null last element means that, at some level, no node's Limits held the key.
            PdfCosDictionary leaf = path[path.Count - 1];

            if (leaf != null)
            {
                PdfCosArray nums = leaf[PdfNames.Nums] as PdfCosArray;
                RemoveEntry(nums, key);
            }
        }

        /// <summary>
        /// Returns the value stored for key, or null when no pair has that key or no node's Limits
        /// contain it.
        /// </summary>
        internal PdfCosObject SearchBuilder(int key)
        {
            PdfCosObject value = null;

            // have only Nums!
            if (_dict[PdfNames.Nums] != null)
            {
                value = FindEntry(_dict[PdfNames.Nums] as PdfCosArray, key);
            }
            else
            {
                PdfCosArray kids = _dict[PdfNames.Kids] as PdfCosArray;

                List<PdfCosDictionary> path = FindPath(kids, key);

                PdfCosDictionary leaf = path[path.Count - 1];

                if (leaf != null)
                {
                    PdfCosArray nums = leaf[PdfNames.Nums] as PdfCosArray;
                    value = FindEntry(nums, key);
                }
            }

            return value;
        }

#endregion

#region Privates

        private void InsertEntry(PdfCosArray array, int key, PdfCosObject value)
        {
            int i = 0;

            // find index of value
            for (i = 0; i < array.Length; i += 2)
            {
                // Stops at the first key greater than the new one. Example: Nums [0 a 5 b] with
                // key 3 stops at i = 2, giving [0 a 3 v 5 b]; key 5 passes the existing 5 and
                // lands at i = 4.
                if ((array[i] as PdfCosNumber).Value > key)
                {
                    break;
                }
            }

            array.Insert(i, new PdfCosNumber(key));
            // The value goes right after its key, which keeps keys and values alternating.
            array.Insert(i + 1, value);
        }

        private void RemoveEntry(PdfCosArray array, int key)
        {
            int i = 0;

            // find index of value
            for (i = 0; i < array.Length; i += 2)
            {
                // Keys sit at even indices. The value is removed first and then its key, so index
                // i still points at the key for the second RemoveAt.
                if ((array[i] as PdfCosNumber).Value == key)
                {
                    array.RemoveAt(i + 1); // remove object
                    array.RemoveAt(i); // remove key
                    return;
                }
            }
        }

        private PdfCosObject FindEntry(PdfCosArray array, int key)
        {
            PdfCosObject result = null;

            // find index of value
            for (int i = 0; i < array.Length; i += 2)
            {
                if ((array[i] as PdfCosNumber).Value == key)
                {
                    result = array[i + 1];
                    break;
                }
            }

            return result;
        }

        private List<PdfCosDictionary> FindInsertPath(PdfCosArray kids, int key)
        {
            List<PdfCosDictionary> path = new List<PdfCosDictionary>();
            FindInsertPath(kids, key, path);
            return path;
        }

        /// <summary>
        /// At each level this picks the first kid whose upper limit is at least key, or the last
        /// kid when key exceeds them all, and descends until it reaches a node without Kids.
        /// Example: kids with Limits [0, 9] and [10, 19] give the first kid for key 5 and the
        /// second for key 25.
        /// </summary>
        private void FindInsertPath(PdfCosArray kids, int key, List<PdfCosDictionary> path)
        {
            PdfCosDictionary selectedNode = null;

            for (int i = 0; i < kids.Length; i++)
            {
                selectedNode = null;

                PdfCosDictionary node = kids[i] as PdfCosDictionary;

                // retrieve limits
                PdfCosArray limits = node[PdfNames.Limits] as PdfCosArray;

                int upperLimit = (int)(limits[1] as PdfCosNumber).Value;

                if (key <= upperLimit)
                {
                    selectedNode = node;
                }
                else if (i == kids.Length - 1)
                {
                    selectedNode = node;
                }

                if (selectedNode != null)
                {
                    path.Add(selectedNode);

                    PdfCosArray childKids = node[PdfNames.Kids] as PdfCosArray;
                    if (childKids != null)
                    {
                        FindInsertPath(childKids, key, path);
                    }
                    else
                    {
                        // break out, found leaf with Nums!
                        break;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Widens each node's Limits to include key and sets ViewMemory on any Limits array it
        /// changes. Example: a leaf with Limits [0, 0] given key 7 becomes [0, 7].
        /// </summary>
        private void UpdateLimits(List<PdfCosDictionary> path, int key)
        {
            for (int i = 0; i < path.Count; i++)
            {
                // modify limits
                PdfCosArray limits = path[i][PdfNames.Limits] as PdfCosArray;

                int lowerLimit = (int)(limits[0] as PdfCosNumber).Value;
                int upperLimit = (int)(limits[1] as PdfCosNumber).Value;

                if (key < lowerLimit)
                {
                    (limits[0] as PdfCosNumber).Value = key;
                    limits.ViewMemory = true;
                }

                if (key > upperLimit)
                {
                    (limits[1] as PdfCosNumber).Value = key;
                    limits.ViewMemory = true;
                }
            }
        }

        // returns list of objects on path to the entry and pushes null on last position when the entry is not found
        private List<PdfCosDictionary> FindPath(PdfCosArray kids, int key)
        {
            List<PdfCosDictionary> path = new List<PdfCosDictionary>();
            FindPath(kids, key, path);
            return path;
        }

        // returns list of objects on path to the entry and pushes null on last position when the entry is not found
        private void FindPath(PdfCosArray kids, int key, List<PdfCosDictionary> path)
        {
            bool found = false;

            for (int i = 0; i < kids.Length; i++)
            {
                PdfCosDictionary node = kids[i] as PdfCosDictionary;

                // retrieve limits
                PdfCosArray limits = node[PdfNames.Limits] as PdfCosArray;

                int lowerLimit = (int)(limits[0] as PdfCosNumber).Value;
                int upperLimit = (int)(limits[1] as PdfCosNumber).Value;

                // Unlike FindInsertPath, a kid is followed only when lowerLimit <= key <=
                // upperLimit, so a key that falls between or beyond the ranges gets the null
                // marker.
                if (key >= lowerLimit && key <= upperLimit)
                {
                    path.Add(node);

                    PdfCosArray childKids = node[PdfNames.Kids] as PdfCosArray;

                    if (childKids != null)
                    {
                        FindPath(childKids, key, path);
                    }

                    found = true;
                    break;
                }
            }

            if (!found)
            {
                path.Add(null);
            }
        }

#endregion

        /// <summary>
        /// The tree root, either built by the parameterless constructor or supplied by the caller.
        /// </summary>
        private PdfCosDictionary _dict;
    }
}
