/*
 * Holds a record of integer settings, a log string and two optional byte payloads, loading it from
 * an object-list archive and writing it back in the same shape. The constructor parses the archive
 * bytes with NodeAttribute.ToggleRegistry, takes entry 1 of the object list as the root
 * dictionary, and follows index values stored in the root to the log string and payloads.
 * CloseConfig rebuilds that layout, taking each index from the list's count just before adding the
 * entry it points to. JoinSelection copies every instance field into a new object.
 */
using System;

namespace merged
{
	internal sealed class DeviceManager
	{
		/// <summary>
		/// The three strings and valuesLength come from constructor arguments, not from the
		/// archive, and CloseConfig does not write them.
		/// </summary>
		public string urlInitialized;

		public string userDataHandle;

		public string childOutput;

		/// <summary>
		/// These integers are read from the root dictionary with a direct (int) cast, so each
		/// archived value must be a boxed int; CloseConfig writes them back under the same keys.
		/// </summary>
		public int idHandle;

		public int managerAvailable;

		public int outputEnabled;

		public int rootAddress;

		public int userDataLength;

		public int parentReason;

		public int queryHandle;

		public int idToken;

		public int optionsInitialized;

		public string logInstance;

		/// <summary>
		/// Optional payload: stays null when the root has no index key for it, and CloseConfig adds
		/// its entry only when it is non-null.
		/// </summary>
		public byte[] dataList;

		/// <summary>
		/// Optional payload, handled like dataList but also accepted as a bare byte array in the
		/// object list.
		/// </summary>
		public byte[] fontAvailable;

		public int valuesLength;

		public static int previousFont;

		public static int previousWindow;

		/// <summary>
		/// Used only by JoinSelection, which sets the fields itself.
		/// </summary>
		private DeviceManager()
		{
		}

		public DeviceManager(string url, string userData, string output, int length, byte[] archiveData)
		{
			urlInitialized = url;
			userDataHandle = userData;
			childOutput = output;
			valuesLength = length;
			// The parsed archive must be a dictionary holding the object list under this key; a
			// missing key or another type makes this line throw.
			System.Collections.Generic.IList<object> objects = (NodeAttribute.ToggleRegistry(archiveData, 0) as System.Collections.Generic.IDictionary<string, object>)[MemoryDesigner.PublishResource(167469)] as System.Collections.Generic.IList<object>;
			// Position 1 is the root record, matching the order CloseConfig writes.
			System.Collections.Generic.IDictionary<string, object> root = objects[1] as System.Collections.Generic.IDictionary<string, object>;
			idHandle = (int)root[MemoryDesigner.PublishResource(167545)];
			managerAvailable = (int)root[MemoryDesigner.PublishResource(167558)];
			outputEnabled = (int)root[MemoryDesigner.PublishResource(167569)];
			rootAddress = (int)root[MemoryDesigner.PublishResource(8390)];
			userDataLength = (int)root[MemoryDesigner.PublishResource(167584)];
			parentReason = (int)root[MemoryDesigner.PublishResource(167607)];
			queryHandle = (int)root[MemoryDesigner.PublishResource(167697)];
			idToken = (int)root[MemoryDesigner.PublishResource(167632)];
			optionsInitialized = (int)root[MemoryDesigner.PublishResource(167663)];
			// Index values go through Convert.ToInt32 because CloseConfig stores them as uint, and
			// a direct (int) cast of a boxed uint would throw.
			int logIndex = System.Convert.ToInt32(root[MemoryDesigner.PublishResource(167672)]);
			logInstance = objects[logIndex] as string;
			if (root.ContainsKey(MemoryDesigner.PublishResource(167877)))
			{
				int dataIndex = System.Convert.ToInt32(root[MemoryDesigner.PublishResource(167877)]);
				System.Collections.Generic.IDictionary<string, object> dataObject = objects[dataIndex] as System.Collections.Generic.IDictionary<string, object>;
				dataList = dataObject[MemoryDesigner.PublishResource(167798)] as byte[];
			}
			if (root.ContainsKey(MemoryDesigner.PublishResource(167864)))
			{
				int fontIndex = System.Convert.ToInt32(root[MemoryDesigner.PublishResource(167864)]);
				object fontObject = objects[fontIndex];
				// The font entry may be a wrapper dictionary holding the bytes under the same key
				// as the data entry, or the byte array itself; the return simply ends the
				// constructor, since font is the last step.
				if (fontObject is System.Collections.Generic.IDictionary<string, object>)
				{
					fontAvailable = (fontObject as System.Collections.Generic.IDictionary<string, object>)[MemoryDesigner.PublishResource(167798)] as byte[];
					return;
				}
				fontAvailable = fontObject as byte[];
			}
		}

