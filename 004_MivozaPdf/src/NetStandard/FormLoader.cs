/*
 * Parses a box LineStack names ComponentMappingBox as a list of 4-byte records. The records are
 * kept as raw byte arrays and decoded on demand: a 16-bit field through PrintDockingPane, and two
 * single bytes through ListProcess and DisposeConfig.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {
    internal sealed class FormLoader : LineService {
        private readonly List<object> nextAddress = new List<object>(10);

        static FormLoader() {
            pathAvailable = 1668112752;
        }

        internal FormLoader(AssistantAttribute handler, int syncObjectLength) : base(handler, syncObjectLength) {
            TestDialog();
        }

        internal int RegisterComponent { get; private set; }
        internal int PrintDockingPane(int handler) {
            return ToolbarEventArgs.RegisterGroup((byte[]) nextAddress[handler], 0) & 65535;
        }

        internal short ListProcess(int handler) {
            return (short) (((byte[]) nextAddress[handler])[2] & 255);
        }

        internal short DisposeConfig(int handler) {
            return (short) (((byte[]) nextAddress[handler])[3] & 255);
        }

        internal void TestDialog() {
            // The record count is the payload length divided by 4, rounded down. For example, a
            // 20-byte box has 12 payload bytes and 3 records.
            RegisterComponent = (lastData - firstReason) / 4;
            nextTimer.DisposeConfig(firstReason);
            for (var syncObjectLength = firstReason; syncObjectLength < lastData; syncObjectLength += 4) {
                var componentTypes = new byte[4];
                nextTimer.RemoveAspect(componentTypes, 0, 4);
                nextAddress.Add(componentTypes);
            }
        }
    }
}
