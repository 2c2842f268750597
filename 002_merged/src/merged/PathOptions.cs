/*
 * Supplies a table's row count from a stored integer. FormatMenuItem sets the number and
 * GetRowCount returns it, which starts at zero.
 */
using System;
using AppKit;

namespace merged
{
    public sealed class PathOptions : NSTableViewDataSource
    {
        #region Fields

        private int addMarker;

        #endregion

        #region Help

        public PathOptions ()
        {
        }

        #endregion

        #region Data

        public override nint GetRowCount (NSTableView tableView)
        {
            return (nint) addMarker;
        }

        #endregion

        #region Index

        public void FormatMenuItem (int value)
        {
            addMarker = value;
        }

        #endregion
    }
}
