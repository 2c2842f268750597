/*
 * Keeps a PDF number tree: nodes with /Kids arrays, leaves with /Nums arrays of alternating
 * integer key and value, and /Limits pairs giving each kid's key range. A root that has /Nums is
 * treated as a single leaf. Otherwise each operation first walks /Kids down to one leaf and then
 * works on that leaf's /Nums. DeleteQueue inserts a pair, keeping keys in order and widening
 * /Limits along the path. HideStream removes a pair and OpenPane looks one up, both by linear scan
 * of the leaf. Insertion and lookup use different descent rules.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
	internal class XmlFileManager
	{
		/// <summary>
		/// Root dictionary of the tree; LoadAction returns it.
		/// </summary>
		private Mivoza.Pdf.Core.Cos.PdfCosDictionary currentAddress;

		internal XmlFileManager()
		{
			// The default tree is a root whose /Kids holds one leaf with an empty /Nums and
			// /Limits [0 0]. Because the lower limit starts at 0, it stays 0 after inserting only
			// positive keys.
			Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer pdfCosDictionaryContainer = new Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer();
			pdfCosDictionaryContainer[Mivoza.Pdf.Core.PdfNames.Nums] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosArray();
			Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray = new Mivoza.Pdf.Core.Cos.PdfCosArray();
			pdfCosArray.Add(new Mivoza.Pdf.Core.Cos.PdfCosNumber(0.0));
			pdfCosArray.Add(new Mivoza.Pdf.Core.Cos.PdfCosNumber(0.0));
			pdfCosDictionaryContainer[Mivoza.Pdf.Core.PdfNames.Limits] = (Mivoza.Pdf.Core.Cos.PdfCosObject)pdfCosArray;
			Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray2 = new Mivoza.Pdf.Core.Cos.PdfCosArray();
			pdfCosArray2.Add(pdfCosDictionaryContainer);
			this.currentAddress = new Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer();
			this.currentAddress[Mivoza.Pdf.Core.PdfNames.Kids] = (Mivoza.Pdf.Core.Cos.PdfCosObject)pdfCosArray2;
		}

		internal XmlFileManager(Mivoza.Pdf.Core.Cos.PdfCosDictionary currentAddress)
		{
			this.currentAddress = currentAddress;
		}

		internal Mivoza.Pdf.Core.Cos.PdfCosDictionary LoadAction
		{
			get
			{
				return this.currentAddress;
			}
		}

		internal void DeleteQueue(int currentAddress, Mivoza.Pdf.Core.Cos.PdfCosObject nextLine)
		{
			// A root with /Nums is itself the leaf, so the pair goes straight into it.
			if (this.currentAddress[Mivoza.Pdf.Core.PdfNames.Nums] != null)
			{
				ExtractDomain(this.currentAddress[Mivoza.Pdf.Core.PdfNames.Nums] as Mivoza.Pdf.Core.Cos.PdfCosArray, currentAddress, nextLine);
				return;
			}
			Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress2 = this.currentAddress[Mivoza.Pdf.Core.PdfNames.Kids] as Mivoza.Pdf.Core.Cos.PdfCosArray;
			// The path runs from a top-level kid down to the chosen leaf. Every node on it has its
			// /Limits widened to include the key before the insert.
			List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> list = RemoveAddin(currentAddress2, currentAddress);
			AddMethod(list, currentAddress);
			// The last node on the path has no /Kids, or it is where descent stopped; it receives
			// the pair.
			Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = list[list.Count - 1];
			Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray = pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Nums] as Mivoza.Pdf.Core.Cos.PdfCosArray;
			// A leaf without /Nums gets an empty array, so the first insert into it works.
			if (pdfCosArray == null)
			{
				pdfCosArray = new Mivoza.Pdf.Core.Cos.PdfCosArray();
				pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Nums] = (Mivoza.Pdf.Core.Cos.PdfCosObject)pdfCosArray;
			}
			ExtractDomain(pdfCosArray, currentAddress, nextLine);
		}

		internal void HideStream(int currentAddress)
		{
			// Removes only the first pair with this key. No /Limits on the path is changed.
			if (this.currentAddress[Mivoza.Pdf.Core.PdfNames.Nums] != null)
			{
				DeployContext(this.currentAddress[Mivoza.Pdf.Core.PdfNames.Nums] as Mivoza.Pdf.Core.Cos.PdfCosArray, currentAddress);
				return;
			}
			Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress2 = this.currentAddress[Mivoza.Pdf.Core.PdfNames.Kids] as Mivoza.Pdf.Core.Cos.PdfCosArray;
			List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> list = DeployFunction(currentAddress2, currentAddress);
			// DeployFunction ends the list with null when no kid's range holds the key, and then
			// nothing is removed.
			Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = list[list.Count - 1];
			if (pdfCosDictionary != null)
			{
				Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress3 = pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Nums] as Mivoza.Pdf.Core.Cos.PdfCosArray;
				DeployContext(currentAddress3, currentAddress);
			}
		}

		internal Mivoza.Pdf.Core.Cos.PdfCosObject OpenPane(int currentAddress)
		{
			Mivoza.Pdf.Core.Cos.PdfCosObject result = null;
			// Returns the value of the first pair with this key, or null when the key is absent or
			// no leaf range covers it.
			if (this.currentAddress[Mivoza.Pdf.Core.PdfNames.Nums] != null)
			{
				result = ShowControl(this.currentAddress[Mivoza.Pdf.Core.PdfNames.Nums] as Mivoza.Pdf.Core.Cos.PdfCosArray, currentAddress);
			}
			else
			{
				Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress2 = this.currentAddress[Mivoza.Pdf.Core.PdfNames.Kids] as Mivoza.Pdf.Core.Cos.PdfCosArray;
				List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> list = DeployFunction(currentAddress2, currentAddress);
				Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = list[list.Count - 1];
				if (pdfCosDictionary != null)
				{
					Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress3 = pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Nums] as Mivoza.Pdf.Core.Cos.PdfCosArray;
					result = ShowControl(currentAddress3, currentAddress);
				}
			}
			return result;
		}

		private void ExtractDomain(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine, Mivoza.Pdf.Core.Cos.PdfCosObject userDataSet)
		{
			// Finds the first key greater than the new one and inserts before it. Example: Nums [1
			// a 5 b] with key 3 stops at index 2, giving [1 a 3 x 5 b]; key 9 appends at the end.
			// Equal keys are not replaced, so duplicates go after the existing ones.
			int num = 0;
			for (num = 0; num < currentAddress.Length; num += 2)
			{
				if ((currentAddress[num] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value > (double)nextLine)
				{
					break;
				}
			}
			currentAddress.Insert(num, new Mivoza.Pdf.Core.Cos.PdfCosNumber(nextLine));
			currentAddress.Insert(num + 1, userDataSet);
		}

		private void DeployContext(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine)
		{
			int num = 0;
			num = 0;
			while (num < currentAddress.Length)
			{
				if ((currentAddress[num] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value == nextLine)
				{
					// The value is removed before its key so that index num+1 still points at the
					// value.
					currentAddress.RemoveAt(num + 1);
					currentAddress.RemoveAt(num);
					break;
				}
				num += 2;
			}
		}

		private Mivoza.Pdf.Core.Cos.PdfCosObject ShowControl(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine)
		{
			Mivoza.Pdf.Core.Cos.PdfCosObject result = null;
			// Keys sit at even indices and each value follows at the next odd index.
			for (int i = 0; i < currentAddress.Length; i += 2)
			{
				if ((currentAddress[i] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value == nextLine)
				{
					result = currentAddress[i + 1];
					break;
				}
			}
			return result;
		}

		private List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> RemoveAddin(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine)
		{
			List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> list = new List<Mivoza.Pdf.Core.Cos.PdfCosDictionary>();
			RemoveAddin(currentAddress, nextLine, list);
			return list;
		}

		private void RemoveAddin(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine, List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> userDataSet)
		{
			Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = null;
			// Insertion descent takes the first kid whose upper limit is at or above the key, or
			// else the last kid. Example: kids [1,10] and [20,30], key 15 picks the second; key 40
			// picks the second as the last; key 0 picks the first. Only the first match at each
			// level is followed.
			for (int i = 0; i < currentAddress.Length; i++)
			{
				pdfCosDictionary = null;
				Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary2 = currentAddress[i] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
				Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray = pdfCosDictionary2[Mivoza.Pdf.Core.PdfNames.Limits] as Mivoza.Pdf.Core.Cos.PdfCosArray;
				// The lower limit is read but plays no part in choosing the kid.
				double value = (pdfCosArray[0] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value;
				int num = (int)(pdfCosArray[1] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value;
				if (nextLine <= num)
				{
					pdfCosDictionary = pdfCosDictionary2;
				}
				else if (i == currentAddress.Length - 1)
				{
					pdfCosDictionary = pdfCosDictionary2;
				}
				if (pdfCosDictionary != null)
				{
					userDataSet.Add(pdfCosDictionary);
					Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray2 = pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Kids] as Mivoza.Pdf.Core.Cos.PdfCosArray;
					if (pdfCosArray2 == null)
					{
						break;
					}
					RemoveAddin(pdfCosArray2, nextLine, userDataSet);
					break;
				}
			}
		}

		private void AddMethod(List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> currentAddress, int nextLine)
		{
			// Each limit is changed in place on its PdfCosNumber, and the array is marked through
			// ViewMemory. Example: Limits [0 0] with key 5 becomes [0 5]; key -2 would make it [-2
			// 5].
			for (int i = 0; i < currentAddress.Count; i++)
			{
				Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray = currentAddress[i][Mivoza.Pdf.Core.PdfNames.Limits] as Mivoza.Pdf.Core.Cos.PdfCosArray;
				int num = (int)(pdfCosArray[0] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value;
				int num2 = (int)(pdfCosArray[1] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value;
				if (nextLine < num)
				{
					(pdfCosArray[0] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value = nextLine;
					pdfCosArray.ViewMemory = true;
				}
				if (nextLine > num2)
				{
					(pdfCosArray[1] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value = nextLine;
					pdfCosArray.ViewMemory = true;
				}
			}
		}

		private List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> DeployFunction(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine)
		{
			List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> list = new List<Mivoza.Pdf.Core.Cos.PdfCosDictionary>();
			DeployFunction(currentAddress, nextLine, list);
			return list;
		}

		private void DeployFunction(Mivoza.Pdf.Core.Cos.PdfCosArray currentAddress, int nextLine, List<Mivoza.Pdf.Core.Cos.PdfCosDictionary> userDataSet)
		{
			bool flag = false;
			// Lookup descent follows only a kid whose /Limits include the key at both ends. A kid
			// with no /Kids ends the path as the leaf.
			for (int i = 0; i < currentAddress.Length; i++)
			{
				Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = currentAddress[i] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
				Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray = pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Limits] as Mivoza.Pdf.Core.Cos.PdfCosArray;
				int num = (int)(pdfCosArray[0] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value;
				int num2 = (int)(pdfCosArray[1] as Mivoza.Pdf.Core.Cos.PdfCosNumber).Value;
				if (nextLine >= num && nextLine <= num2)
				{
					userDataSet.Add(pdfCosDictionary);
					Mivoza.Pdf.Core.Cos.PdfCosArray pdfCosArray2 = pdfCosDictionary[Mivoza.Pdf.Core.PdfNames.Kids] as Mivoza.Pdf.Core.Cos.PdfCosArray;
					if (pdfCosArray2 != null)
					{
						DeployFunction(pdfCosArray2, nextLine, userDataSet);
					}
					flag = true;
					break;
				}
			}
			// A null marks that no kid at this level covers the key; callers check only the last
			// entry, so this null makes them do nothing.
			if (!flag)
			{
				userDataSet.Add(null);
			}
		}
	}
}
