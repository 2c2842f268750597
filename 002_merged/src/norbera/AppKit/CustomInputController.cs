/*
 * Shows a table of browser history entries with a search box, a calendar date filter and an export
 * button. The search box and calendar hand the search text and the chosen date to webkitDelegate
 * through AddDomain, then ReloadTable rebuilds the table from eventList.CloneToolbox using
 * dataSource and modelClass. When the user selects rows, modelClass raises dataList, and
 * OnHistorySelected passes those entries on to webkitDelegate. QuoteVector must set eventList
 * before any reload, because ReloadTable reads it without a null check. The base-class overrides
 * either reset the search controls or reload the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using merged;

namespace norbera.AppKit
{
    /// <summary>
    /// Exposes the class to the Objective-C runtime under this name, so an archived interface can
    /// create it through the initWithCoder constructor.
    /// </summary>
    [Register ("BrowserPreviewView")]
    public sealed class DirectoryEventArgs :   LineLayout<DirectoryEventArgs, presenter.DataViewModels.BrowserHistory, presenter.DataViewModels.BrowserHistory[]>, VectorType<presenter.DataViewModels.BrowserHistory>, VectorService
    {
        /// <summary>
        /// Runs once for the type, before the first instance or static member is used.
        /// </summary>
        static DirectoryEventArgs ()
        {
            messageToken = MemoryDesigner.PublishResource(147798);
        }
        //----------------------------------------------
        // フィールド
        //----------------------------------------------
        BitmapQueue webkitDelegate = null;
        /// <summary>
        /// Row source for tableBrowser; ReloadTable gives it the row count through AddDomain on
        /// every reload.
        /// </summary>
        XmlFileCollection dataSource = new XmlFileCollection(true);
        /// <summary>
        /// Delegate for tableBrowser; InitializeComponent subscribes to its dataList event so row
        /// selections reach this view.
        /// </summary>
        EditorResolver modelClass = new EditorResolver();
        /// <summary>
        /// Stays null until QuoteVector is called; ReloadTable needs it.
        /// </summary>
        ProcessEditor eventList;
        /// <summary>
        /// Null means no date restriction; otherwise it is the date last picked on the calendar.
        /// </summary>
        DateTime? selectedDate;
        //----------------------------------------------
        // コンストラクタ
        //----------------------------------------------
        public DirectoryEventArgs () 
        {
            // Every constructor creates the BitmapQueue before InitializeComponent, so it exists
            // before any selection can be forwarded to it.
            webkitDelegate = new BitmapQueue(this);
            this.InitializeComponent ();
        }

        /// <summary>
        /// Used when the runtime wraps an existing native instance.
        /// </summary>
        public DirectoryEventArgs (IntPtr handle) : base(handle)
        {
            webkitDelegate = new BitmapQueue(this);
            this.InitializeComponent ();
        }

        /// <summary>
        /// Used when the view is loaded from an archived interface.
        /// </summary>
        [Export ("initWithCoder:")]
        public DirectoryEventArgs (NSCoder coder) : base(coder)
        { 
            webkitDelegate = new BitmapQueue(this);
            this.InitializeComponent ();
        }

        //----------------------------------------------
        // アウトレット
        //----------------------------------------------
        [Outlet]
        private QueueLoader calendar {get; set;}

        [Outlet]
        private NSView customViewLeft {get; set;}

        [Outlet]
        private NSView detailsView {get; set;}

        [Outlet]
        private NSButton exportButton {get; set;}

        [Outlet]
        private NSSearchField searchBox {get; set;}

        [Outlet]
        private NSTableView tableBrowser {get; set;}

        //----------------------------------------------
        // アクション
        //----------------------------------------------
        [Action ("calendarAction:")]
        private void CalendarAction(NSObject sender)
        {
            // Runs only while calendar.urlInitialized is false and sets it at once, so any later
            // call that finds it true returns without changing the filter.
            if (calendar.urlInitialized == true)
            {
                return;
            }
            calendar.urlInitialized = true;
            // The calendar value goes through two ResourceAttribute conversions before it is
            // checked and compared.
            DateTime dateTime = ResourceAttribute.DisposeOutline(calendar.DateValue);
            dateTime = ResourceAttribute.QuoteBookmark(dateTime);

            DateTime? dateValue = null;
            // A year before 1970 leaves dateValue null, so the date filter is cleared.
            if (dateTime.Year >= 1970)
            { // 日付が検索開始年以降
                // Picking the date that is already the filter turns the filter off: if
                // selectedDate is 2020-05-01 and that date is picked again, dateValue stays null.
                if(dateTime != selectedDate)
                { // 前回と同じではない場合のみ
                    dateValue = dateTime;
                }
            }
            selectedDate = dateValue;
            // Applies the date together with the current search text.
            this.ApplyFilter();
        }

        [Action ("exportButtonAction:")]
        private void ExportButtonAction(NSObject sender)
        {
            this.DoExtract();
        }

        [Action ("searchBoxAction:")]
        private void SearchBoxAction(NSObject sender)
        {
            // Filters by the new text while keeping the current selectedDate.
            this.ApplyFilter();
        }

        //----------------------------------------------
        // 破棄
        //----------------------------------------------
        private void ReleaseDesignerOutlets()
        { // 破棄処理
            // Each outlet is disposed and then set to null, so calling this again skips outlets
            // already released.
            if (calendar != null)
            {
                calendar.Dispose ();
                calendar = null;
            }
            if (customViewLeft != null)
            {
                customViewLeft.Dispose ();
                customViewLeft = null;
            }
            if (detailsView != null)
            {
                detailsView.Dispose ();
                detailsView = null;
            }
            if (exportButton != null)
            {
                exportButton.Dispose ();
                exportButton = null;
            }
            if (searchBox != null)
            {
                searchBox.Dispose ();
                searchBox = null;
            }
            if (tableBrowser != null)
            {
                tableBrowser.Dispose ();
                tableBrowser = null;
            }
        }

        //----------------------------------------------
        // 初期化
        //----------------------------------------------
        /// <summary>
        /// コンポーネントの初期化を行います。
        /// </summary>
        private void InitializeComponent()
        {
            modelClass.dataList += OnHistorySelected;
        }
        //----------------------------------------------
        // イベント
        //----------------------------------------------
        /// <summary>
        /// Awakes from nib.
        /// </summary>
        public override void AwakeFromNib()
        {
            // Outlets are connected by this point; in the constructors searchBox and calendar are
            // not yet available.
            this.ClearDateFilter();
            this.ResetSearchControls();
        }
        //----------------------------------------------
        // コントロールプロパティ
        //----------------------------------------------
        /// <summary>
        /// eventListを設定
        /// </summary>
        public void QuoteVector(ProcessEditor editor)
        {
            // ReloadTable reads CloneToolbox from this editor.
            eventList = editor;
        }

        /// <summary>
        /// エクスポートボタンの有効状態を設定します。
        /// </summary>
        public void PublishEmulator(bool enabled)
        {
            // The Enabled change is made inside the delegate passed to SelectionTable.DeleteBitmap
            // rather than set directly.
            SelectionTable.DeleteBitmap(delegate
                {
                    exportButton.Enabled = enabled;
                });
        }
        //----------------------------------------------
        // 検索条件を初期化する
        //----------------------------------------------
        private void ResetSearchControls()
        {
            // Clears the text and sets the calendar to now, but leaves selectedDate as it is.
            searchBox.StringValue = "";
            calendar.DateValue = ResourceAttribute.JoinCommand(DateTime.Now);
        }
        //----------------------------------------------
        // リストビューを初期化する
        //----------------------------------------------
        /// <summary>
        /// テーブルを再読み込みします。
        /// </summary>
        private void ReloadTable()
        {
            // The row count and the delegate's items both come from CloneToolbox, so they must
            // match for row indexes to line up in EditorResolver.
            dataSource.AddDomain (eventList.CloneToolbox.Count());
            modelClass.JoinSelection (eventList.CloneToolbox);
            // Delegate and data source are assigned again on every reload, just before ReloadData.
            this.tableBrowser.Delegate = modelClass;
            this.tableBrowser.DataSource = dataSource;
            this.tableBrowser.ReloadData ();
        }
        //----------------------------------------------
        // 履歴選択イベント
        //----------------------------------------------
        /// <summary>
        /// 選択された履歴を渡す。
        /// </summary>
        private void OnHistorySelected(IList<presenter.DataViewModels.BrowserHistory> histories)
        {
            webkitDelegate.DeleteBitmap (histories);
        }
        /// <summary>
        /// Ignores the histories and only resets the controls.
        /// </summary>
        protected override void JoinDrive(IList<presenter.DataViewModels.BrowserHistory> histories)
        {
            ResetSearchControls ();
        }

        /// <summary>
        /// Ignores all three arguments and reloads.
        /// </summary>
        protected override void PublishDisk(bool isAnalysis, string regist, int completeCount)
        {
            ReloadTable ();
        }

        /// <summary>
        /// Resets the controls before passing the histories to webkitDelegate.
        /// </summary>
        protected override void ResolveImage(IList<presenter.DataViewModels.BrowserHistory> histories)
        {
            ResetSearchControls ();
            webkitDelegate.QuoteBookmark (histories);
        }

        private void ClearDateFilter()
        {
            selectedDate = null;
        }

        void ApplyFilter()
        {
            // Passes an empty search string and a null date on unchanged, then reloads so the
            // table reflects the filter.
            string inputWord = searchBox.StringValue;
            webkitDelegate.AddDomain (inputWord, selectedDate);
            ReloadTable ();
        }

        protected override void DeleteDomain(IEnumerable<presenter.DataViewModels.BrowserHistory[]> items)
        {

        }

        /// <summary>
        /// Reloads without using items.
        /// </summary>
        protected override void EditOutline(presenter.DataViewModels.BrowserHistory[] items)
        {
            ReloadTable ();
        }

        protected override void OpenContext()
        {
        }

        /// <summary>
        /// Always true.
        /// </summary>
        protected override bool SaveDeployment 
        {
            get { return true; }
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        protected override string LoadComponent 
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        protected override string SaveDisk 
        {
            get { return string.Empty; }
        }
    }
}
