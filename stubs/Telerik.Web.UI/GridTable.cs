// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: RadGrid and its GridTableView (the HTML table that
// holds the rows), built on CompositeDataBoundControl like GridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>The table of a grid: its columns, rows and their state (edit rows, paging, sorting,
    /// filters; kept in the grid's view state).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class GridTableView : Table, INamingContainer
    {
        internal RadGrid OwnerGrid;
        readonly GridColumnCollection columns;
        List<GridColumn> autoColumns = new List<GridColumn>();
        GridColumn autoEdit, autoDelete;

        internal GridTableView(RadGrid grid)
        {
            OwnerGrid = grid;
            columns = new GridColumnCollection { Owner = this };
            EditFormSettings = new GridEditFormSettings();
            CommandItemSettings = new GridCommandItemSettings();
        }

        T S<T>(string key, T def) { object o = OwnerGrid.State["mtv." + key]; return o == null ? def : (T)o; }
        void Put(string key, object value) { OwnerGrid.State["mtv." + key] = value; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns { get { return columns; } }
        public GridEditFormSettings EditFormSettings { get; private set; }
        public GridCommandItemSettings CommandItemSettings { get; private set; }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridCommandItem))]
        public ITemplate CommandItemTemplate { get; set; }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
        public ITemplate NoRecordsTemplate { get; set; }
        public RadGrid OwnerGridControl { get { return OwnerGrid; } }
        public bool? AutoGenerateColumns { get; set; }
        public GridCommandItemDisplay CommandItemDisplay { get { return S("cmd", cmdDisplay); } set { Put("cmd", value); cmdDisplay = value; } }
        GridCommandItemDisplay cmdDisplay;
        /// <summary>
        /// EditMode is only stored. An edited row always gets a separate GridEditFormItem row under
        /// it in this stub, while Telerik's grid with InPlace mode edits inside the data row
        /// itself.
        /// </summary>
        public GridEditMode EditMode { get; set; }
        public string[] DataKeyNames { get; set; }
        /// <summary>
        /// ClientDataKeyNames is only stored here, and the client objects offer no getDataKeyValue.
        /// In Telerik's grid, these names make key values readable on the client.
        /// </summary>
        public string[] ClientDataKeyNames { get; set; }
        public string DataMember { get; set; }
        public string Name { get; set; }
        public string NoMasterRecordsText { get; set; } = "No records to display.";
        public string NoDetailRecordsText { get; set; }
        public bool ShowHeader { get; set; } = true;
        /// <summary>
        /// No footer row is ever built in this stub, so ShowFooter, FooterStyle and the grid's
        /// ShowFooter change nothing, whereas Telerik's grid renders a footer row when ShowFooter
        /// is true.
        /// </summary>
        public bool ShowFooter { get; set; }
        public bool ShowHeadersWhenNoRecords { get; set; } = true;
        public string TableLayout { get; set; }
        public string HierarchyLoadMode { get; set; }
        public string InsertItemDisplay { get; set; }
        public string InsertItemPageIndexAction { get; set; }
        public bool EnableNoRecordsTemplate { get; set; } = true;
        public bool EnableColumnsViewState { get; set; }
        public bool? AllowSorting { get; set; }
        public bool? AllowFilteringByColumn { get; set; }
        public bool? AllowPaging { get { return allowPaging; } set { allowPaging = value; } }
        bool? allowPaging;
        public bool? AllowCustomPaging { get; set; }
        public int PageSize { get { return S("ps", OwnerGrid.PageSize); } set { Put("ps", value); } }
        public int CurrentPageIndex { get { return S("page", 0); } set { Put("page", value); } }
        public int PageCount { get { return S("pages", 1); } }
        public int VirtualItemCount { get { return OwnerGrid.VirtualItemCount; } set { OwnerGrid.VirtualItemCount = value; } }
        public string SortExpression { get { return S("sort", ""); } set { Put("sort", value); } }
        public GridPagerStyle PagerStyle { get { return OwnerGrid.PagerStyle; } }
        public TableItemStyle HeaderStyle { get; } = new TableItemStyle();
        public TableItemStyle ItemStyle { get; } = new TableItemStyle();
        public TableItemStyle AlternatingItemStyle { get; } = new TableItemStyle();
        public TableItemStyle FooterStyle { get; } = new TableItemStyle();
        public TableItemStyle EditItemStyle { get; } = new TableItemStyle();
        public TableItemStyle CommandItemStyle { get; } = new TableItemStyle();
        public TableItemStyle NoRecordsStyle { get; } = new TableItemStyle();

        internal bool Paging { get { return allowPaging ?? OwnerGrid.AllowPaging; } }
        internal bool CustomPaging { get { return AllowCustomPaging ?? OwnerGrid.AllowCustomPaging; } }
        internal bool Sorting { get { return AllowSorting ?? OwnerGrid.AllowSorting; } }
        internal bool Filtering { get { return AllowFilteringByColumn ?? OwnerGrid.AllowFilteringByColumn; } }

        public List<int> EditIndexes { get { return new List<int>(S("edit", new int[0])); } }
        internal void SetEdit(int index, bool on)
        {
            var l = OwnerGrid.AllowMultiRowEdit ? EditIndexes : new List<int>();
            if (on && !l.Contains(index)) l.Add(index);
            if (!on) l.Remove(index);
            Put("edit", l.ToArray());
            OwnerGrid.RequireRebind();
        }
        public bool IsItemInserted { get { return S("ins", false); } set { Put("ins", value); OwnerGrid.RequireRebind(); } }
        public void ClearEditItems() { Put("edit", new int[0]); }
        public void InsertItem() { IsItemInserted = true; }
        public void Rebind() { OwnerGrid.Rebind(); }

        /// <summary>All columns in the order shown: edit column, declared ones, generated ones, delete column.</summary>
        public IList<GridColumn> RenderColumns
        {
            get
            {
                var l = new List<GridColumn>();
                if (OwnerGrid.AutoGenerateEditColumn) l.Add(autoEdit ?? (autoEdit = new GridEditCommandColumn { UniqueName = "AutoGeneratedEditColumn", Owner = this }));
                l.AddRange(columns);
                l.AddRange(autoColumns);
                if (OwnerGrid.AutoGenerateDeleteColumn) l.Add(autoDelete ?? (autoDelete = new GridButtonColumn { UniqueName = "AutoGeneratedDeleteColumn", CommandName = "Delete", Text = "Delete", Owner = this }));
                return l;
            }
        }
        public IList<GridColumn> AutoGeneratedColumns { get { return autoColumns; } }

        public GridColumn GetColumn(string uniqueName)
        {
            var c = GetColumnSafe(uniqueName);
            if (c == null) throw new GridException("Cannot find a column with UniqueName '" + uniqueName + "'");
            return c;
        }
        public GridColumn GetColumnSafe(string uniqueName)
        {
            return RenderColumns.FirstOrDefault(c => string.Equals(c.UniqueName, uniqueName, StringComparison.OrdinalIgnoreCase));
        }
        internal int ColumnIndex(string uniqueName)
        {
            var cols = RenderColumns;
            for (int i = 0; i < cols.Count; i++) if (string.Equals(cols[i].UniqueName, uniqueName, StringComparison.OrdinalIgnoreCase)) return i;
            throw new GridException("Cannot find a column with UniqueName '" + uniqueName + "'");
        }

        public GridDataItemCollection Items
        {
            get { OwnerGrid.EnsureRows(); return new GridDataItemCollection(Rows.OfType<GridDataItem>().ToList()); }
        }
        public GridItem[] GetItems(params GridItemType[] types)
        {
            OwnerGrid.EnsureRows();
            return Rows.OfType<GridItem>().Where(i => types.Contains(i.ItemType) || (i.ItemType == GridItemType.AlternatingItem && types.Contains(GridItemType.Item))).ToArray();
        }
        public GridItem[] GetSelectedItems() { return Items.Where(i => i.Selected).Cast<GridItem>().ToArray(); }

        internal static object Field(object row, string name)
        {
            if (row == null || string.IsNullOrEmpty(name)) return null;
            var drv = row as DataRowView;
            if (drv != null) return drv.Row.Table.Columns.Contains(name) ? drv[name] : null;
            var dr = row as DataRow;
            if (dr != null) return dr.Table.Columns.Contains(name) ? dr[name] : null;
            var dict = row as IDictionary;
            if (dict != null) return dict[name];
            var p = TypeDescriptor.GetProperties(row).Find(name, true);
            return p == null ? null : p.GetValue(row);
        }

        // ----- state kept between requests -----
        internal void SaveState()
        {
            Put("vis", RenderColumns.Select(c => c.Visible).ToArray());
            Put("auto", autoColumns.Select(c => c.UniqueName + "\u001f" + c.GetType().Name + "\u001f" + c.HeaderText).ToArray());
            var f = new List<string>();
            foreach (var c in RenderColumns) if (!string.IsNullOrEmpty(c.CurrentFilterFunction) && c.CurrentFilterFunction != "NoFilter")
                    f.Add(c.UniqueName + "\u001f" + c.CurrentFilterFunction + "\u001f" + c.CurrentFilterValue);
            Put("filters", f.ToArray());
        }
        internal void LoadState()
        {
            var auto = S<string[]>("auto", null);
            if (auto != null) SetAutoColumns(auto.Select(a => a.Split('\u001f')).Select(p => MakeAuto(p[0], p[1], p[2])).ToList());
            var vis = S<bool[]>("vis", null);
            var cols = RenderColumns;
            if (vis != null && vis.Length == cols.Count) for (int i = 0; i < vis.Length; i++) cols[i].Visible = vis[i];
            foreach (var f in S("filters", new string[0]))
            {
                var p = f.Split('\u001f');
                var c = GetColumnSafe(p[0]);
                if (c != null) { c.CurrentFilterFunction = p[1]; c.CurrentFilterValue = p[2]; }
            }
        }
        GridColumn MakeAuto(string name, string kind, string header)
        {
            GridBoundColumn c = kind == "GridCheckBoxColumn" ? new GridCheckBoxColumn() : kind == "GridNumericColumn" ? new GridNumericColumn()
                : kind == "GridDateTimeColumn" ? (GridBoundColumn)new GridDateTimeColumn() : new GridBoundColumn();
            c.DataField = name; c.UniqueName = name; c.HeaderText = header; c.SortExpression = name; c.IsAutoGenerated = true; c.Owner = this;
            return c;
        }
        void SetAutoColumns(List<GridColumn> cols)
        {
            autoColumns = cols;
            foreach (var c in cols) OwnerGrid.OnColumnCreated(new GridColumnCreatedEventArgs(c, this));
        }
        void GenerateColumns(IEnumerable data)
        {
            if (!(AutoGenerateColumns ?? OwnerGrid.AutoGenerateColumns)) { autoColumns = new List<GridColumn>(); return; }
            var found = new List<GridColumn>();
            var view = data as DataView;
            if (view != null)
                foreach (DataColumn dc in view.Table.Columns) found.Add(MakeAuto(dc.ColumnName, Kind(dc.DataType), dc.Caption));
            else if (data != null)
            {
                object first = data.Cast<object>().FirstOrDefault();
                if (first is DataRowView) foreach (DataColumn dc in ((DataRowView)first).Row.Table.Columns) found.Add(MakeAuto(dc.ColumnName, Kind(dc.DataType), dc.Caption));
                else if (first != null && !(first is string) && !first.GetType().IsPrimitive)
                    foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(first)) found.Add(MakeAuto(p.Name, Kind(p.PropertyType), p.Name));
            }
            // columns already declared for a field are not generated again
            found.RemoveAll(a => columns.Any(c => string.Equals(c.UniqueName, a.UniqueName, StringComparison.OrdinalIgnoreCase)));
            var oldVis = autoColumns.ToDictionary(c => c.UniqueName, c => c.Visible, StringComparer.OrdinalIgnoreCase);
            foreach (var c in found) { bool v; if (oldVis.TryGetValue(c.UniqueName, out v)) c.Visible = v; }
            SetAutoColumns(found);
        }
        static string Kind(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(bool)) return "GridCheckBoxColumn";
            if (t == typeof(DateTime)) return "GridDateTimeColumn";
            if (t.IsPrimitive || t == typeof(decimal)) return "GridNumericColumn";
            return "GridBoundColumn";
        }

        // ----- building the rows -----
        internal int Build(IEnumerable data, bool binding)
        {
            Rows.Clear();
            var rows = new List<object>();
            if (binding)
            {
                GenerateColumns(data);
                if (data != null) rows.AddRange(data.Cast<object>());
                rows = Filter(rows);
                rows = Sort(rows);
                int total = CustomPaging ? VirtualItemCount : rows.Count;
                int pages = Paging ? Math.Max(1, (total + PageSize - 1) / Math.Max(1, PageSize)) : 1;
                if (CurrentPageIndex >= pages) CurrentPageIndex = pages - 1;
                if (Paging && !CustomPaging) rows = rows.Skip(CurrentPageIndex * PageSize).Take(PageSize).ToList();
                Put("pages", pages); Put("total", total);
            }
            else if (data != null) foreach (object o in data) rows.Add(null);

            var cols = RenderColumns;
            if (ShowHeader && (rows.Count > 0 || ShowHeadersWhenNoRecords)) AddHeader(cols);
            if (Filtering) AddFilterRow(cols);
            if (CommandItemDisplay == GridCommandItemDisplay.Top || CommandItemDisplay == GridCommandItemDisplay.TopAndBottom) AddCommandItem(cols);
            if (IsItemInserted)
            {
                var ins = new GridEditFormInsertItem(this);
                Rows.Add(ins);
                ins.Build();
                OwnerGrid.OnItemCreated(ins);
                if (binding) { ins.Fill(null); ins.DataBind(); OwnerGrid.OnItemDataBound(ins); }
            }
            var edits = EditIndexes;
            int offset = Paging && !CustomPaging ? CurrentPageIndex * PageSize : 0;
            for (int i = 0; i < rows.Count; i++)
            {
                var item = new GridDataItem(this, i, i % 2 == 1) { DataSetIndex = offset + i };
                foreach (var c in cols)
                {
                    var cell = new TableCell();
                    item.Cells.Add(cell);
                    c.InitializeCell(cell, item);
                }
                Rows.Add(item);
                OwnerGrid.OnItemCreated(item);
                if (binding)
                {
                    item.DataItem = rows[i];
                    for (int k = 0; k < cols.Count; k++) cols[k].BindCell(item.Cells[k], rows[i]);
                    if (DataKeyNames != null)
                        item.State["Keys"] = DataKeyNames.Select(n => new Pair(n, Field(rows[i], n))).ToArray();
                    if (DataKeyNames != null) foreach (var n in DataKeyNames) item.DataKeyValues[n] = Field(rows[i], n);
                    item.DataBind();
                    OwnerGrid.OnItemDataBound(item);
                }
                if (edits.Contains(i))
                {
                    var form = new GridEditFormItem(this, i) { ParentItem = item, DataSetIndex = offset + i };
                    item.EditFormItem = form;
                    Rows.Add(form);
                    form.Build();
                    OwnerGrid.OnItemCreated(form);
                    if (binding) { form.Fill(rows[i]); form.DataBind(); OwnerGrid.OnItemDataBound(form); }
                }
            }
            if (rows.Count == 0 && EnableNoRecordsTemplate)
            {
                var nr = new GridNoRecordsItem(this);
                var cell = new TableCell { ColumnSpan = Math.Max(1, cols.Count) };
                nr.Cells.Add(cell);
                if (NoRecordsTemplate != null) NoRecordsTemplate.InstantiateIn(cell); else cell.Text = HttpUtility.HtmlEncode(NoMasterRecordsText);
                Rows.Add(nr);
                OwnerGrid.OnItemCreated(nr);
            }
            if (CommandItemDisplay == GridCommandItemDisplay.Bottom || CommandItemDisplay == GridCommandItemDisplay.TopAndBottom) AddCommandItem(cols);
            if (Paging && (PageCount > 1 || PagerStyle.AlwaysVisible)) AddPager(cols);
            return rows.Count;
        }

        void AddHeader(IList<GridColumn> cols)
        {
            var h = new GridHeaderItem(this);
            foreach (var c in cols)
            {
                var cell = new TableHeaderCell();
                h.Cells.Add(cell);
                if (c.HeaderTemplate != null) c.HeaderTemplate.InstantiateIn(cell);
                else if (Sorting && c.AllowSorting && !string.IsNullOrEmpty(c.SortExpression ?? c.DataField) && !string.IsNullOrEmpty(c.HeaderText))
                    cell.Controls.Add(new LinkButton { Text = c.HeaderText, CommandName = "Sort", CommandArgument = c.SortExpression ?? c.DataField, CausesValidation = false });
                else cell.Text = string.IsNullOrEmpty(c.HeaderText) ? "&nbsp;" : c.HeaderText;
            }
            Rows.Add(h);
            OwnerGrid.OnItemCreated(h);
        }
        void AddCommandItem(IList<GridColumn> cols)
        {
            var ci = new GridCommandItem(this);
            var cell = new TableCell { ColumnSpan = Math.Max(1, cols.Count) };
            ci.Cells.Add(cell);
            Rows.Add(ci);
            if (CommandItemTemplate != null) CommandItemTemplate.InstantiateIn(cell);
            else
            {
                if (CommandItemSettings.ShowAddNewRecordButton)
                    cell.Controls.Add(new LinkButton { Text = CommandItemSettings.AddNewRecordText, CommandName = "InitInsert", CausesValidation = false });
                if (CommandItemSettings.ShowRefreshButton)
                {
                    cell.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));
                    cell.Controls.Add(new LinkButton { Text = CommandItemSettings.RefreshText, CommandName = "RebindGrid", CausesValidation = false });
                }
            }
            OwnerGrid.OnItemCreated(ci);
        }
        /// <summary>
        /// The filter row here has, for each column that can filter, a text box, a drop-down of the
        /// FilterMenu functions and a Filter button that posts back. Telerik's filter row shows a
        /// text box and a button that opens the FilterMenu as a context menu, and it has no
        /// separate Filter button.
        /// </summary>
        void AddFilterRow(IList<GridColumn> cols)
        {
            var fi = new GridFilteringItem(this);
            for (int i = 0; i < cols.Count; i++)
            {
                var c = cols[i];
                var cell = new TableCell();
                fi.Cells.Add(cell);
                if (!c.CanFilter) continue;
                var tb = new TextBox { ID = "FilterTextBox_" + i, Text = c.CurrentFilterValue };
                if (!c.FilterControlWidth.IsEmpty) tb.Width = c.FilterControlWidth;
                var dd = new DropDownList { ID = "FilterFunction_" + i };
                foreach (RadMenuItem m in OwnerGrid.FilterMenu.Items)
                    if (m.Visible) dd.Items.Add(new ListItem(m.Text, m.Value) { Selected = m.Value == (c.CurrentFilterFunction ?? "NoFilter") });
                cell.Controls.Add(tb);
                cell.Controls.Add(dd);
                cell.Controls.Add(new Button { ID = "Filter_" + i, Text = "Filter", CommandName = "Filter", CommandArgument = c.UniqueName, CausesValidation = false });
            }
            Rows.Add(fi);
            OwnerGrid.OnItemCreated(fi);
        }
        void AddPager(IList<GridColumn> cols)
        {
            var p = new GridPagerItem(this);
            var cell = new TableCell { ColumnSpan = Math.Max(1, cols.Count) };
            p.Cells.Add(cell);
            Rows.Add(p);
            int page = CurrentPageIndex, pages = PageCount;
            Action<string, string, bool> add = (text, arg, enabled) =>
            {
                cell.Controls.Add(new LinkButton { Text = text, CommandName = "Page", CommandArgument = arg, Enabled = enabled, CausesValidation = false });
                cell.Controls.Add(new LiteralControl(" "));
            };
            add("&laquo;", "First", page > 0);
            add("&lsaquo;", "Prev", page > 0);
            int first = Math.Max(0, page - PagerStyle.PageButtonCount / 2), last = Math.Min(pages - 1, first + PagerStyle.PageButtonCount - 1);
            for (int i = first; i <= last; i++) add((i + 1).ToString(CultureInfo.InvariantCulture), (i + 1).ToString(CultureInfo.InvariantCulture), i != page);
            add("&rsaquo;", "Next", page < pages - 1);
            add("&raquo;", "Last", page < pages - 1);
            cell.Controls.Add(new LiteralControl("<span class=\"rgInfoPart\">Page " + (page + 1) + " of " + pages + ", items " + S("total", 0) + "</span>"));
            OwnerGrid.OnItemCreated(p);
        }

        internal void ApplyFilter(GridItem source, string uniqueName)
        {
            var fi = Rows.OfType<GridFilteringItem>().FirstOrDefault();
            var col = GetColumnSafe(uniqueName);
            if (fi == null || col == null) return;
            int idx = ColumnIndex(uniqueName);
            var tb = (TextBox)fi.FindControl("FilterTextBox_" + idx);
            var dd = (DropDownList)fi.FindControl("FilterFunction_" + idx);
            col.CurrentFilterValue = tb.Text;
            col.CurrentFilterFunction = dd.SelectedValue;
            if (col.CurrentFilterFunction == "NoFilter") col.CurrentFilterValue = "";
            CurrentPageIndex = 0;
        }

        List<object> Filter(List<object> rows)
        {
            foreach (var c in RenderColumns)
            {
                string fn = c.CurrentFilterFunction, v = c.CurrentFilterValue ?? "";
                if (string.IsNullOrEmpty(fn) || fn == "NoFilter") continue;
                rows = rows.Where(r => Matches(Field(r, c.DataField), fn, v)).ToList();
            }
            return rows;
        }
        static bool Matches(object value, string fn, string v)
        {
            bool isNull = value == null || value is DBNull;
            string s = isNull ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
            // This stub always compares case-insensitively and ignores GroupingSettings. In
            // Telerik's grid, text filtering follows GroupingSettings.CaseSensitive, which is true
            // by default.
            var cmp = StringComparison.OrdinalIgnoreCase;
            switch (fn)
            {
                case "Contains": return s.IndexOf(v, cmp) >= 0;
                case "DoesNotContain": return s.IndexOf(v, cmp) < 0;
                case "StartsWith": return s.StartsWith(v, cmp);
                case "EndsWith": return s.EndsWith(v, cmp);
                case "EqualTo": return string.Equals(s, v, cmp);
                case "NotEqualTo": return !string.Equals(s, v, cmp);
                case "GreaterThan": return Compare(value, v) > 0;
                case "LessThan": return Compare(value, v) < 0;
                case "GreaterThanOrEqualTo": return Compare(value, v) >= 0;
                case "LessThanOrEqualTo": return Compare(value, v) <= 0;
                case "IsEmpty": return !isNull && s.Length == 0;
                case "NotIsEmpty": return isNull || s.Length > 0;
                case "IsNull": return isNull;
                case "NotIsNull": return !isNull;
                default: return true;
            }
        }
        static int Compare(object a, string b)
        {
            double x, y;
            if (double.TryParse(Convert.ToString(a), out x) && double.TryParse(b, out y)) return x.CompareTo(y);
            DateTime d1, d2;
            if (DateTime.TryParse(Convert.ToString(a), out d1) && DateTime.TryParse(b, out d2)) return d1.CompareTo(d2);
            return string.Compare(Convert.ToString(a), b, StringComparison.OrdinalIgnoreCase);
        }
        List<object> Sort(List<object> rows)
        {
            string sort = SortExpression;
            if (string.IsNullOrEmpty(sort)) return rows;
            bool desc = sort.EndsWith(" DESC");
            string field = sort.Split(' ')[0];
            var ordered = rows.OrderBy(r => Field(r, field) is DBNull ? null : Field(r, field), Comparer<object>.Create((a, b) =>
                a == null ? (b == null ? 0 : -1) : b == null ? 1 : a is IComparable && a.GetType() == b.GetType() ? ((IComparable)a).CompareTo(b)
                : string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase)));
            return (desc ? ordered.Reverse() : ordered).ToList();
        }

        /// <summary>
        /// Columns with Visible false are still written to the page here, only hidden with
        /// display:none, just like columns with Display false. Telerik's grid leaves out
        /// Visible=false columns from the HTML entirely.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            CssClass = string.IsNullOrEmpty(CssClass) ? "rgMasterTable" : CssClass;
            var cols = RenderColumns;
            foreach (TableRow r in Rows)
            {
                var item = r as GridItem;
                if (item == null || item is GridEditFormItem || item is GridCommandItem || item is GridPagerItem || item is GridNoRecordsItem) continue;
                for (int k = 0; k < cols.Count && k < r.Cells.Count; k++)
                    if (!cols[k].Visible || !cols[k].Display) r.Cells[k].Style[HtmlTextWriterStyle.Display] = "none";
                    else r.Cells[k].Style.Remove(HtmlTextWriterStyle.Display);
            }
            base.Render(writer);
        }
    }

    /// <summary>A data grid: an HTML table of the data with its commands, forms, paging and selection.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class RadGrid : CompositeDataBoundControl, IPostBackEventHandler, IPostBackDataHandler
    {
        readonly GridTableView master;
        bool boundThisRequest, needRebind;

        public RadGrid()
        {
            master = new GridTableView(this);
            FilterMenu = new RadContextMenu();
            // This list lacks Between and NotBetween, which Telerik's grid offers among its filter
            // functions. A function set on a column that is not in this switch is treated as
            // matching every row.
            foreach (string f in new[] { "NoFilter", "Contains", "DoesNotContain", "StartsWith", "EndsWith", "EqualTo", "NotEqualTo", "GreaterThan", "LessThan",
                "GreaterThanOrEqualTo", "LessThanOrEqualTo", "IsEmpty", "NotIsEmpty", "IsNull", "NotIsNull" })
                FilterMenu.Items.Add(new RadMenuItem(f, f));
        }
        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView { get { return master; } }
        public GridColumnCollection Columns { get { return master.Columns; } }
        public GridClientSettings ClientSettings { get; } = new GridClientSettings();
        public GridPagerStyle PagerStyle { get; } = new GridPagerStyle();
        public GridExportSettings ExportSettings { get; } = new GridExportSettings();
        public GridGroupingSettings GroupingSettings { get; } = new GridGroupingSettings();
        public GridSortingSettings SortingSettings { get; } = new GridSortingSettings();
        public TableItemStyle HeaderStyle { get; } = new TableItemStyle();
        public TableItemStyle ItemStyle { get; } = new TableItemStyle();
        public TableItemStyle AlternatingItemStyle { get; } = new TableItemStyle();
        public TableItemStyle SelectedItemStyle { get; } = new TableItemStyle();
        public TableItemStyle FooterStyle { get; } = new TableItemStyle();
        public TableItemStyle FilterItemStyle { get; } = new TableItemStyle();
        /// <summary>The filter functions offered in the filter row (Text shown, Value the function).</summary>
        public RadContextMenu FilterMenu { get; private set; }

        public bool AllowPaging { get { return (bool)(ViewState["AllowPaging"] ?? false); } set { ViewState["AllowPaging"] = value; } }
        public bool AllowCustomPaging { get; set; }
        public int PageSize { get { return (int)(ViewState["PageSize"] ?? 10); } set { ViewState["PageSize"] = value; } }
        public int CurrentPageIndex { get { return master.CurrentPageIndex; } set { master.CurrentPageIndex = value; } }
        public int VirtualItemCount { get { return (int)(ViewState["Virtual"] ?? 0); } set { ViewState["Virtual"] = value; } }
        public bool AllowSorting { get; set; }
        public bool AllowFilteringByColumn { get; set; }
        public bool AutoGenerateColumns { get; set; } = true;
        public bool AutoGenerateDeleteColumn { get { return (bool)(ViewState["AutoDel"] ?? false); } set { ViewState["AutoDel"] = value; } }
        public bool AutoGenerateEditColumn { get; set; }
        public bool AllowMultiRowSelection { get; set; }
        public bool AllowMultiRowEdit { get; set; }
        /// <summary>
        /// AllowAutomaticDeletes, AllowAutomaticInserts and AllowAutomaticUpdates are only stored
        /// here. The stub runs no data operation itself, while Telerik's grid uses these to perform
        /// the change through a data source control.
        /// </summary>
        public bool AllowAutomaticDeletes { get; set; }
        public bool AllowAutomaticInserts { get; set; }
        public bool AllowAutomaticUpdates { get; set; }
        public bool EnableLinqExpressions { get; set; }
        /// <summary>
        /// EnableHeaderContextMenu, ShowGroupPanel and GroupingSettings are only stored in this
        /// stub, and no header menu or grouping is built. Telerik's grid offers both.
        /// </summary>
        public bool EnableHeaderContextMenu { get; set; }
        public bool EnableHeaderContextFilterMenu { get; set; }
        public bool ShowStatusBar { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowFooter { get; set; }
        public GridLines GridLines { get; set; }
        /// <summary>
        /// Skin, EnableEmbeddedSkins and RenderMode are only stored here. The markup uses fixed
        /// class names such as rgMasterTable, rgRow and rgSelectedRow and embeds no skin styles,
        /// whereas Telerik's grid picks its look and markup from these settings.
        /// </summary>
        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; }
        public RenderMode RenderMode { get; set; }
        public string Culture { get; set; }

        public event GridNeedDataSourceEventHandler NeedDataSource;
        public event GridCommandEventHandler ItemCommand, DeleteCommand, UpdateCommand, InsertCommand, EditCommand, CancelCommand, SortCommand;
        public event GridItemEventHandler ItemCreated, ItemDataBound;
        public event GridPageChangedEventHandler PageIndexChanged;
        public event GridColumnCreatedEventHandler ColumnCreated;
        public event EventHandler SelectedIndexChanged;

        public GridDataItemCollection Items { get { return master.Items; } }
        public GridItemCollection SelectedItems { get { return new GridItemCollection(master.Items.Where(i => i.Selected).Cast<GridItem>().ToList()); } }
        public int[] SelectedIndexes { get { return master.Items.Where(i => i.Selected).Select(i => i.ItemIndex).ToArray(); } }
        public GridItemCollection EditItems { get { return new GridItemCollection(master.GetItems(GridItemType.EditFormItem).ToList()); } }
        public int PageCount { get { return master.PageCount; } }

        internal void EnsureRows() { EnsureChildControls(); }
        internal StateBag State { get { return ViewState; } }
        internal void RequireRebind() { needRebind = true; }
        internal void OnItemCreated(GridItem item) { if (ItemCreated != null) ItemCreated(this, new GridItemEventArgs(item)); }
        internal void OnItemDataBound(GridItem item) { if (ItemDataBound != null) ItemDataBound(this, new GridItemEventArgs(item)); }
        internal void OnColumnCreated(GridColumnCreatedEventArgs e) { if (ColumnCreated != null) ColumnCreated(this, e); }

        /// <summary>Asks the page for the data (NeedDataSource) and binds it.</summary>
        public void Rebind()
        {
            if (NeedDataSource != null)
                NeedDataSource(this, new GridNeedDataSourceEventArgs(!Page.IsPostBack ? GridRebindReason.InitialLoad : GridRebindReason.ExplicitRebind));
            DataBind();
        }

        protected override int CreateChildControls(IEnumerable dataSource, bool dataBinding)
        {
            Controls.Add(master);
            int n = master.Build(dataSource, dataBinding);
            if (dataBinding) { boundThisRequest = true; needRebind = false; ViewState["_rows"] = n; }
            return n;
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            master.LoadState();
        }
        protected override object SaveViewState()
        {
            master.SaveState();
            return base.SaveViewState();
        }

        protected override void OnInit(EventArgs e) { base.OnInit(e); Page.RegisterRequiresPostBack(this); }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var ge = args as GridCommandEventArgs;
            if (ge == null) return false;
            HandleCommand(ge);
            return true;
        }

        internal void HandleCommand(GridCommandEventArgs e)
        {
            if (ItemCommand != null) ItemCommand(this, e);
            if (e.Canceled) return;
            string name = e.CommandName ?? "";
            var item = e.Item;
            switch (name.ToLowerInvariant())
            {
                case "edit":
                    if (EditCommand != null) EditCommand(this, e);
                    if (!e.Canceled && item != null) master.SetEdit(item.ItemIndex, true);
                    break;
                case "initinsert":
                    master.ClearEditItems(); master.IsItemInserted = true;
                    break;
                case "cancel":
                    if (CancelCommand != null) CancelCommand(this, e);
                    if (e.Canceled) break;
                    if (item is GridEditFormInsertItem) master.IsItemInserted = false;
                    else if (item != null) master.SetEdit(item.ItemIndex, false);
                    break;
                case "update":
                case "performupdate":
                    if (UpdateCommand != null) UpdateCommand(this, e);
                    if (!e.Canceled && item != null) master.SetEdit(item.ItemIndex, false);
                    break;
                case "performinsert":
                    if (InsertCommand != null) InsertCommand(this, e);
                    if (!e.Canceled) master.IsItemInserted = false;
                    break;
                case "delete":
                    if (DeleteCommand != null) DeleteCommand(this, e);
                    if (!e.Canceled) { master.ClearEditItems(); needRebind = true; }
                    break;
                case "page":
                    int page = master.CurrentPageIndex, n;
                    string arg = Convert.ToString(e.CommandArgument);
                    if (arg == "First") page = 0; else if (arg == "Prev") page--; else if (arg == "Next") page++;
                    else if (arg == "Last") page = master.PageCount - 1; else if (int.TryParse(arg, out n)) page = n - 1;
                    page = Math.Max(0, Math.Min(master.PageCount - 1, page));
                    var pe = new GridPageChangedEventArgs(item, e.CommandSource, e, page);
                    if (PageIndexChanged != null) PageIndexChanged(this, pe);
                    if (!pe.Canceled) { master.CurrentPageIndex = page; master.ClearEditItems(); needRebind = true; }
                    break;
                case "sort":
                    if (SortCommand != null) SortCommand(this, e);
                    if (e.Canceled) break;
                    string expr = Convert.ToString(e.CommandArgument), cur = master.SortExpression;
                    master.SortExpression = cur == expr ? expr + " DESC" : cur == expr + " DESC" ? "" : expr;
                    needRebind = true;
                    break;
                case "filter":
                    master.ApplyFilter(item, Convert.ToString(e.CommandArgument));
                    needRebind = true;
                    break;
                case "select":
                case "deselect":
                    if (item != null) { item.Selected = name.ToLowerInvariant() == "select"; if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty); }
                    break;
                case "rebindgrid":
                    needRebind = true;
                    break;
            }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string argument)
        {
            argument = argument ?? "";
            if (argument.StartsWith("RowClick:"))
            {
                int i;
                if (!int.TryParse(argument.Substring(9), out i)) return;
                var items = master.Items;
                if (i < 0 || i >= items.Count) return;
                if (!AllowMultiRowSelection) foreach (var it in items) it.Selected = false;
                items[i].Selected = true;
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            }
            else if (argument == "Rebind") needRebind = true;
            else if (argument.StartsWith("Cmd:"))
            {
                var p = argument.Substring(4).Split(new[] { ':' }, 3);
                int i;
                GridItem item = p.Length > 2 && int.TryParse(p[2], out i) && i >= 0 && i < master.Items.Count ? master.Items[i] : null;
                HandleCommand(new GridCommandEventArgs(item, this, new CommandEventArgs(p[0], p.Length > 1 ? p[1] : "")));
            }
        }

        bool IPostBackDataHandler.LoadPostData(string key, NameValueCollection post)
        {
            string sel = post[UniqueID + "$sel"];
            if (sel == null || !ClientSettings.Selecting.AllowRowSelect) return false;
            var set = new HashSet<string>(sel.Split(','));
            foreach (var it in master.Items) it.State["Sel"] = set.Contains(it.ItemIndex.ToString(CultureInfo.InvariantCulture));
            return false;
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        protected override void OnPreRender(EventArgs e)
        {
            if (!boundThisRequest && (needRebind || ViewState["_rows"] == null)) Rebind();
            else EnsureChildControls();
            base.OnPreRender(e);
            // The shared script, then the grid's, then this grid's call: startup scripts run in order.
            ClientScript.Register(this, null);
            Page.ClientScript.RegisterStartupScript(typeof(RadGrid), "grid", GridScript, true);
            ClientScript.Register(this, "__rs.grid('" + ClientID + "','" + ClientID + "_sel'," + (AllowMultiRowSelection ? "true" : "false") + ","
                + (ClientSettings.EnablePostBackOnRowClick ? "true" : "false") + ",'" + UniqueID + "');");
        }

        /// <summary>
        /// The client object here offers only the methods listed. For example, get_selectedItems
        /// gives objects with nothing but get_element, and fireCommand and rebind simply post back.
        /// Telerik's client grid objects have a much larger API, including data key values and
        /// client events.
        /// </summary>
        const string GridScript = @"__rs.grid=function(id,field,multi,post,uid){var root=document.getElementById(id),hf=document.getElementById(field);
function rows(){return root.querySelectorAll('tr[data-i]')}
function set(tr,on){tr.className=tr.className.replace(/\s*rgSelectedRow/g,'')+(on?' rgSelectedRow':'');var c=tr.querySelector('input.rgSelect');if(c)c.checked=on}
function save(){var s=[],r=rows();for(var i=0;i<r.length;i++)if(r[i].className.indexOf('rgSelectedRow')>=0)s.push(r[i].getAttribute('data-i'));hf.value=s.join(',')}
var o={click:function(tr,ev){var t=ev&&(ev.target||ev.srcElement);if(t&&(t.tagName=='A'||t.tagName=='SELECT'||t.tagName=='BUTTON'||t.tagName=='TEXTAREA'||(t.tagName=='INPUT'&&t.className!='rgSelect')))return;
var on=tr.className.indexOf('rgSelectedRow')<0;if(!multi){var r=rows();for(var i=0;i<r.length;i++)set(r[i],false)}set(tr,on);save();if(post&&on)__rs.post(uid,'RowClick:'+tr.getAttribute('data-i'))},
get_masterTableView:function(){return {get_selectedItems:function(){var s=[],r=rows();for(var i=0;i<r.length;i++)if(r[i].className.indexOf('rgSelectedRow')>=0)s.push({get_element:function(){return r[i]}});return s},
clearSelectedItems:function(){var r=rows();for(var i=0;i<r.length;i++)set(r[i],false);save()},selectItem:function(i){var r=rows();if(r[i]){set(r[i],true);save()}},
rebind:function(){__rs.post(uid,'Rebind')},fireCommand:function(n,a){__rs.post(uid,'Cmd:'+n+':'+(a==null?'':a))},get_dataItems:function(){return rows()}}},
repaint:function(){}};return __rs.reg(id,o)};";

        protected override void RenderContents(HtmlTextWriter w)
        {
            bool selectable = ClientSettings.Selecting.AllowRowSelect;
            var sel = master.Items.Where(i => i.Selected).Select(i => i.ItemIndex.ToString(CultureInfo.InvariantCulture));
            w.Write("<input type=\"hidden\" id=\"" + ClientID + "_sel\" name=\"" + UniqueID + "$sel\" value=\"" + string.Join(",", sel) + "\" />");
            var cols = master.RenderColumns;
            foreach (var item in master.Items)
            {
                item.Attributes["data-i"] = item.ItemIndex.ToString(CultureInfo.InvariantCulture);
                item.CssClass = (item.ItemType == GridItemType.AlternatingItem ? "rgAltRow" : "rgRow") + (item.Selected ? " rgSelectedRow" : "");
                if (selectable) item.Attributes["onclick"] = "__rs.o['" + ClientID + "'].click(this,event)";
                for (int k = 0; k < cols.Count && k < item.Cells.Count; k++)
                    if (cols[k] is GridClientSelectColumn && item.Cells[k].Controls.Count > 0 && item.Cells[k].Controls[0] is LiteralControl)
                        ((LiteralControl)item.Cells[k].Controls[0]).Text = "<input type=\"checkbox\" class=\"rgSelect\"" + (item.Selected ? " checked=\"checked\"" : "") + " />";
            }
            base.RenderContents(w);
        }
    }
}
