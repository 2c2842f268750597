using System;
using System.Collections.Generic;

using AppKit;
using RegistryFactory = norbera.services.RegistryFactory;

namespace merged
{
    /// <summary>
    /// Written from its callers: the main window's backup menu (StreamScope.backupMenu): the
    /// backups in their own order, shown by name in the list view it is handed (UpdateMethod). A
    /// selection goes through SelectedItemChanging first, which may refuse it. Changes run on the
    /// main thread.
    /// </summary>
    public sealed class BitmapStack : TextFile
    {
        readonly List<BitmapConverter> items = new List<BitmapConverter>();
        SymbolTree view;
        RegistryFactory selectedItemChanging;

        public SymbolTree UpdateMethod
        {
            set
            {
                view = value;
                view.Source = new ItemSource(this);
            }
        }

        public void DeleteBitmap(BitmapConverter handle)
        {
            SelectionTable.DeleteBitmap(() =>
            {
                items.Remove(handle);
                view?.ReloadData();
            });
        }

        public void AddDomain(BitmapConverter result)
        {
            SelectionTable.DeleteBitmap(() =>
            {
                items.Add(result);
                items.Sort();
                view?.ReloadData();
            });
        }

        public void UncheckEditor()
        {
            SelectionTable.DeleteBitmap(() =>
            {
                items.Clear();
                view?.ReloadData();
            });
        }

        public RegistryFactory SelectedItemChanging
        {
            set { selectedItemChanging = value; }
        }

        public BitmapConverter LoadActivity
        {
            get
            {
                BitmapConverter selected = null;
                SelectionTable.DeleteBitmap(() =>
                {
                    if (view != null && view.SelectedRow >= 0 && view.SelectedRow < items.Count)
                        selected = items[(int)view.SelectedRow];
                });
                return selected;
            }
            set
            {
                SelectionTable.DeleteBitmap(() =>
                {
                    int row = items.IndexOf(value);
                    if (row < 0)
                        view?.DeselectAll(null);
                    else
                        view?.SelectRow(row, false);
                });
            }
        }

        public bool UncheckQueue
        {
            set { SelectionTable.DeleteBitmap(() => { if (view != null) view.Enabled = value; }); }
        }

        sealed class ItemSource : NSTableViewSource
        {
            readonly BitmapStack owner;

            public ItemSource(BitmapStack owner)
            {
                this.owner = owner;
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return owner.items.Count;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                return NSTextField.CreateLabel(owner.items[(int)row].Name ?? "");
            }

            public override bool ShouldSelectRow(NSTableView tableView, nint row)
            {
                bool shouldSelect = true;
                owner.selectedItemChanging?.Invoke(owner.items[(int)row], out shouldSelect);
                return shouldSelect;
            }
        }
    }
}
