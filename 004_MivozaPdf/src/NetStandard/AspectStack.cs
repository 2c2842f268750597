/*
 * Parses a box whose type code LineStack names ColourSpecificationBox. The base constructor reads
 * the common header, then TestDialog reads the first 11 payload bytes. Depending on the method
 * byte, it sets DisableDisk from a numeric code or copies the following raw bytes into
 * DisconnectMenuItem. A property that the chosen branch does not set keeps its default value.
 */
namespace Mivoza.Pdf.NetStandard {
    internal sealed class AspectStack : LineService {
        
        static AspectStack() {
            // pathAvailable is a single static field in LineService. Every subclass's static
            // constructor assigns its own code to it.
            pathAvailable = 1668246642;
        }
        
        internal AspectStack(AssistantAttribute handler, int syncObjectLength) : base(handler, syncObjectLength) {
            TestDialog();
        }
        internal ReferenceSet RemoveForm { get; private set; }
        internal ActionProvider DisableDisk { get; private set; }
        internal byte[] DisconnectMenuItem { get; private set; }
        private void TestDialog() {
            
            var buffer = new byte[256];
            
            // firstReason is the payload start, just past the 8-byte header that LineService
            // reads.
            nextTimer.DisposeConfig(firstReason);
            nextTimer.RemoveAspect(buffer, 0, 11);

            var method = buffer[0];
            switch (method) {
                case 1:
                    RemoveForm = ReferenceSet.syncObjectLength;
                    // Codes 16, 17, 18 and 20 map to distinct ActionProvider values. Any other
                    // code falls to ActionProvider.nextAddress.
                    var colourSpace = ToolbarEventArgs.RegisterXmlFile(buffer, 3);
                    switch (colourSpace) {
                        case 16:
                            DisableDisk = ActionProvider.handler;
                            break;
                        case 17:
                            DisableDisk = ActionProvider.syncObjectLength;
                            break;
                        case 18:
                            DisableDisk = ActionProvider.firstName;
                            break;
                        case 20:
                            DisableDisk = ActionProvider.uriCollection;
                            break;
                        default:
                            DisableDisk = ActionProvider.nextAddress;
                            break;
                    }

                    break;
                case 2:
                    RemoveForm = ReferenceSet.handler;
                    var lastPath = ToolbarEventArgs.RegisterXmlFile(buffer, 3);
                    // A negative byte count is rejected. When the header's length field is
                    // nonzero, the count must also fit in the payload after its 3 leading bytes.
                    // When the length field is 0, only the sign is checked.
                    if (lastPath < 0 || (address != 0 && lastPath > lastData - firstReason - 3)) {
                        throw new System.Exception();
                    }
                    DisconnectMenuItem = new byte[lastPath];
                    // Reading restarts at payload offset 3, the same place the 4-byte count was
                    // taken from.
                    nextTimer.DisposeConfig(firstReason + 3);
                    nextTimer.RemoveAspect(DisconnectMenuItem, 0, lastPath);
                    break;
                default:
                    break;
            }
        }
    }
}