		/// <summary>
		/// Returns a new instance with each field copied; the byte arrays are shared by reference,
		/// so changing their contents affects both objects.
		/// </summary>
		public DeviceManager JoinSelection()
		{
			return new DeviceManager()
			{
				urlInitialized = urlInitialized,
				userDataHandle = userDataHandle,
				childOutput = childOutput,
				idHandle = idHandle,
				managerAvailable = managerAvailable,
				outputEnabled = outputEnabled,
				rootAddress = rootAddress,
				userDataLength = userDataLength,
				parentReason = parentReason,
				queryHandle = queryHandle,
				idToken = idToken,
				optionsInitialized = optionsInitialized,
				logInstance = logInstance,
				dataList = dataList,
				valuesLength = valuesLength,
				fontAvailable = fontAvailable
			};
		}

		/// <summary>
		/// Returns the archive as nested dictionaries and lists, not bytes; the object list is
		/// filled at the end, so the order of the Add calls fixes every stored index.
		/// </summary>
		public System.Collections.Generic.IDictionary<string, object> CloseConfig()
		{
			System.Collections.Generic.List<object> objects = new System.Collections.Generic.List<object>();
			System.Collections.Generic.Dictionary<string, object> archive = new System.Collections.Generic.Dictionary<string, object>
			{
				{MemoryDesigner.PublishResource(167452),100000},
				{
					MemoryDesigner.PublishResource(167469),
					objects
				}
			};
			archive.Add(MemoryDesigner.PublishResource(167486), MemoryDesigner.PublishResource(167505));
			archive.Add(MemoryDesigner.PublishResource(167536), new System.Collections.Generic.Dictionary<string, object>
			{
				{MemoryDesigner.PublishResource(138650),1u}
			});
			// The log index is fixed at 2 because logInstance is always added third, after the
			// fixed string and the root.
			System.Collections.Generic.Dictionary<string, object> root = new System.Collections.Generic.Dictionary<string, object>
			{
				{MemoryDesigner.PublishResource(167545),idHandle},
				{MemoryDesigner.PublishResource(167558),managerAvailable},
				{MemoryDesigner.PublishResource(167569),outputEnabled},
				{MemoryDesigner.PublishResource(8390),rootAddress},
				{MemoryDesigner.PublishResource(167584),userDataLength},
				{MemoryDesigner.PublishResource(167607),parentReason},
				{MemoryDesigner.PublishResource(167632),idToken},
				{MemoryDesigner.PublishResource(167663),optionsInitialized},
				{MemoryDesigner.PublishResource(167672),2u},
				{MemoryDesigner.PublishResource(167697),queryHandle}
			};
			System.Collections.Generic.Dictionary<string, object> classInfo = new System.Collections.Generic.Dictionary<string, object>
			{
				{
					MemoryDesigner.PublishResource(167730),
					new System.Collections.Generic.List<object>
					{
						MemoryDesigner.PublishResource(167747),
						MemoryDesigner.PublishResource(167760)
					}
				},
				{MemoryDesigner.PublishResource(167777),MemoryDesigner.PublishResource(167747)}
			};
			System.Collections.Generic.Dictionary<string, object> dataEntry = new System.Collections.Generic.Dictionary<string, object>
			{
				{MemoryDesigner.PublishResource(167798),dataList}
			};
			System.Collections.Generic.Dictionary<string, object> fontEntry = new System.Collections.Generic.Dictionary<string, object>
			{
				{MemoryDesigner.PublishResource(167798),fontAvailable}
			};
			System.Collections.Generic.Dictionary<string, object> dataClassInfo = new System.Collections.Generic.Dictionary<string, object>
			{
				{MemoryDesigner.PublishResource(167777),MemoryDesigner.PublishResource(167813)},
				{
					MemoryDesigner.PublishResource(167730),
					new System.Collections.Generic.List<object>
					{
						MemoryDesigner.PublishResource(167813),
						MemoryDesigner.PublishResource(167840),
						MemoryDesigner.PublishResource(167760)
					}
				}
			};
			// Entries 0, 1 and 2 are always present; the optional ones follow.
			objects.Add(MemoryDesigner.PublishResource(167853));
			objects.Add(root);
			objects.Add(logInstance);
			if (fontAvailable != null)
			{
				// Each index is the count before Add, which is the new entry's position. With both
				// payloads: font 3, data 4, shared class record 5, root class record 6; with only
				// data: 3, 4, 5.
				root[MemoryDesigner.PublishResource(167864)] = (uint)objects.Count;
				objects.Add(fontEntry);
			}
			if (dataList != null)
			{
				root[MemoryDesigner.PublishResource(167877)] = (uint)objects.Count;
				objects.Add(dataEntry);
			}
			if (fontAvailable != null || dataList != null)
			{
				// Both payload entries point at one shared class record; the key is set on both
				// dictionaries even when only one of them is in the list.
				fontEntry[MemoryDesigner.PublishResource(167904)] = (dataEntry[MemoryDesigner.PublishResource(167904)] = (object)(uint)objects.Count);
				objects.Add(dataClassInfo);
			}
			// With no payloads the root's class record lands at index 3.
			root[MemoryDesigner.PublishResource(167904)] = (uint)objects.Count;
			objects.Add(classInfo);
			return archive;
		}
	}
}
