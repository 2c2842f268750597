/*
 * Parses a box LineStack names ChannelDefinitionBox. It holds a 16-bit count followed by that many
 * 6-byte entries, each of three 16-bit fields. Each entry is kept as an int[3] keyed by its first
 * field. RebuildPane and ListDialog look entries up by first field, while SortComponent searches
 * by third field.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {
	internal sealed class CommandOptions : LineService {
		
		/// <summary>
		/// Maps the first field to the whole entry. A repeated first field replaces the earlier
		/// entry.
		/// </summary>
		private readonly Dictionary<Object, Object> handler = new Dictionary<Object, Object>();
		
		private int syncObjectLength;
		
		static CommandOptions() {
			pathAvailable = 1667523942;
		}
		
		internal CommandOptions(AssistantAttribute handler, int syncObjectLength) : base(handler, syncObjectLength) {
			TestDialog();
		}
		
		internal int ResolvePciture {
			get => syncObjectLength;
            private set => syncObjectLength = value;
        }

        /// <summary>
        /// Searches linearly for an entry whose third field equals handler and returns that entry's
        /// first field. If none matches, the input comes back unchanged: with no entry whose third
        /// field is 2, the result is 2.
        /// </summary>
        internal int SortComponent(int handler) {
			
			var keys = (System.Collections.IEnumerator) this.handler.Keys.GetEnumerator();
			
			while (keys.MoveNext()) {
				var entry = (int[]) this.handler[keys.Current];
				if (handler == ListDialog(entry)) {
					return SortComponent(entry);
				}
			}
			
			return handler;
		}
		
		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException when no entry has this first field.
		/// ListDialog behaves the same way.
		/// </summary>
		internal int RebuildPane(int handler) {
			return RebuildPane((int[]) this.handler[handler]);
		}
		
		internal int ListDialog(int handler) {
			return ListDialog((int[]) this.handler[handler]);
		}
		
		private void TestDialog() {
			var buffer = new byte[8];
			nextTimer.DisposeConfig(firstReason);
			nextTimer.RemoveAspect(buffer, 0, 2);
			// Only the low 16 bits of the count are kept.
			ResolvePciture = ToolbarEventArgs.RegisterGroup(buffer, 0) & 65535;
			var buffer_offset = firstReason + 2;
			nextTimer.DisposeConfig(buffer_offset);
			var syncObjectLength = 0;
			while (syncObjectLength < ResolvePciture) {
				// The 6-byte buffer is reused for every entry. Its three fields are copied into a
				// new array before the next read.
				nextTimer.RemoveAspect(buffer, 0, 6);
				var entry = new[] {SortComponent(buffer), RebuildPane(buffer), ListDialog(buffer)};
				handler[entry[0]] = entry;
				syncObjectLength += 1;
			}
		}
		
		private static int SortComponent(byte[] handler) {
			return ToolbarEventArgs.RegisterGroup(handler, 0);
		}
		
		private static int RebuildPane(byte[] handler) {
			return ToolbarEventArgs.RegisterGroup(handler, 2);
		}
		
		private static int ListDialog(byte[] handler) {
			return ToolbarEventArgs.RegisterGroup(handler, 4);
		}
		
		private static int SortComponent(int[] handler) {
			return handler[0];
		}
		
		private static int RebuildPane(int[] handler) {
			return handler[1];
		}
		
		private static int ListDialog(int[] handler) {
			return handler[2];
		}
		
	}
}
