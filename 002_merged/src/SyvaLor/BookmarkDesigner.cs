/*
 * Wraps a StoreService as a modal edit session over two strings. Attach routes the tab's actions
 * to OnAction and relays SymbolDesigner's BuildDisk results to this class's own BuildDisk event.
 * ToggleRegistry loads the strings into the tab, calls the tab's ToggleRegistry, copies the
 * strings back and reports the outcome flags that OnAction set before the tab closed. Attach must
 * run first, since ToggleRegistry and OnAction use m_tab without a null check.
 */
using System;
using System.Collections.Generic;
using merged;

namespace SyvaLor
{
    public sealed class BookmarkDesigner
    {
        StoreService m_tab;
        QueueQueue m_scenario;
        SymbolDesigner m_harness;
        System.Action<bool> m_assembly;
        bool m_has;
        bool m_listProject;
        bool m_insertPanel;

        public BookmarkDesigner()
        {
            m_harness = new SymbolDesigner();

            // An empty handler keeps m_assembly non-null, so OnResult can invoke it without
            // checking for subscribers.
            m_assembly = delegate { };
        }

        public event System.Action<bool> BuildDisk
        {
            add
            {
                // Lock-free subscribe: builds the combined delegate and retries whenever another
                // thread swapped m_assembly between the read and the CompareExchange.
                System.Action<bool> oldEvent = m_assembly, prevEvent;
                do
                {
                    prevEvent = oldEvent;
                    System.Action<bool> newEvent = (System.Action<bool>)System.Delegate.Combine(prevEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref m_assembly, newEvent, prevEvent);
                } while (oldEvent != prevEvent);
            }
            remove
            {
                // Lock-free unsubscribe, using the same retry loop as add.
                System.Action<bool> oldEvent = m_assembly, prevEvent;
                do
                {
                    prevEvent = oldEvent;
                    System.Action<bool> newEvent = (System.Action<bool>)System.Delegate.Remove(prevEvent, value);
                    oldEvent = System.Threading.Interlocked.CompareExchange(ref m_assembly, newEvent, prevEvent);
                } while (oldEvent != prevEvent);
            }
        }

        public void Attach(StoreService tab, QueueQueue data)
        {
            m_tab = tab;
            m_scenario = data;
            // Plain assignment replaces any Action handler the tab already had.
            tab.Action = this.OnAction;
            m_harness.BuildDisk += this.OnResult;
        }

        private void OnAction(ContextInvoker window)
        {
            switch (window)
            {
                // Closes the tab without setting either flag, so ToggleRegistry reports Continue.
                case ContextInvoker.lockCollection:
                    m_tab.Close();
                    return;
                case ContextInvoker.userDataList:
                    m_listProject = true;
                    m_tab.Close();
                    return;
                case ContextInvoker.cancelHandle:
                    m_insertPanel = true;
                    m_tab.Close();
                    return;
                case ContextInvoker.activeColor:
                    string rebData;
                    // Passes the isToday value stored by the latest ToggleRegistry call.
                    m_tab.ReduceAssistant = m_harness.BuildDisk(m_tab.CopyPage, m_tab.UpdateToolbar, m_has, out rebData);
                    m_tab.InsertProject = rebData;
                    return;
                case ContextInvoker.previousMessage:
                    string roProvider;
                    // CopyPage changes only when the delegate returns true.
                    if (m_scenario(out roProvider, m_tab.CopyPage, PartitionFactory.ToggleRegistry(24669)))
                    {
                        m_tab.CopyPage = roProvider;
                    }
                    return;
                default:
                    return;
            }
        }

        public DockingPaneList ToggleRegistry(ref string column, ref string text, bool isToday)
        {
            m_has = isToday;
            // Clears the flags so that an earlier session's outcome cannot leak into this one.
            m_listProject = false;
            m_insertPanel = false;
            m_tab.CopyPage = column;
            m_tab.UpdateToolbar = text;
            m_tab.ToggleRegistry();
            // Copies back the strings after the tab call returns, so edits made during the session
            // reach the caller.
            column = m_tab.CopyPage;
            text = m_tab.UpdateToolbar;
            // With neither flag set, only Continue is true. If both are set, Cancelled and
            // Accepted are true and Continue is false.
            var retVal = new DockingPaneList
            {
                Cancelled = m_insertPanel,
                Continue = !m_insertPanel && !m_listProject,
                Accepted = m_listProject,
            };
            return retVal;
        }

        /// <summary>
        /// Yields pairs of (path2 prefix, path1 prefix), dropping one trailing segment from each
        /// per step. For "a/b/c" and "x/y" it yields ("x/y","a/b/c") then ("x","a/b"). Once path1
        /// runs out, the value repeats the key.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetPartsPath(string path1, string path2)
        {

            var sep = System.IO.Path.DirectorySeparatorChar;
            var path1Parts = path1.Split(sep);
            var path2Parts = path2.Split(sep);
            var separatorString = new string(sep, 1);

            var count1 = path1Parts.Length;
            var count2 = path2Parts.Length;
            while (count2 > 0)
            {
                var p2 = string.Join(separatorString, path2Parts, 0, count2);
                var p1 = count1 > 0 ? string.Join(separatorString, path1Parts, 0, count1) : p2;

                yield return new KeyValuePair<string, string>(p2, p1);

                --count2;
                --count1;
            }
        }

        /// <summary>
        /// Strips the longest shared trailing run of characters from both strings. For "abc.txt"
        /// and "xy.txt" the run is ".txt", leaving "abc" and "xy". If one string ends the other,
        /// the shorter becomes empty.
        /// </summary>
        private static void ClearCommonSuffix(ref string file, ref string options)
        {
            var arr1 = file.ToCharArray();
            var arr2 = options.ToCharArray();

            var idxMax = Math.Min(arr1.Length, arr2.Length);
            var suffix = 0;
            while (suffix < idxMax && arr1[arr1.Length - 1 - suffix] == arr2[arr2.Length - 1 - suffix])
                ++suffix;

            file = new string(arr1, 0, arr1.Length - suffix);
            options = new string(arr2, 0, arr2.Length - suffix);
        }

        private void OnResult(bool result)
        {
            // Re-raises each SymbolDesigner result to this class's subscribers.
            m_assembly(result);
        }

        public sealed class DockingPaneList
        {
            public bool Continue;
            public bool Accepted;
            public bool Cancelled;
        }

        public enum Network
        {
            Unknown = 0,
            Connected = 1,
            Disconnected = 2,
        }
    }
}
