using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using CoreGraphics;
using norbera.presenter;

namespace merged
{
    /// <summary>
    /// Written from its callers: the main window's backup details panel (StreamScope.ListIcon; its
    /// presenter is ActivityAttribute). It shows the backup's title over a row of data tiles
    /// (SearchToolbar) and, while UncheckSelection is on, a row of context tiles (CloseEditor); a
    /// tile runs its command when clicked. JoinWindow lays the tiles out again. Changes run on the
    /// main thread.
    /// </summary>
    public sealed class TileBoard : TemplateSettings
    {
        const float TileSize = 118f;

        readonly NSView view = new NSView();
        readonly NSTextField title = NSTextField.CreateLabel("");
        List<NSButton> dataTiles = new List<NSButton>();
        List<NSButton> contextTiles = new List<NSButton>();
        bool showContext;

        public TileBoard()
        {
            view.AddSubview(title);
        }

        public NSView GenerateComponent
        {
            get { return view; }
        }

        public DetailsVM OpenPlugin
        {
            set { SelectionTable.DeleteBitmap(() => title.StringValue = value?.title ?? ""); }
        }

        public void SearchToolbar(IEnumerable<DeploymentLoader> e)
        {
            var tiles = e.ToList();
            SelectionTable.DeleteBitmap(() => { dataTiles = Replace(dataTiles, tiles); JoinWindow(); });
        }

        public void CloseEditor(IEnumerable<DeploymentLoader> server)
        {
            var tiles = server.ToList();
            SelectionTable.DeleteBitmap(() => { contextTiles = Replace(contextTiles, tiles); JoinWindow(); });
        }

        public bool UncheckSelection
        {
            set { SelectionTable.DeleteBitmap(() => { showContext = value; JoinWindow(); }); }
        }

        public void JoinWindow()
        {
            SelectionTable.DeleteBitmap(() =>
            {
                title.Frame = new CGRect(0, 0, view.Frame.Width, 24);
                PlaceRow(dataTiles, 30);
                foreach (var tile in contextTiles)
                    tile.Hidden = !showContext;
                PlaceRow(contextTiles, 30 + TileSize + 10);
            });
        }

        List<NSButton> Replace(List<NSButton> old, List<DeploymentLoader> tiles)
        {
            foreach (var button in old)
                button.RemoveFromSuperview();
            var buttons = new List<NSButton>();
            foreach (var tile in tiles)
            {
                var button = new NSButton(new CGRect(0, 0, TileSize, TileSize))
                {
                    Title = tile.Title,
                    Image = BackupSimpleTool.NativeToolbox.IncreaseFile(tile.SvgName, new CGSize(55f, 55f)),
                    ImagePosition = NSCellImagePosition.ImageAbove
                };
                button.Activated += (sender, args) => tile.DeleteBitmap();
                view.AddSubview(button);
                buttons.Add(button);
            }
            return buttons;
        }

        void PlaceRow(List<NSButton> row, float top)
        {
            for (int i = 0; i < row.Count; i++)
                row[i].Frame = new CGRect(i * (TileSize + 10), top, TileSize, TileSize);
        }
    }
}
