/*
 * Builds DriveTree objects, each an array of PathQueue entries plus a count, by decoding a byte
 * segment described by a TextFileList. RemoveAddin is the entry point. It reads a 16-bit flag word
 * and the fields after it into a MenuItemToken, and merges the trees of looked-up TextFileList
 * objects with OpenPane, ExtractDomain and DeployContext. It then calls ShowControl to decode the
 * new entries and pick the exported ones. The result is stored in nextLine.activeLock. RemoveAddin
 * returns 0 on success and -1 on any rejected input. ShowControl reads either through ViewService
 * or through FunctionLayout and ControlProvider objects over a ResourceSettings stream, chosen by
 * the token's currentAddress flag.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;

    using Mivoza.Pdf.Core;

    internal class DriveTree
    {
        /// <summary>
        /// Number of entries the tree holds. DeleteQueue sets it to the array length; ShowControl
        /// also sets it on treeNodes[0].
        /// </summary>
        internal int currentAddress;

        internal PathQueue[] nextLine;

        public DriveTree()
        {

        }

        /// <summary>
        /// Allocates nextLine empty slots and sets the count to the same value; a negative size
        /// throws.
        /// </summary>
        internal static DriveTree DeleteQueue(MenuItemConverter currentAddress, int nextLine)
        {
            return new DriveTree() { nextLine = new PathQueue[nextLine], currentAddress = nextLine };
        }

        /// <summary>
        /// Returns null for a null tree, otherwise the entry at the index. The index must be below
        /// the array length: a uint too large for int becomes negative after the cast and throws.
        /// </summary>
        internal static PathQueue HideStream(DriveTree currentAddress, uint nextLine)
        {
            if (currentAddress == null)
            {
                return null;
            }
            return currentAddress.nextLine[(int)nextLine];
        }

        /// <summary>
        /// Counts the looked-up TextFileList objects whose nextLine has zero in its low six bits;
        /// lookups that return null are skipped. ExtractDomain sizes its array with this count, so
        /// both methods must use the same test.
        /// </summary>
        internal static int OpenPane(MenuItemConverter currentAddress, TextFileList nextLine)
        {
            int valuesInstance;
            int syncObjectToken = 0;
            TextFileList splitQueue = null;
            for (valuesInstance = 0; valuesInstance < nextLine.valuesInstance; valuesInstance++)
            {
                splitQueue = TextFileList.RemoveAddin(currentAddress, nextLine.syncObjectToken[valuesInstance]);
                if ((splitQueue != null) && ((splitQueue.nextLine & 0x3F) == 0))
                {
                    syncObjectToken++;
                }
            }
            return syncObjectToken;
        }

        /// <summary>
        /// Collects, in lookup order, the DriveTree stored in activeLock of each TextFileList that
        /// passes the same test as OpenPane; RemoveAddin stores that tree there after a successful
        /// decode.
        /// </summary>
        internal static DriveTree[] ExtractDomain(MenuItemConverter currentAddress, TextFileList nextLine)
        {
            int valuesInstance;
            TextFileList splitQueue;
            DriveTree[] filterEnabled = new DriveTree[OpenPane(currentAddress, nextLine)];
            int wrapperAvailable = 0;
            for (valuesInstance = 0; valuesInstance < nextLine.valuesInstance; valuesInstance++)
            {
                splitQueue = TextFileList.RemoveAddin(currentAddress, nextLine.syncObjectToken[valuesInstance]);
                if ((splitQueue != null) && ((splitQueue.nextLine & 0x3F) == 0))
                {
                    filterEnabled[wrapperAvailable++] = (DriveTree)splitQueue.activeLock;
                }
            }
            return filterEnabled;
        }

        /// <summary>
        /// Concatenates the first nextLine trees into one new tree. It first sums their counts and
        /// allocates, then copies each tree's first currentAddress entries in order. Counts 3 and 2
        /// give a tree of 5 holding a0 a1 a2 b0 b1.
        /// </summary>
        internal static DriveTree DeployContext(MenuItemConverter currentAddress, int nextLine, DriveTree[] userDataSet)
        {
            int lineLength;
            int keywordsSet, generatorCollection;
            DriveTree previousWindow = null;
            generatorCollection = 0;
            lineLength = 0;
            while (lineLength < nextLine)
            {
                generatorCollection += userDataSet[lineLength].currentAddress;
                lineLength++;
            }
            previousWindow = DeleteQueue(currentAddress, generatorCollection);
            if (previousWindow != null)
            {
                keywordsSet = 0;
                lineLength = 0;
                while (lineLength < nextLine)
                {
                    generatorCollection = 0;
                    while (generatorCollection < userDataSet[lineLength].currentAddress)
                    {
                        previousWindow.nextLine[keywordsSet++] = userDataSet[lineLength].nextLine[generatorCollection];
                        generatorCollection++;
                    }
                    lineLength++;
                }
            }
            return previousWindow;
        }

        /// <summary>
        /// Decodes userDataSet.valuesInstance new entries from messageHeader, starting at offset
        /// valuesInstance, into ground. It then builds the returned tree of exported entries from
        /// the referred entries in userDataSet.messageHeader followed by the new ones. Any rejected
        /// value makes it return null.
        /// </summary>
        internal static DriveTree ShowControl(MenuItemConverter currentAddress, TextFileList nextLine, MenuItemToken userDataSet, byte[] messageHeader, int valuesInstance, int syncObjectToken, byte[] activeLock, byte[] filterEnabled)
        {
            DriveTree ground, item;
            int valueMask, nodeCount, enabledValue;
            uint index;
            int level, disableParent;
            uint count;
            uint[] filterCount = null;
            int converter = 0;
            byte[] messageCookie = null;
            AddinResolver restartNow = null;
            BuilderCollection nextToLine = null;
            ResourceSettings serverCapabilities = null;
            ControlProvider checkNode = null;
            ControlProvider variableAvailable = null;
            ControlProvider item2 = null;
            ControlProvider nameHandle = null;
            EditorProvider keywordsHandle = null;
            ControlProvider unexpected = null;
            ControlProvider chunk = null;
            int valueLow = 0;
            DriveTree[] treeNodes = null;
            int multiPaneCount = 1;
            ActivatorList itemList = null;
            valueMask = 0;
            index = 0;
            messageCookie = messageHeader;
            // With token.currentAddress false, values come from a ResourceSettings stream over the
            // segment bytes, read with separate ControlProvider contexts. When it is true, values
            // come through an AddinResolver reader and BuilderCollection tables from ViewService.
            if (!userDataSet.currentAddress)
            {
                serverCapabilities = DomainResolver.DeleteQueue(messageCookie, valuesInstance);
                checkNode = new ControlProvider();
                variableAvailable = new ControlProvider();
                item2 = new ControlProvider();
                nameHandle = new ControlProvider();
                if (userDataSet.nextLine)
                {
                    // converter becomes the smallest bit count with 2^converter >= the total of
                    // referred and new entries. 5 referred plus 10 new gives 15, and the loop
                    // stops at 4 because 16 >= 15.
                    nodeCount = (int)(userDataSet.messageHeader.currentAddress + userDataSet.valuesInstance);
                    converter = 0;
                    while ((1 << converter) < nodeCount)
                    {
                        converter++;
                    }
                    keywordsHandle = WindowScope.SaveReference(converter);
                    unexpected = new ControlProvider();
                    chunk = new ControlProvider();
                }
            }
            else
            {
                restartNow = ViewService.CloneToolbar(messageCookie, valuesInstance);
                nextToLine = ViewService.RemoveServer(ViewService.managerCount);
                if (!userDataSet.nextLine)
                {
                    filterCount = new uint[userDataSet.valuesInstance];
                }
            }
            // One slot for each new entry; slots are filled by index as entries are decoded.
            ground = DeleteQueue(currentAddress, (int)userDataSet.valuesInstance);
            // Each pass of the outer loop reads one delta into valueMask, which every entry of
            // this group uses as its second PathQueue size. The inner loop then reads per-entry
            // deltas into level until the reader signals the end of the group with valueLow == 1.
            while (index < userDataSet.valuesInstance)
            {
                nodeCount = 0;
                enabledValue = 0;
                if (userDataSet.currentAddress)
                {
                    nodeCount = ViewService.HideNode(restartNow, userDataSet.activeLock, ref valueLow);
                }
                else
                {
                    valueLow = FunctionLayout.SaveReference(checkNode, serverCapabilities, ref nodeCount);
                }
                valueMask += nodeCount;
                level = 0;
                disableParent = 0;
                // First index of this group, kept so the shared block decoded after the loop can
                // be cut back into these entries.
                count = index;
                // A running total below zero cannot describe a valid size, so the whole decode is
                // rejected.
                if (valueMask < 0)
                {
                    return null;
                }
                while (true)
                {
                    if (index > userDataSet.valuesInstance)
                    {
                        break;
                    }
                    if (userDataSet.currentAddress)
                    {
                        enabledValue = ViewService.HideNode(restartNow, userDataSet.filterEnabled, ref valueLow);
                    }
                    else
                    {
                        valueLow = FunctionLayout.SaveReference(variableAvailable, serverCapabilities, ref enabledValue);
                    }
                    if (valueLow == 1)
                    {
                        break;
                    }
                    // All new entries are already decoded but no end signal arrived, so the data
                    // is rejected.
                    if (index >= userDataSet.valuesInstance)
                    {
                        return null;
                    }
                    level += enabledValue;
                    // disableParent sums the levels of every entry in the group. It becomes the
                    // first size of the shared block on the ViewService path without nextLine.
                    disableParent += level;
                    if (level < 0)
                    {
                        return null;
                    }
                    // Entries are decoded one at a time except on the ViewService path without
                    // nextLine; that path only records levels here and decodes the whole group as
                    // one block after the loop.
                    if ((!userDataSet.currentAddress) || (userDataSet.nextLine))
                    {
                        if (!userDataSet.nextLine)
                        {
                            ImageManager wrapperCount = new ImageManager();
                            wrapperCount.currentAddress = false;
                            wrapperCount.nextLine = userDataSet.parentManager;
                            wrapperCount.userDataSet = false;
                            wrapperCount.messageHeader = false;
                            // Copies 8 parameter bytes when parentManager is 0 and 2 otherwise,
                            // the same count RemoveAddin read from the segment.
                            int lineLength = (userDataSet.parentManager == 0) ? 8 : 2;
                            System.Buffer.BlockCopy(userDataSet.variableAvailable, 0, wrapperCount.valuesInstance, 0, lineLength);
                            PathQueue management = PathQueue.OpenPane(currentAddress, level, valueMask);
                            valueLow = PcitureEventArgs.AddDockingPane(currentAddress, nextLine, wrapperCount, serverCapabilities, management, activeLock);
                            ground.nextLine[index] = management;
                        }
                        else
                        {
                            // Reads this entry's count. A read error, or a count of zero or below,
                            // rejects the data.
                            uint unparsed = 0;
                            if (userDataSet.currentAddress)
                            {
                                unparsed = (uint)ViewService.HideNode(restartNow, userDataSet.lineLength, ref valueLow);
                            }
                            else
                            {
                                int editorProvider = (int)unparsed;
                                valueLow = FunctionLayout.SaveReference(nameHandle, serverCapabilities, ref editorProvider);
                                unparsed = (uint)editorProvider;
                            }
                            if (valueLow != 0 || (int)unparsed <= 0)
                            {
                                return null;
                            }
                            // A count above one decodes the entry through StoreList.SaveReference
                            // with the shared itemList and the combined tree. A count of exactly
                            // one builds it from a single earlier entry through
                            // ControlType.OpenPane.
                            if (unparsed > 1)
                            {
                                // Built once, on the first entry with a count above one, and
                                // reused afterwards. treeNodes[0] starts with the referred
                                // entries, and each new entry is added after them so later entries
                                // can use earlier new ones.
                                if (itemList == null)
                                {
                                    treeNodes = new DriveTree[multiPaneCount];
                                    treeNodes[0] = DeleteQueue(currentAddress, (int)(userDataSet.userDataSet + userDataSet.valuesInstance));
                                    if (treeNodes[0] == null)
                                    {
                                        return null;
                                    }
                                    treeNodes[0].currentAddress = (int)(userDataSet.userDataSet + userDataSet.valuesInstance);
                                    for (int copyIndex = 0; copyIndex < userDataSet.userDataSet; copyIndex++)
                                    {
                                        treeNodes[0].nextLine[copyIndex] = userDataSet.messageHeader.nextLine[copyIndex];
                                    }
                                    itemList = new ActivatorList();
                                    if (!userDataSet.currentAddress)
                                    {
                                        itemList.outputEnabled = new ControlProvider();
                                        itemList.sessionList = new ControlProvider();
                                        itemList.generatorID = new ControlProvider();
                                        itemList.lineList = new ControlProvider();
                                        converter = 0;
                                        // Same bit-count rule as above, applied to the combined
                                        // number of referred and new entries.
                                        while ((1 << converter) < (int)(userDataSet.userDataSet + userDataSet.valuesInstance))
                                        {
                                            converter++;
                                        }
                                        itemList.activeLine = WindowScope.SaveReference(converter);
                                        itemList.nextTimer = new ControlProvider();
                                        itemList.containerPosition = new ControlProvider();
                                        itemList.valuesHeader = new ControlProvider();
                                        itemList.handlerHeader = new ControlProvider();
                                        itemList.rootPropStore = new ControlProvider();
                                    }
                                    else
                                    {
                                        itemList.parentManager = ViewService.RemoveServer(ViewService.variableAvailable);
                                        itemList.variableAvailable = ViewService.RemoveServer(ViewService.nameHandle);
                                        itemList.keywordsSet = ViewService.RemoveServer(ViewService.lineList);
                                        itemList.generatorCollection = ViewService.RemoveServer(ViewService.managerCount);
                                        itemList.previousWindow = ViewService.RemoveServer(ViewService.managerCount);
                                        itemList.nameHandle = ViewService.RemoveServer(ViewService.managerCount);
                                        itemList.keywordsHandle = ViewService.RemoveServer(ViewService.managerCount);
                                    }
                                    itemList.currentAddress = userDataSet.currentAddress;
                                    itemList.nextLine = true;
                                    itemList.lineLength = 1;
                                    itemList.userDataSet = false;
                                    itemList.messageHeader = MenuType.currentAddress;
                                    itemList.valuesInstance = false;
                                    itemList.syncObjectToken = ServerConverter.nextLine;
                                    itemList.activeLock = 0;
                                    itemList.wrapperCount = userDataSet.keywordsSet;
                                }
                                itemList.filterEnabled = unparsed;
                                PathQueue nextTimer = PathQueue.OpenPane(currentAddress, level, valueMask);
                                if (nextTimer == null)
                                {
                                    return null;
                                }
                                StoreList.SaveReference(currentAddress, nextLine, itemList, treeNodes, multiPaneCount, nextTimer, messageHeader, valuesInstance, syncObjectToken, filterEnabled, serverCapabilities, null);
                                ground.nextLine[index] = nextTimer;
                                // Also stored in the combined tree at userDataSet + index, after
                                // all referred entries, so a number can name both old and new
                                // entries.
                                treeNodes[0].nextLine[userDataSet.userDataSet + index] = ground.nextLine[index];
                            }
                            else
                            {
                                QueueSettings generatorID = new QueueSettings();
                                uint addGenerator = 0;
                                int addMethod = 0;
                                int generatorContainer = 0;
                                // Number of referred entries. An index below it picks a referred
                                // entry; a higher index picks a new entry from ground.
                                long destLine2 = (long)(userDataSet.messageHeader.currentAddress);
                                if (userDataSet.currentAddress)
                                {
                                    addGenerator = (uint)ViewService.AddPath(restartNow, converter);
                                    addMethod = ViewService.HideNode(restartNow, nextToLine, ref valueLow);
                                    generatorContainer = ViewService.HideNode(restartNow, nextToLine, ref valueLow);
                                }
                                else
                                {
                                    int destLine = (int)addGenerator;
                                    valueLow = WindowScope.LoadAction(keywordsHandle, serverCapabilities, ref destLine);
                                    addGenerator = (uint)destLine;
                                    valueLow = FunctionLayout.SaveReference(unexpected, serverCapabilities, ref addMethod);
                                    valueLow = FunctionLayout.SaveReference(chunk, serverCapabilities, ref generatorContainer);
                                }
                                // An index may only name a referred entry or a new entry already
                                // decoded, so it must be below destLine2 + index. With 4 referred
                                // entries at index 2, the allowed values are 0 to 5.
                                if (addGenerator >= destLine2 + index)
                                {
                                    return null;
                                }
                                PathQueue item2Container = PathQueue.OpenPane(currentAddress, level, valueMask);
                                generatorID.currentAddress = userDataSet.keywordsSet;
                                generatorID.nextLine = (addGenerator < destLine2) ? userDataSet.messageHeader.nextLine[addGenerator] : ground.nextLine[addGenerator - destLine2];
                                generatorID.userDataSet = addMethod;
                                generatorID.messageHeader = generatorContainer;
                                generatorID.valuesInstance = false;
                                // Four parameter bytes from the token are copied into the settings
                                // passed to ControlType.OpenPane.
                                System.Buffer.BlockCopy(userDataSet.generatorCollection, 0, generatorID.syncObjectToken, 0, 4);
                                int outputEnabled = ControlType.OpenPane(currentAddress, nextLine, generatorID, serverCapabilities, item2Container, filterEnabled);
                                ground.nextLine[index] = item2Container;
                            }
                        }
                    }
                    // Records each entry's level so the shared block can be split after the group
                    // ends.
                    if ((userDataSet.currentAddress) && (!userDataSet.nextLine))
                    {
                        filterCount[index] = (uint)level;
                    }
                    index++;
                }
                if ((userDataSet.currentAddress) && (!userDataSet.nextLine))
                {
                    // Reads the byte size of the group's block. Zero means the block is stored as
                    // raw rows; a positive value means ProjectProvider.ShowGroup decodes it. A
                    // read error or a negative size rejects the data.
                    nodeCount = ViewService.HideNode(restartNow, userDataSet.wrapperAvailable, ref valueLow);
                    if (valueLow != 0 || nodeCount < 0)
                    {
                        return null;
                    }
                    ViewService.DetachConnection(restartNow);
                    PathQueue collective = PathQueue.OpenPane(currentAddress, disableParent, valueMask);
                    if (collective == null)
                    {
                        return null;
                    }
                    if (nodeCount == 0)
                    {
                        messageCookie = messageHeader;
                        int pos = ViewService.ReplaceActivity(restartNow);
                        // Row size in bytes is the bit width rounded up to whole bytes. A width of
                        // 13 gives 13 >> 3 = 1, plus 1 for the remaining 5 bits, so 2 bytes.
                        int rowBytes = collective.currentAddress >> 3;
                        if ((collective.currentAddress & 7) != 0)
                        {
                            rowBytes++;
                        }
                        byte[] partialBlock = collective.messageHeader;
                        int destOffset = 0;
                        // Bytes consumed by the raw rows, passed to FreeDisk below. Each of the
                        // collective.nextLine rows is copied from the input, moving the source by
                        // rowBytes and the destination by collective.userDataSet.
                        nodeCount = collective.nextLine * rowBytes;
                        for (int scan = 0; scan < collective.nextLine; scan++)
                        {
                            System.Buffer.BlockCopy(messageCookie, pos, partialBlock, destOffset, rowBytes);
                            destOffset += collective.userDataSet;
                            pos += rowBytes;
                        }
                    }
                    else
                    {
                        ImageManager nextTimer = new ImageManager();
                        nextTimer.currentAddress = true;
                        valueLow = ProjectProvider.ShowGroup(currentAddress, nextLine, nextTimer, messageCookie, ViewService.ReplaceActivity(restartNow), nodeCount, collective);
                        if (valueLow != 0)
                        {
                            return null;
                        }
                    }
                    ViewService.FreeDisk(restartNow, nodeCount);
                    int offset = 0;
                    // Splits the block into this group's entries. Each entry gets a PathQueue of
                    // its own level and copies from the block at -offset, where offset is the sum
                    // of the earlier levels. Levels 3 and 5 take their pieces at offsets 0 and 3.
                    for (int scan = (int)(count); scan < index; scan++)
                    {
                        PathQueue nextTimer = PathQueue.OpenPane(currentAddress, (int)filterCount[scan], valueMask);
                        PathQueue.ShowControl(currentAddress, nextTimer, collective, -offset, 0, MenuType.valuesInstance);
                        offset += (int)filterCount[scan];
                        ground.nextLine[scan] = nextTimer;
                    }
                }
            }
            if (itemList != null)
            {
                itemList = null;
            }
            // The result has one slot for each exported entry, userDataSet.syncObjectToken of
            // them.
            item = DeleteQueue(currentAddress, (int)userDataSet.syncObjectToken);
            int originalCount = 0;
            int itemOut = 0;
            int product;
            bool exportFlag = false;
            int runLength = 0;
            // Number of referred entries, or 0 when there are none.
            int mask = userDataSet.messageHeader == null ? 0 : userDataSet.messageHeader.currentAddress;
            // Export flags come as alternating run lengths over the referred entries followed by
            // the new ones: the first run is skipped, the next exported, and so on. Runs 2 and 3
            // skip entries 0 and 1 and export entries 2, 3 and 4.
            while (itemOut < userDataSet.syncObjectToken)
            {
                if (userDataSet.currentAddress)
                {
                    // On the ViewService path no runs are read. The first pass skips 0 entries,
                    // and the second exports the first syncObjectToken entries in one run.
                    runLength = exportFlag ? (int)userDataSet.syncObjectToken : 0;
                }
                else
                {
                    valueLow = FunctionLayout.SaveReference(item2, serverCapabilities, ref runLength);
                }
                // A negative run, a run that passes the total of referred and new entries, or an
                // export run longer than the slots left makes the result null.
                if (runLength < 0 || (long)originalCount + runLength > (long)mask + userDataSet.valuesInstance || (exportFlag && runLength > (long)userDataSet.syncObjectToken - itemOut))
                {
                    item = null;
                    break;
                }
                for (product = 0; product < runLength; product++)
                {
                    if (exportFlag)
                    {
                        // Same index split as above: positions below mask are referred entries,
                        // and the rest are new entries from ground.
                        item.nextLine[itemOut++] = originalCount < mask ? userDataSet.messageHeader.nextLine[originalCount] : ground.nextLine[originalCount - mask];
                    }
                    originalCount++;
                }
                exportFlag = !exportFlag;
            }
            return item;
        }

        internal static int RemoveAddin(MenuItemConverter currentAddress, TextFileList nextLine, byte[] userDataSet, int messageHeader)
        {
            MenuItemToken userRequestedDir = new MenuItemToken();
            ushort valuesInstance;
            int syncObjectToken, numberRead;
            int converter = messageHeader;
            byte[] chunkSearch = null;
            byte[] bytesCounted = null;
            int addinResolver = 0;
            PluginTable workingStream = null;
            // A segment shorter than 10 bytes cannot hold the 2-byte flag word and the two 4-byte
            // counts, so it is rejected.
            if (nextLine.messageHeader < 10)
            {
                return -1;
            }
            // The flag word at the segment start. Bit 0, bit 1, bits 10-11 and bit 12 set the
            // token's flags.
            valuesInstance = (ushort)FunctionEditor.DeleteQueue(userDataSet, messageHeader);
            userRequestedDir.currentAddress = ((valuesInstance & 0x0001) != 0);
            userRequestedDir.nextLine = (((valuesInstance >> 1) & 0x0001) != 0);
            userRequestedDir.parentManager = ((valuesInstance >> 10) & 0x0003);
            userRequestedDir.keywordsSet = (((valuesInstance >> 12) & 0x0001) != 0);
            userRequestedDir.activeLock = null;
            userRequestedDir.filterEnabled = null;
            userRequestedDir.wrapperAvailable = null;
            userRequestedDir.lineLength = null;
            // With bit 0 set, bits 2-3 and bits 4-5 each pick a built-in ViewService table (values
            // 0 and 1) or the next custom table from CheckMenuItem (value 3); value 2 rejects the
            // segment. Bits 6 and 7 each choose between the next custom table and a built-in one.
            if (userRequestedDir.currentAddress)
            {
                switch ((valuesInstance & 0x000C) >> 2)
                {
                    case 0:
                        userRequestedDir.activeLock = ViewService.RemoveServer(ViewService.filterEnabled);
                        break;
                    case 1:
                        userRequestedDir.activeLock = ViewService.RemoveServer(ViewService.lineLength);
                        break;
                    case 3:
                        workingStream = ViewService.CheckMenuItem(currentAddress, nextLine, addinResolver);
                        if (workingStream == null)
                        {
                            return -1;
                        }
                        userRequestedDir.activeLock = ViewService.RemoveServer(workingStream);
                        // Counts the custom tables used so far, so each later use takes the next
                        // one in order.
                        addinResolver++;
                        break;
                    default:
                        return -1;
                }
                switch ((valuesInstance & 0x0030) >> 4)
                {
                    case 0:
                        userRequestedDir.filterEnabled = ViewService.RemoveServer(ViewService.messageHeader);
                        break;
                    case 1:
                        userRequestedDir.filterEnabled = ViewService.RemoveServer(ViewService.syncObjectToken);
                        break;
                    case 3:
                        workingStream = ViewService.CheckMenuItem(currentAddress, nextLine, addinResolver);
                        if (workingStream == null)
                        {
                            return -1;
                        }
                        userRequestedDir.filterEnabled = ViewService.RemoveServer(workingStream);
                        addinResolver++;
                        break;
                    default:
                        return -1;
                }
                if ((valuesInstance & 0x0040) != 0)
                {
                    workingStream = ViewService.CheckMenuItem(currentAddress, nextLine, addinResolver);
                    if (workingStream == null)
                    {
                        return -1;
                    }
                    userRequestedDir.wrapperAvailable = ViewService.RemoveServer(workingStream);
                    addinResolver++;
                }
                else
                {
                    userRequestedDir.wrapperAvailable = ViewService.RemoveServer(ViewService.nextLine);
                }
                if ((valuesInstance & 0x0080) != 0)
                {
                    workingStream = ViewService.CheckMenuItem(currentAddress, nextLine, addinResolver);
                    if (workingStream == null)
                    {
                        return -1;
                    }
                    userRequestedDir.lineLength = ViewService.RemoveServer(workingStream);
                    addinResolver++;
                }
                else
                {
                    userRequestedDir.lineLength = ViewService.RemoveServer(ViewService.nextLine);
                }
            }
            // Parameter bytes after the flag word: none on the ViewService path, otherwise 8 when
            // parentManager is 0 and 2 when it is not.
            syncObjectToken = userRequestedDir.currentAddress ? 0 : (userRequestedDir.parentManager == 0) ? 8 : 2;
            Buffer.BlockCopy(userDataSet, messageHeader + 2, userRequestedDir.variableAvailable, 0, syncObjectToken);
            converter = messageHeader + 2 + syncObjectToken;
            if ((userRequestedDir.nextLine) && (!userRequestedDir.keywordsSet))
            {
                // Bounds check against the segment length nextLine.messageHeader, measured from
                // the segment start.
                if ((converter - messageHeader) + 4 > nextLine.messageHeader)
                {
                    return -1;
                }
                // Four more parameter bytes follow only when nextLine is set and keywordsSet is
                // not; in every other case the buffer is zeroed.
                Buffer.BlockCopy(userDataSet, converter, userRequestedDir.generatorCollection, 0, 4);
                converter += 4;
            }
            else
            {
                Array.Clear(userRequestedDir.generatorCollection, 0, 4);
            }
            if ((converter - messageHeader) + 8 > nextLine.messageHeader)
            {
                return -1;
            }
            // Two 32-bit counts follow. syncObjectToken sets the size of the exported result, and
            // valuesInstance is the number of new entries.
            userRequestedDir.syncObjectToken = (uint)FunctionEditor.LoadAction(userDataSet, converter);
            userRequestedDir.valuesInstance = (uint)FunctionEditor.LoadAction(userDataSet, converter + 4);
            converter += 8;
            // Merges the trees of looked-up segments that pass the OpenPane test; messageHeader
            // stays null when there are none.
            numberRead = OpenPane(currentAddress, nextLine);
            DriveTree[] filterCount = null;
            userRequestedDir.messageHeader = null;
            if (numberRead > 0)
            {
                filterCount = ExtractDomain(currentAddress, nextLine);
                userRequestedDir.messageHeader = DeployContext(currentAddress, numberRead, filterCount);
            }
            if (userRequestedDir.messageHeader != null)
            {
                userRequestedDir.userDataSet = userRequestedDir.messageHeader.currentAddress;
            }
            else
            {
                userRequestedDir.userDataSet = 0;
            }
            if (!userRequestedDir.currentAddress)
            {
                // Buffer sizes depend on parentManager: 0 gives 65536 bytes, 1 gives 8192, and any
                // other value 1024. A second buffer of 1024 or 8192 bytes is made when nextLine is
                // set.
                chunkSearch = new byte[(userRequestedDir.parentManager == 0) ? 65536 : ((userRequestedDir.parentManager == 1) ? 8192 : 1024)];
                if (userRequestedDir.nextLine)
                {
                    bytesCounted = new byte[(userRequestedDir.keywordsSet) ? 1024 : 8192];
                }
            }
            // The remaining length is the segment length minus the header bytes already read. The
            // decoded tree is stored on the segment so later ExtractDomain calls can collect it.
            nextLine.activeLock = ShowControl(currentAddress, nextLine, userRequestedDir, userDataSet, converter, (int)(nextLine.messageHeader - (converter - messageHeader)), chunkSearch, bytesCounted);
            if (nextLine.activeLock == null)
            {
                return -1;
            }
            return 0;
        }
    }
}
