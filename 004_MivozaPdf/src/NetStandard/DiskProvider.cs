/*
 * Maintains a name tree of sorted key/value pairs, supporting insert (DeleteQueue), remove
 * (HideStream) and lookup (OpenPane) by string key. A root that holds Names directly is treated as
 * one flat leaf. Otherwise the methods walk Kids using each node's two-element Limits array and
 * work on the leaf they reach. Insertion follows RemoveAddin and widens Limits along that path.
 * Removal and lookup follow DeployFunction, whose path ends in null when no node's range holds the
 * key. Every key comparison is ordinal.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class DiskProvider
    {
        private PdfCosDictionary currentAddress;

        /// <summary>
        /// A new tree is a root with one Kids entry: a leaf with empty Names and Limits of two
        /// empty strings, so the first insert has a leaf to land in.
        /// </summary>
        internal DiskProvider()
        {
            PdfCosDictionaryContainer nameNodeDictionary = new PdfCosDictionaryContainer();
            nameNodeDictionary[PdfNames.Names] = new PdfCosArray();

            PdfCosArray limitsArray = new PdfCosArray();
            limitsArray.Add(new PdfCosString(""));
            limitsArray.Add(new PdfCosString(""));
            nameNodeDictionary[PdfNames.Limits] = limitsArray;

            PdfCosArray kidsArray = new PdfCosArray();
            kidsArray.Add(nameNodeDictionary);

            currentAddress = new PdfCosDictionaryContainer();
            currentAddress[PdfNames.Kids] = kidsArray;
        }

        internal DiskProvider(PdfCosDictionary currentAddress)
        {
            this.currentAddress = currentAddress;
        }

        internal PdfCosDictionary LoadAction
        {
            get
            {
                return currentAddress;
            }
        }

        /// <summary>
        /// The string parameter shadows the field, so this.currentAddress is the root and
        /// currentAddress is the key being added.
        /// </summary>
        internal void DeleteQueue(string currentAddress, PdfCosObject nextLine )
        {
            if (this.currentAddress[PdfNames.Names] != null)
            {
                ExtractDomain(this.currentAddress[PdfNames.Names] as PdfCosArray, currentAddress, nextLine);
            }
            else
            {
                PdfCosArray kidsArray = this.currentAddress[PdfNames.Kids] as PdfCosArray;
                List<PdfCosDictionary> castingEngine = RemoveAddin(kidsArray, currentAddress);

                // Limits are widened on every node of the path before the insert, so later range
                // searches find the new key.
                AddMethod(castingEngine, currentAddress);

                // The last node on the path is the leaf; it gets an empty Names array if it has
                // none yet.
                PdfCosDictionary nameNode = castingEngine[castingEngine.Count - 1];

                PdfCosArray namesArray = nameNode[PdfNames.Names] as PdfCosArray;
                if (namesArray == null)
                {
                    namesArray = new PdfCosArray();
                    nameNode[PdfNames.Names] = namesArray;
                }

                ExtractDomain(namesArray, currentAddress, nextLine);
            }
        }

        internal void HideStream(string currentAddress)
        {
            if (this.currentAddress[PdfNames.Names] != null)
            {
                DeployContext(this.currentAddress[PdfNames.Names] as PdfCosArray, currentAddress);
            }
            else
            {
                PdfCosArray kidsArray = this.currentAddress[PdfNames.Kids] as PdfCosArray;
                // A null at the end of the path means no node's range held the key, and then
                // nothing is removed.
                List<PdfCosDictionary> castingEngine = DeployFunction(kidsArray, currentAddress);
                PdfCosDictionary nameNode = castingEngine[castingEngine.Count - 1];
                if (nameNode != null)
                {
                    PdfCosArray namesArray = nameNode[PdfNames.Names] as PdfCosArray;
                    DeployContext(namesArray, currentAddress);
                }
            }
        }

        internal PdfCosObject OpenPane(string currentAddress)
        {
            PdfCosObject forwardImage = null;
            if (this.currentAddress[PdfNames.Names] != null)
            {
                forwardImage = ShowControl(this.currentAddress[PdfNames.Names] as PdfCosArray, currentAddress);
            }
            else
            {
                PdfCosArray kidsArray = this.currentAddress[PdfNames.Kids] as PdfCosArray;
                List<PdfCosDictionary> castingEngine = DeployFunction(kidsArray, currentAddress);
                // Same path search as removal; a null last entry leaves the result null.
                PdfCosDictionary nameNode = castingEngine[castingEngine.Count - 1];

                if (nameNode != null)
                {
                    PdfCosArray namesArray = nameNode[PdfNames.Names] as PdfCosArray;
                    forwardImage = ShowControl(namesArray, currentAddress);
                }
            }

            return forwardImage;
        }


        /// <summary>
        /// Keys sit at even indexes, each followed by its value. The new pair goes before the first
        /// key that is ordinally greater, which keeps the order; an equal key goes after the
        /// existing ones. For keys a and c and new key b, the loop stops at index 2, and b and its
        /// value land at 2 and 3.
        /// </summary>
        private void ExtractDomain(PdfCosArray currentAddress, string nextLine, PdfCosObject userDataSet)
        {
            int counter = 0;
            for (counter = 0; counter < currentAddress.Length; counter += 2)
            {
                if (String.CompareOrdinal((currentAddress[counter] as PdfCosString).Value, nextLine) > 0)
                {
                    break;
                }
            }

            currentAddress.Insert(counter, new PdfCosString(nextLine));
            currentAddress.Insert(counter + 1, userDataSet);
        }

        /// <summary>
        /// Removes only the first pair whose key matches exactly. The value at counter + 1 goes
        /// first so that counter still points at its key. An absent key leaves the array as it was.
        /// </summary>
        private void DeployContext(PdfCosArray currentAddress, string nextLine)
        {
            int counter = 0;
            for (counter = 0; counter < currentAddress.Length; counter += 2)
            {
                if (String.CompareOrdinal((currentAddress[counter] as PdfCosString).Value, nextLine) == 0)
                {
                    currentAddress.RemoveAt(counter + 1);
                    currentAddress.RemoveAt(counter);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the value after the first exactly equal key, or null if none matches.
        /// </summary>
        private PdfCosObject ShowControl(PdfCosArray currentAddress, string nextLine)
        {
            PdfCosObject forwardImage = null;

            for (int counter = 0; counter < currentAddress.Length; counter += 2)
            {
                if (String.CompareOrdinal((currentAddress[counter] as PdfCosString).Value, nextLine) == 0)
                {
                    forwardImage = currentAddress[counter + 1];
                    break;
                }
            }

            return forwardImage;
        }

        private List<PdfCosDictionary> RemoveAddin(PdfCosArray currentAddress, string nextLine )
        {
            List<PdfCosDictionary> signaturesMap = new List<PdfCosDictionary>();
            RemoveAddin(currentAddress, nextLine, signaturesMap);
            return signaturesMap;
        }

        /// <summary>
        /// At each level the walk chooses the first kid whose high limit is not below the key, or
        /// the last kid when the key is above every range. The chosen kid is added to the path, and
        /// the walk descends into its Kids until a node without Kids ends it.
        /// </summary>
        private void RemoveAddin(PdfCosArray currentAddress, string nextLine, List<PdfCosDictionary> userDataSet)
        {
            PdfCosDictionary point = null;
            for (int counter = 0; counter < currentAddress.Length; )
            {
                point = null;

                PdfCosDictionary kidsDictionary = currentAddress[counter] as PdfCosDictionary;
                PdfCosArray limitsArray = kidsDictionary[PdfNames.Limits] as PdfCosArray;
                string low = (limitsArray[0] as PdfCosString).Value;
                string high = (limitsArray[1] as PdfCosString).Value;

                if (String.CompareOrdinal(nextLine, high) <= 0)
                {
                    point = kidsDictionary;
                }
                else if (counter == currentAddress.Length - 1)
                {
                    point = kidsDictionary;
                }

                if (point != null)
                {
                    userDataSet.Add(point);

                    PdfCosArray kidsArray = point[PdfNames.Kids] as PdfCosArray;
                    if (kidsArray == null)
                    {
                        break;
                    }

                    RemoveAddin(kidsArray, nextLine, userDataSet);
                    return;
                }

                counter++;
            }
        }

    
        /// <summary>
        /// Widens the Limits of each path node so they take in the key, and flags the array through
        /// ViewMemory when a bound changes. With the empty limits a new tree starts with, inserting
        /// abc leaves low as the empty string, since abc is not ordinally less than it, and sets
        /// high to abc.
        /// </summary>
        private void AddMethod(List<PdfCosDictionary> currentAddress, string nextLine )
        {
            for (int counter = 0; counter < currentAddress.Count; counter++)
            {
                PdfCosArray limitsArray = currentAddress[counter][PdfNames.Limits] as PdfCosArray;
                string low = (limitsArray[0] as PdfCosString).Value;
                string high = (limitsArray[1] as PdfCosString).Value;

                if (String.CompareOrdinal(nextLine, low) < 0)
                {
                    (limitsArray[0] as PdfCosString).Value = nextLine;
                    limitsArray.ViewMemory = true;
                }

                if (String.CompareOrdinal(nextLine, high) > 0)
                {
                    (limitsArray[1] as PdfCosString).Value = nextLine;
                    limitsArray.ViewMemory = true;
                }
            }
        }

        private List<PdfCosDictionary> DeployFunction(PdfCosArray currentAddress, string nextLine )
        {
            List<PdfCosDictionary> qualifier = new List<PdfCosDictionary>();
            DeployFunction(currentAddress, nextLine, qualifier);
            return qualifier;
        }

        /// <summary>
        /// Follows the one kid at each level whose inclusive range holds the key and adds it to the
        /// path. If no kid at a level matches, null is added instead, so a miss at any depth leaves
        /// null as the last entry.
        /// </summary>
        private void DeployFunction(PdfCosArray currentAddress, string nextLine, List<PdfCosDictionary> userDataSet)
        {
            bool someFlag = false;
            for (int counter = 0; counter < currentAddress.Length; counter++)
            {
                PdfCosDictionary kidsDictionary = currentAddress[counter] as PdfCosDictionary;
                PdfCosArray limitsArray = kidsDictionary[PdfNames.Limits] as PdfCosArray;
                string low = (limitsArray[0] as PdfCosString).Value;
                string high = (limitsArray[1] as PdfCosString).Value;

                if (String.CompareOrdinal(nextLine, low) >= 0 && String.CompareOrdinal(nextLine, high) <= 0)
                {
                    userDataSet.Add(kidsDictionary);
                    PdfCosArray kidsArray = kidsDictionary[PdfNames.Kids] as PdfCosArray;

                    if (kidsArray != null)
                    {
                        DeployFunction(kidsArray, nextLine, userDataSet);
                    }

                    someFlag = true;
                    break;
                }
            }
            if (!someFlag)
            {
                userDataSet.Add(null);
            }
        }
    }
}
