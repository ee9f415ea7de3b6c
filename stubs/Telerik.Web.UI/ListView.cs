// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: RadListView (a templated data-bound list, as
// ListView: layout template with an item placeholder, item templates, paging, "contains" filters,
// NeedDataSource) and RadDataPager with its fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum RadListViewItemType { DataItem, AlternatingItem, EmptyItem, InsertItem, EditItem }
    public class RadListViewNeedDataSourceEventArgs : EventArgs { public GridRebindReason RebindReason { get; internal set; } }
    public class RadListViewPageChangedEventArgs : EventArgs
    {
        public RadListViewPageChangedEventArgs(int newIndex) { NewPageIndex = newIndex; }
        public int NewPageIndex { get; private set; }
        public bool Canceled { get; set; }
    }
    public class RadListViewPageSizeChangedEventArgs : EventArgs
    {
        public RadListViewPageSizeChangedEventArgs(int size) { NewPageSize = size; }
        public int NewPageSize { get; private set; }
        public bool Canceled { get; set; }
    }
    public class RadListViewItemEventArgs : EventArgs
    {
        public RadListViewItemEventArgs(RadListViewDataItem item) { Item = item; }
        public RadListViewDataItem Item { get; private set; }
    }
    public delegate void RadListViewNeedDataSourceEventHandler(object sender, RadListViewNeedDataSourceEventArgs e);
    public delegate void RadListViewPageChangedEventHandler(object sender, RadListViewPageChangedEventArgs e);
    public delegate void RadListViewPageSizeChangedEventHandler(object sender, RadListViewPageSizeChangedEventArgs e);
    public delegate void RadListViewItemEventHandler(object sender, RadListViewItemEventArgs e);

    public class RadListViewDataItem : Control, INamingContainer, IDataItemContainer
    {
        internal RadListViewDataItem(RadListViewItemType type, int index) { ItemType = type; DisplayIndex = index; }
        public RadListViewItemType ItemType { get; private set; }
        public object DataItem { get; set; }
        public int DataItemIndex { get; internal set; }
        public int DisplayIndex { get; private set; }
        public bool Selected { get; set; }
    }

    /// <summary>Filters kept between requests: each is a field that must contain a value.</summary>
    public class RadListViewFilterExpressions : Collection<KeyValuePair<string, string>>
    {
        public FilterBuilder BuildExpression() { return new FilterBuilder(this); }
        public class FilterBuilder
        {
            readonly RadListViewFilterExpressions owner;
            readonly List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();
            internal FilterBuilder(RadListViewFilterExpressions owner) { this.owner = owner; }
            public FilterBuilder Contains(string field, object value) { parts.Add(new KeyValuePair<string, string>(field, Convert.ToString(value))); return this; }
            public RadListViewFilterExpressions Build() { foreach (var p in parts) owner.Add(p); return owner; }
        }
        internal bool Matches(object row)
        {
            return this.All(f => Convert.ToString(GridTableView.Field(row, f.Key)).IndexOf(f.Value ?? "", StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class RadListView : CompositeDataBoundControl
    {
        bool bound, needRebind;
        readonly RadListViewFilterExpressions filters = new RadListViewFilterExpressions();
        readonly List<RadListViewDataItem> items = new List<RadListViewDataItem>();

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadListView))]
        public ITemplate LayoutTemplate { get; set; }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadListViewDataItem))]
        public ITemplate ItemTemplate { get; set; }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadListViewDataItem))]
        public ITemplate AlternatingItemTemplate { get; set; }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadListView))]
        public ITemplate EmptyDataTemplate { get; set; }
        public string ItemPlaceholderID { get; set; } = "itemPlaceholder";
        public bool AllowPaging { get; set; }
        public bool AllowCustomPaging { get; set; }
        public bool AllowMultiItemSelection { get; set; }
        public string[] DataKeyNames { get; set; }
        /// <summary>
        /// Skin is only stored here and applies no styling in this stub, unlike Telerik, whose
        /// controls load the CSS of the named skin.
        /// </summary>
        public string Skin { get; set; }
        public int PageSize { get { return (int)(ViewState["PageSize"] ?? 10); } set { ViewState["PageSize"] = value; } }
        public int CurrentPageIndex { get { return (int)(ViewState["Page"] ?? 0); } set { ViewState["Page"] = value; } }
        public int VirtualItemCount { get { return (int)(ViewState["Virtual"] ?? 0); } set { ViewState["Virtual"] = value; } }
        public int PageCount { get { return (int)(ViewState["Pages"] ?? 1); } }
        public int TotalRowCount { get { return (int)(ViewState["Total"] ?? 0); } }
        public RadListViewFilterExpressions FilterExpressions { get { return filters; } }
        public IList<RadListViewDataItem> Items { get { EnsureChildControls(); return items; } }

        public event RadListViewNeedDataSourceEventHandler NeedDataSource;
        public event RadListViewPageChangedEventHandler PageIndexChanged;
        public event RadListViewPageSizeChangedEventHandler PageSizeChanged;
        public event RadListViewItemEventHandler ItemDataBound, ItemCreated;

        public void Rebind()
        {
            if (NeedDataSource != null) NeedDataSource(this, new RadListViewNeedDataSourceEventArgs());
            DataBind();
        }

        internal void ChangePage(string arg)
        {
            int page = CurrentPageIndex, n;
            if (arg == "First") page = 0; else if (arg == "Prev") page--; else if (arg == "Next") page++;
            else if (arg == "Last") page = PageCount - 1; else if (int.TryParse(arg, out n)) page = n - 1;
            page = Math.Max(0, Math.Min(PageCount - 1, page));
            var e = new RadListViewPageChangedEventArgs(page);
            if (PageIndexChanged != null) PageIndexChanged(this, e);
            if (!e.Canceled) { CurrentPageIndex = page; needRebind = true; }
        }
        internal void ChangePageSize(int size)
        {
            var e = new RadListViewPageSizeChangedEventArgs(size);
            if (PageSizeChanged != null) PageSizeChanged(this, e);
            if (!e.Canceled) { PageSize = size; CurrentPageIndex = 0; needRebind = true; }
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var ce = args as CommandEventArgs;
            // Only the Page command is handled here, and every other command keeps bubbling to the
            // page. The Telerik list view also acts on its own built-in commands, such as edit,
            // update, delete and sort.
            if (ce != null && ce.CommandName == "Page") { ChangePage(Convert.ToString(ce.CommandArgument)); return true; }
            return false;
        }

        protected override object SaveViewState()
        {
            ViewState["Filters"] = filters.Select(f => f.Key + "\u001f" + f.Value).ToArray();
            return base.SaveViewState();
        }
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            filters.Clear();
            foreach (string f in (ViewState["Filters"] as string[]) ?? new string[0]) { var p = f.Split('\u001f'); filters.Add(new KeyValuePair<string, string>(p[0], p[1])); }
        }

        protected override int CreateChildControls(IEnumerable data, bool binding)
        {
            items.Clear();
            var rows = new List<object>();
            if (binding)
            {
                if (data != null) rows.AddRange(data.Cast<object>().Where(filters.Matches));
                int total = AllowCustomPaging ? VirtualItemCount : rows.Count;
                int pages = AllowPaging ? Math.Max(1, (total + PageSize - 1) / Math.Max(1, PageSize)) : 1;
                if (CurrentPageIndex >= pages) CurrentPageIndex = pages - 1;
                if (AllowPaging && !AllowCustomPaging) rows = rows.Skip(CurrentPageIndex * PageSize).Take(PageSize).ToList();
                ViewState["Pages"] = pages; ViewState["Total"] = total;
                bound = true; needRebind = false;
            }
            else if (data != null) foreach (object o in data) rows.Add(null);

            if (rows.Count == 0 && binding && EmptyDataTemplate != null) { EmptyDataTemplate.InstantiateIn(this); return 0; }
            Control host = this;
            int at = 0;
            if (LayoutTemplate != null)
            {
                LayoutTemplate.InstantiateIn(this);
                var ph = FindControl(ItemPlaceholderID);
                if (ph != null) { host = ph.Parent; at = host.Controls.IndexOf(ph); host.Controls.Remove(ph); }
            }
            else at = Controls.Count;
            for (int i = 0; i < rows.Count; i++)
            {
                bool alt = i % 2 == 1 && AlternatingItemTemplate != null;
                var item = new RadListViewDataItem(i % 2 == 1 ? RadListViewItemType.AlternatingItem : RadListViewItemType.DataItem, i)
                { DataItemIndex = (AllowPaging ? CurrentPageIndex * PageSize : 0) + i };
                (alt ? AlternatingItemTemplate : ItemTemplate ?? new EmptyTemplate()).InstantiateIn(item);
                host.Controls.AddAt(at++, item);
                items.Add(item);
                if (ItemCreated != null) ItemCreated(this, new RadListViewItemEventArgs(item));
                if (binding)
                {
                    item.DataItem = rows[i];
                    item.DataBind();
                    if (ItemDataBound != null) ItemDataBound(this, new RadListViewItemEventArgs(item));
                }
            }
            if (binding) foreach (Control c in Controls) if (!(c is RadListViewDataItem)) c.DataBind();
            return rows.Count;
        }
        class EmptyTemplate : ITemplate { public void InstantiateIn(Control container) { } }

        protected override void OnPreRender(EventArgs e)
        {
            if (!bound && (needRebind || !Page.IsPostBack)) Rebind(); else EnsureChildControls();
            base.OnPreRender(e);
        }
        protected override void Render(HtmlTextWriter writer) { RenderContents(writer); }
    }

    // ----- pager -----
    public enum PagerButtonType { Numeric, FirstPrev, NextLast, PrevNext, FirstPrevNextLast, NextPrevAndNumeric }

    public abstract class RadDataPagerField
    {
        internal abstract void Create(RadDataPagerFieldItem item, RadDataPager pager);
        public bool Visible { get; set; } = true;
    }
    public class RadDataPagerButtonField : RadDataPagerField
    {
        public PagerButtonType FieldType { get; set; } = PagerButtonType.NextPrevAndNumeric;
        public int PageButtonCount { get; set; } = 10;
        public string FirstButtonText { get; set; } = "&laquo;";
        public string PrevButtonText { get; set; } = "&lsaquo;";
        public string NextButtonText { get; set; } = "&rsaquo;";
        public string LastButtonText { get; set; } = "&raquo;";
        internal override void Create(RadDataPagerFieldItem item, RadDataPager pager)
        {
            int page = pager.CurrentPageIndex, pages = pager.PageCount;
            Action<string, string, bool> add = (t, a, en) => { item.Controls.Add(new LinkButton { Text = t, CommandName = "Page", CommandArgument = a, Enabled = en, CausesValidation = false }); item.Controls.Add(new LiteralControl(" ")); };
            var t0 = FieldType;
            if (t0 == PagerButtonType.FirstPrev || t0 == PagerButtonType.FirstPrevNextLast) add(FirstButtonText, "First", page > 0);
            if (t0 != PagerButtonType.Numeric && t0 != PagerButtonType.NextLast) add(PrevButtonText, "Prev", page > 0);
            if (t0 == PagerButtonType.Numeric || t0 == PagerButtonType.NextPrevAndNumeric)
                for (int i = Math.Max(0, page - PageButtonCount / 2); i < pages && i < Math.Max(0, page - PageButtonCount / 2) + PageButtonCount; i++)
                    add((i + 1).ToString(CultureInfo.InvariantCulture), (i + 1).ToString(CultureInfo.InvariantCulture), i != page);
            if (t0 != PagerButtonType.Numeric && t0 != PagerButtonType.FirstPrev) add(NextButtonText, "Next", page < pages - 1);
            if (t0 == PagerButtonType.NextLast || t0 == PagerButtonType.FirstPrevNextLast) add(LastButtonText, "Last", page < pages - 1);
        }
    }
    public class RadDataPagerPageSizeField : RadDataPagerField
    {
        public string PageSizeText { get; set; } = "Page size:";
        public string PageSizes { get; set; } = "10 20 50";
        /// <summary>
        /// The width is stored but never applied to the combo box built in Create, so it has no
        /// effect in this stub. In Telerik the page-size combo takes this width.
        /// </summary>
        public Unit PageSizeComboWidth { get; set; }
        internal override void Create(RadDataPagerFieldItem item, RadDataPager pager)
        {
            item.Controls.Add(new LiteralControl(PageSizeText + " "));
            var combo = new RadComboBox { ID = "PageSizeComboBox", AutoPostBack = true };
            foreach (string s in PageSizes.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries)) combo.Items.Add(new RadComboBoxItem(s, s));
            item.Controls.Add(combo);
            combo.SelectedValue = pager.PageSize.ToString(CultureInfo.InvariantCulture);
            combo.SelectedIndexChanged += (o, e) => pager.PageSize = int.Parse(e.Value, CultureInfo.InvariantCulture);
        }
    }
    public class RadDataPagerTemplatePageField : RadDataPagerField
    {
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadDataPagerFieldItem))]
        public ITemplate PagerTemplate { get; set; }
        internal override void Create(RadDataPagerFieldItem item, RadDataPager pager) { if (PagerTemplate != null) PagerTemplate.InstantiateIn(item); }
    }
    public class RadDataPagerGoToPageField : RadDataPagerField
    {
        public string CurrentPageText { get; set; } = "Page:";
        public string SubmitButtonText { get; set; } = "Go";
        internal override void Create(RadDataPagerFieldItem item, RadDataPager pager)
        {
            var tb = new TextBox { ID = "GoToPageTextBox", Text = (pager.CurrentPageIndex + 1).ToString(CultureInfo.InvariantCulture), Columns = 3 };
            var b = new Button { Text = SubmitButtonText, CausesValidation = false };
            b.Click += (o, e) => pager.ListView.ChangePage(tb.Text);
            item.Controls.Add(new LiteralControl(CurrentPageText + " "));
            item.Controls.Add(tb);
            item.Controls.Add(b);
        }
    }

    public class RadDataPagerFieldItem : Control, INamingContainer, IDataItemContainer
    {
        internal RadDataPagerFieldItem(RadDataPager owner, RadDataPagerField field) { Owner = owner; Field = field; }
        public RadDataPager Owner { get; private set; }
        public RadDataPagerField Field { get; private set; }
        public object DataItem { get { return Owner; } }
        public int DataItemIndex { get { return 0; } }
        public int DisplayIndex { get { return 0; } }
    }

    /// <summary>Pages the list view named by PagedControlID (or the one it sits in).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class RadDataPager : WebControl, INamingContainer
    {
        public RadDataPager() : base(HtmlTextWriterTag.Div) { }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Collection<RadDataPagerField> Fields { get; } = new Collection<RadDataPagerField>();
        public string PagedControlID { get; set; }
        public string Skin { get; set; }
        /// <summary>
        /// This flag is stored but ignored: the pager still posts back through link-button
        /// commands. In Telerik, SEO paging renders the page buttons as plain links that carry the
        /// page number in the query string.
        /// </summary>
        public bool AllowSEOPaging { get; set; }

        internal RadListView ListView
        {
            get
            {
                for (Control c = Parent; c != null; c = c.Parent)
                {
                    var lv = c as RadListView;
                    if (lv != null && (string.IsNullOrEmpty(PagedControlID) || lv.ID == PagedControlID)) return lv;
                    if (!string.IsNullOrEmpty(PagedControlID) && c is INamingContainer) { lv = c.FindControl(PagedControlID) as RadListView; if (lv != null) return lv; }
                }
                return null;
            }
        }
        public int PageSize
        {
            get { var lv = ListView; return lv == null ? 10 : lv.PageSize; }
            set { var lv = ListView; if (lv != null && lv.PageSize != value) lv.ChangePageSize(value); }
        }
        public int CurrentPageIndex { get { var lv = ListView; return lv == null ? 0 : lv.CurrentPageIndex; } }
        public int PageCount { get { var lv = ListView; return lv == null ? 1 : lv.PageCount; } }
        public int TotalRowCount { get { var lv = ListView; return lv == null ? 0 : lv.TotalRowCount; } }
        public int StartRowIndex { get { return CurrentPageIndex * PageSize; } }
        public int MaximumRows { get { return PageSize; } }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            foreach (var f in Fields)
            {
                if (!f.Visible) continue;
                var item = new RadDataPagerFieldItem(this, f);
                Controls.Add(item);
                f.Create(item, this);
            }
        }
        protected override void OnLoad(EventArgs e) { base.OnLoad(e); EnsureChildControls(); }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ChildControlsCreated = false;      // show the page numbers as they are now
            EnsureChildControls();
            foreach (Control c in Controls) c.DataBind();
        }
        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var ce = args as CommandEventArgs;
            var lv = ListView;
            if (ce != null && ce.CommandName == "Page" && lv != null) { lv.ChangePage(Convert.ToString(ce.CommandArgument)); return true; }
            return false;
        }
    }
}
