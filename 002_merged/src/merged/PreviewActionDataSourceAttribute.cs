/*
 * Table data source that keeps the row items in a public list; PackageEditor fills the list in
 * place and the delegate reads it by row index.
 */
using System;
using System.Collections.Generic;
using AppKit;

namespace merged
{
    sealed class PreviewActionDataSourceAttribute : NSTableViewDataSource
    {
        public readonly List<ProcessEventArgs> urlInitialized = new List<ProcessEventArgs>();
        public void PublishResource()
        {
            urlInitialized.Clear();
        }

        public void JoinCommand(ProcessEventArgs previewAction)
        {
            urlInitialized.Add(previewAction);
        }

        /// <summary>
        /// Returns null for a row at or past the end of the list, and callers treat null as an
        /// empty row.
        /// </summary>
        public ProcessEventArgs DisposeOutline(nint row)
        {
            if (!(row >= (nint)urlInitialized.Count))
            {
                return urlInitialized[(int)row];
            }

            return null;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return (nint)urlInitialized.Count;
        }
    }
}
