/*
 * Base class for box parsers. The constructor reads an 8-byte header at the given offset through
 * nextTimer and records three offsets: the box start, the payload start 8 bytes in, and the end.
 * Each subclass constructor then parses the payload. LineStack maps four-byte type codes to
 * readable box names for UpdateCondition.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {

	internal abstract class LineService {
		
		/// <summary>
		/// Box length from the first four header bytes. It includes the header, since lastData =
		/// start + address.
		/// </summary>
		internal int address;
		internal int lastData;
		internal int messageMap;
		/// <summary>
		/// Payload start, always messageMap + 8.
		/// </summary>
		internal int firstReason;
		internal AssistantAttribute nextTimer;
		
		protected LineService(AssistantAttribute handler, int syncObjectLength) {
			
			var buffer = new byte[16];
			
			nextTimer = handler;
			
			messageMap = syncObjectLength;
			
			nextTimer.DisposeConfig(messageMap);
			
			nextTimer.RemoveAspect(buffer, 0, 8);
			
			firstReason = syncObjectLength + 8;
			
			address = ToolbarEventArgs.RegisterXmlFile(buffer, 0);
			
			lastData = syncObjectLength + address;
			
			// A length field of 1 is rejected.
			if (address == 1) {
				throw new System.Exception();
			}
			
		}
		
		internal static readonly String propStoreHeader = Environment.NewLine;
		/// <summary>
		/// A single static field for all subclasses. Each subclass's static constructor assigns its
		/// own type code here, so the value reflects whichever ran last.
		/// </summary>
		internal static int pathAvailable;
		
		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException for a code not registered in
		/// LineStack.
		/// </summary>
		internal static String UpdateCondition(int handler) {
			return LineStack.CheckActivator(handler);
		}
		
		internal virtual String UpdateCondition() {
			return LineStack.CheckActivator(pathAvailable);
		}
		
		/// <summary>
		/// Inherits from Dictionary but keeps its names in a separate static dictionary, filled
		/// once by the static constructor; instances hold nothing.
		/// </summary>
		protected internal class LineStack : Dictionary<Object, Object> {
			
			private static readonly Dictionary<Object, Object> handler;
			static LineStack() {
				
				handler = new Dictionary<Object, Object>();
				
				ReduceTreeNode(1651532643, "BitsPerComponentBox");
				ReduceTreeNode(1919251299, "CaptureResolutionBox");
				ReduceTreeNode(1667523942, "ChannelDefinitionBox");
				ReduceTreeNode(1668246642, "ColourSpecificationBox");
				ReduceTreeNode(1668112752, "ComponentMappingBox");
				ReduceTreeNode(1785737827, "ContiguousCodestreamBox");
				ReduceTreeNode(1919251300, "DefaultDisplayResolutionBox");
				ReduceTreeNode(1718909296, "FileTypeBox");
				ReduceTreeNode(1768449138, "ImageHeaderBox");
				ReduceTreeNode(1685074537, "IntellectualPropertyBox");
				ReduceTreeNode(1785737832, "Jp2HeaderBox");
				ReduceTreeNode(1783636000, "Jp2SignatureBox");
				ReduceTreeNode(1885564018, "PaletteBox");
				ReduceTreeNode(1919251232, "ResolutionBox");
				ReduceTreeNode(1970433056, "UrlBox");
				ReduceTreeNode(1970628964, "UuidBox");
				ReduceTreeNode(1969843814, "UuidInfoBox");
				ReduceTreeNode(1969451892, "UuidListBox");
				ReduceTreeNode(2020437024, "XmlBox");
			}
			
			public LineStack() {
			}
			
			internal static String CheckActivator(int handler) {
				return (String) LineStack.handler[handler];
			}
			
			private static void ReduceTreeNode(int handler, String syncObjectLength) {
				LineStack.handler[handler] = syncObjectLength;
			}
		}
	}
}
