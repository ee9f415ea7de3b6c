// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: RadMenu, RadContextMenu, RadPanelBar, RadTreeView,
// RadToolBar (nested lists of items that are controls; a click posts back and raises the control's
// event; the selected and checked items come back in hidden fields) and RadListBox (a list whose
// checked, selected, reordered and transferred items come back on postback).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>An item that holds sub-items of its own kind.</summary>
    public abstract class NavItem<T> : ControlItem where T : NavItem<T>, new()
    {
        ControlItemCollection<T> items;
        protected NavItem() { }
        protected NavItem(string text, string value) : base(text, value) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ControlItemCollection<T> Items
        {
            get
            {
                if (items == null) { items = new ControlItemCollection<T>(this, ViewState, "_items", () => new T()); ChildList = items; }
                return items;
            }
        }
        internal bool HasItems { get { return items != null && items.Count > 0; } }
        /// <summary>Sub-items added on an earlier request come back with the item's own state.</summary>
        protected override void LoadViewState(object savedState)
        {
            if (items == null) { var list = Items; }
            base.LoadViewState(savedState);
        }
        public bool Expanded { get { return Get("Exp", false); } set { Set("Exp", value); } }
        public bool Checked { get { return Get("Chk", false); } set { Set("Chk", value); } }
        public bool Checkable { get { return Get("Ckb", true); } set { Set("Ckb", value); } }
        public bool IsSeparator { get; set; }
        public string CommandName { get { return Get("Cmd", ""); } set { Set("Cmd", value); } }
        public string CommandArgument { get { return Get("Arg", ""); } set { Set("Arg", value); } }
        public string PostBackUrl { get; set; }
        public string SelectedImageUrl { get; set; }
        public string HoveredImageUrl { get; set; }
        public string Category { get; set; }
        public bool PostBack { get { return Get("PB", true); } set { Set("PB", value); } }
        internal T ParentNav { get { return Parent as T; } }

        public T FindItemByValue(string value) { foreach (T i in GetAllItems()) if (i.Value == value) return i; return null; }
        public T FindItemByText(string text) { foreach (T i in GetAllItems()) if (i.Text == text) return i; return null; }
        public IList<T> GetAllItems()
        {
            var all = new List<T>();
            if (items != null) foreach (T i in items) { all.Add(i); all.AddRange(i.GetAllItems()); }
            return all;
        }
        internal string Path { get { var p = ParentNav; return (p == null ? "" : p.Path + ":") + Index; } }
    }

    /// <summary>Shared base: a nested list of items; a click posts back with the item's path.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public abstract class NavControl<T> : WebControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler where T : NavItem<T>, new()
    {
        readonly ControlItemCollection<T> items;
        protected NavControl() : base(HtmlTextWriterTag.Div)
        {
            items = new ControlItemCollection<T>(this, ViewState, "_items", () => new T()) { TemplateSource = () => ItemTemplate };
        }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ControlItemCollection<T> Items { get { return items; } }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(ControlItem))]
        public ITemplate ItemTemplate { get; set; }
        public bool CheckBoxes { get; set; }
        public bool CausesValidation { get; set; }
        public string ValidationGroup { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }
        public string DataFieldID { get; set; }
        public string DataFieldParentID { get; set; }
        /// <summary>
        /// OnDataBinding never reads this, so bound items get no NavigateUrl; Telerik fills each
        /// item's NavigateUrl from the named field.
        /// </summary>
        public string DataNavigateUrlField { get; set; }
        public object DataSource { get; set; }
        // looks only
        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; }
        public string Flow { get; set; }
        public ExpandMode ExpandMode { get; set; }
        public AnimationSettings ExpandAnimation { get; } = new AnimationSettings();
        public AnimationSettings CollapseAnimation { get; } = new AnimationSettings();
        public bool EnableRoundedCorners { get; set; }
        public bool EnableShadows { get; set; }
        public bool ClickToOpen { get; set; }
        public RenderMode RenderMode { get; set; }
        /// <summary>
        /// None of these client handler names is written to the page, so no client function runs on
        /// a click here; in Telerik each names a client-side function that is called on that event.
        /// </summary>
        public string OnClientItemClicked { get; set; }
        public string OnClientItemClicking { get; set; }
        public string OnClientNodeClicked { get; set; }
        public string OnClientButtonClicked { get; set; }

        public T FindItemByValue(string value) { foreach (T i in GetAllItems()) if (i.Value == value) return i; return null; }
        public T FindItemByValue(string value, bool ignoreCase)
        {
            foreach (T i in GetAllItems()) if (string.Equals(i.Value, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return i;
            return null;
        }
        public T FindItemByText(string text) { foreach (T i in GetAllItems()) if (i.Text == text) return i; return null; }
        public IList<T> GetAllItems()
        {
            var all = new List<T>();
            foreach (T i in items) { all.Add(i); all.AddRange(i.GetAllItems()); }
            return all;
        }
        public T SelectedItem { get { foreach (T i in GetAllItems()) if (i.Selected) return i; return null; } }
        public string SelectedValue { get { var i = SelectedItem; return i == null ? "" : i.Value; } }
        public void ClearSelectedItem() { foreach (T i in GetAllItems()) i.Selected = false; }
        public IList<T> CheckedItems { get { var l = new List<T>(); foreach (T i in GetAllItems()) if (i.Checked) l.Add(i); return l; } }

        internal void Select(T item)
        {
            foreach (T i in GetAllItems()) if (i != item) i.Set("Sel", false);
            if (item != null) item.Set("Sel", true);
        }

        T ByPath(string path)
        {
            ControlItemCollection<T> list = items;
            T found = null;
            foreach (string part in path.Split(':'))
            {
                int i;
                if (list == null || !int.TryParse(part, out i) || i < 0 || i >= list.Count) return null;
                found = list[i];
                list = found.HasItems ? found.Items : null;
            }
            return found;
        }

        protected override object SaveViewState() { ((IItemList)items).SaveCount(); return base.SaveViewState(); }
        protected override void LoadViewState(object s) { base.LoadViewState(s); ((IItemList)items).RestoreCount(); }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            if (DataSource == null) return;
            var rows = DataSource as System.Collections.IEnumerable;
            if (DataSource is System.Data.DataTable) rows = ((System.Data.DataTable)DataSource).DefaultView;
            items.Clear();
            var byId = new Dictionary<string, T>();
            var pending = new List<KeyValuePair<T, string>>();
            foreach (object row in rows)
            {
                var it = new T { DataItem = row };
                it.Text = Convert.ToString(string.IsNullOrEmpty(DataTextField) ? row : DataBinder.GetPropertyValue(row, DataTextField));
                it.Value = string.IsNullOrEmpty(DataValueField) ? it.Text : Convert.ToString(DataBinder.GetPropertyValue(row, DataValueField));
                string parent = string.IsNullOrEmpty(DataFieldParentID) ? null : Convert.ToString(DataBinder.GetPropertyValue(row, DataFieldParentID));
                if (!string.IsNullOrEmpty(DataFieldID)) byId[Convert.ToString(DataBinder.GetPropertyValue(row, DataFieldID))] = it;
                pending.Add(new KeyValuePair<T, string>(it, parent));
            }
            foreach (var p in pending)
            {
                T parent;
                if (!string.IsNullOrEmpty(p.Value) && byId.TryGetValue(p.Value, out parent)) parent.Items.Add(p.Key); else items.Add(p.Key);
                p.Key.DataBind();
            }
        }

        protected override void OnInit(EventArgs e) { base.OnInit(e); Page.RegisterRequiresPostBack(this); }

        bool IPostBackDataHandler.LoadPostData(string key, NameValueCollection post)
        {
            string sel = post[UniqueID + "$sel"];
            if (sel != null) Select(sel.Length == 0 ? null : ByPath(sel));
            if (CheckBoxes)
            {
                var chk = new HashSet<string>((post[UniqueID + "$chk"] ?? "").Split(','));
                foreach (T i in GetAllItems()) i.Checked = chk.Contains(i.Path);
            }
            return false;
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        void IPostBackEventHandler.RaisePostBackEvent(string argument)
        {
            if (argument == null || !argument.StartsWith("i:")) return;
            T item = ByPath(argument.Substring(2));
            if (item == null) return;
            if (CausesValidation) Page.Validate(ValidationGroup);
            Select(item);
            OnItemClick(item);
        }
        protected abstract void OnItemClick(T item);
        protected virtual bool PostsBack(T item) { return item.PostBack && string.IsNullOrEmpty(item.NavigateUrl); }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The client object registered here always returns null from get_selectedItem, keeps
            // the item count fixed at render time, and has commitChanges and trackChanges that do
            // nothing; Telerik's client objects return the current selected item and send
            // client-side changes back to the server.
            ClientScript.Register(this, "__rs.reg('" + ClientID + "',{get_selectedItem:function(){return null},get_items:function(){return {get_count:function(){return "
                + items.Count + "}}},commitChanges:function(){},trackChanges:function(){}});");
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            var sel = SelectedItem;
            w.Write("<input type=\"hidden\" id=\"" + ClientID + "_sel\" name=\"" + UniqueID + "$sel\" value=\"" + (sel == null ? "" : sel.Path) + "\" />");
            RenderList(w, items);
        }
        void RenderList(HtmlTextWriter w, ControlItemCollection<T> list)
        {
            w.Write("<ul>");
            foreach (T i in list)
            {
                if (!i.Visible) continue;
                w.Write("<li id=\"" + i.ClientID + "\"" + (i.Selected ? " class=\"rSelected\"" : "") + (i.ToolTip.Length > 0 ? " title=\"" + ClientScript.Enc(i.ToolTip) + "\"" : "") + ">");
                if (CheckBoxes && i.Checkable)
                    w.Write("<input type=\"checkbox\" name=\"" + UniqueID + "$chk\" value=\"" + i.Path + "\"" + (i.Checked ? " checked=\"checked\"" : "") + " />");
                if (i.HasTemplateContent) i.RenderTemplateContent(w);
                else if (i.IsSeparator) w.Write("<hr/>");
                else
                {
                    string click = "document.getElementById('" + ClientID + "_sel').value='" + i.Path + "';"
                        + (PostsBack(i) ? "__rs.post('" + UniqueID + "','i:" + i.Path + "');" : "") + "return " + (i.NavigateUrl.Length > 0 ? "true" : "false") + ";";
                    w.Write("<a href=\"" + (i.NavigateUrl.Length > 0 ? ClientScript.Enc(ResolveClientUrl(i.NavigateUrl)) : "#") + "\""
                        + (i.Enabled && Enabled ? " onclick=\"" + click + "\"" : " class=\"rDisabled\"") + ">");
                    if (i.ImageUrl.Length > 0) w.Write("<img src=\"" + ClientScript.Enc(ResolveClientUrl(i.ImageUrl)) + "\" alt=\"\" />");
                    w.Write(HttpUtility.HtmlEncode(i.Text) + "</a>");
                }
                if (i.HasItems) RenderList(w, i.Items);
                w.Write("</li>");
            }
            w.Write("</ul>");
        }
    }

    // ----- RadMenu -----
    public class RadMenuItem : NavItem<RadMenuItem>
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) : base(text, "") { }
        public RadMenuItem(string text, string value) : base(text, value) { }
    }
    public class RadMenuEventArgs : EventArgs
    {
        public RadMenuEventArgs(RadMenuItem item) { Item = item; }
        public RadMenuItem Item { get; private set; }
    }
    public delegate void RadMenuEventHandler(object sender, RadMenuEventArgs e);
    public class RadMenu : NavControl<RadMenuItem>
    {
        public event RadMenuEventHandler ItemClick;
        protected override void OnItemClick(RadMenuItem item) { if (ItemClick != null) ItemClick(this, new RadMenuEventArgs(item)); }
        protected override bool PostsBack(RadMenuItem item) { return base.PostsBack(item) && ItemClick != null; }
    }
    public class RadContextMenu : RadMenu { }

    // ----- RadPanelBar -----
    public class RadPanelItem : NavItem<RadPanelItem>
    {
        public RadPanelItem() { }
        public RadPanelItem(string text) : base(text, "") { }
        public RadPanelItem(string text, string value) : base(text, value) { }
        public RadPanelBar PanelBar { get { Control c = Parent; while (c != null && !(c is RadPanelBar)) c = c.Parent; return c as RadPanelBar; } }
    }
    public class RadPanelBarEventArgs : EventArgs
    {
        public RadPanelBarEventArgs(RadPanelItem item) { Item = item; }
        public RadPanelItem Item { get; private set; }
    }
    public delegate void RadPanelBarEventHandler(object sender, RadPanelBarEventArgs e);
    public class RadPanelBar : NavControl<RadPanelItem>
    {
        public event RadPanelBarEventHandler ItemClick;
        /// <summary>
        /// Never read in this stub, so expanded state is not kept in a cookie, as Telerik does when
        /// this is set.
        /// </summary>
        public bool PersistStateInCookie { get; set; }
        protected override void OnItemClick(RadPanelItem item) { item.Expanded = !item.Expanded; if (ItemClick != null) ItemClick(this, new RadPanelBarEventArgs(item)); }
        protected override bool PostsBack(RadPanelItem item) { return base.PostsBack(item) && ItemClick != null; }
    }

    // ----- RadTreeView -----
    public class RadTreeNode : NavItem<RadTreeNode>
    {
        public RadTreeNode() { }
        public RadTreeNode(string text) : base(text, "") { }
        public RadTreeNode(string text, string value) : base(text, value) { }
        public ControlItemCollection<RadTreeNode> Nodes { get { return Items; } }
        public RadTreeNode ParentNode { get { return ParentNav; } }
        public RadTreeView TreeView { get { Control c = Parent; while (c != null && !(c is RadTreeView)) c = c.Parent; return c as RadTreeView; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public IList<RadTreeNode> GetAllNodes() { return GetAllItems(); }
        public RadTreeNode FindNodeByValue(string value) { return FindItemByValue(value); }
        public RadTreeNode FindNodeByText(string text) { return FindItemByText(text); }
        public void ExpandParentNodes() { for (var p = ParentNode; p != null; p = p.ParentNode) p.Expanded = true; }
        public override bool Selected
        {
            get { return base.Selected; }
            set { var t = TreeView; if (value && t != null) t.Select(this); else base.Selected = value; }
        }
    }
    public class RadTreeNodeEventArgs : EventArgs
    {
        public RadTreeNodeEventArgs(RadTreeNode node) { Node = node; }
        public RadTreeNode Node { get; private set; }
    }
    public delegate void RadTreeViewEventHandler(object sender, RadTreeNodeEventArgs e);
    public class RadTreeView : NavControl<RadTreeNode>
    {
        public event RadTreeViewEventHandler NodeClick;
        public ControlItemCollection<RadTreeNode> Nodes { get { return Items; } }
        public RadTreeNode SelectedNode { get { return SelectedItem; } }
        public IList<RadTreeNode> SelectedNodes { get { var l = new List<RadTreeNode>(); foreach (var n in GetAllItems()) if (n.Selected) l.Add(n); return l; } }
        public IList<RadTreeNode> CheckedNodes { get { return CheckedItems; } }
        public IList<RadTreeNode> GetAllNodes() { return GetAllItems(); }
        public RadTreeNode FindNodeByValue(string value) { return FindItemByValue(value); }
        public RadTreeNode FindNodeByValue(string value, bool ignoreCase) { return FindItemByValue(value, ignoreCase); }
        public RadTreeNode FindNodeByText(string text) { return FindItemByText(text); }
        public void ExpandAllNodes() { foreach (var n in GetAllItems()) n.Expanded = true; }
        public void CollapseAllNodes() { foreach (var n in GetAllItems()) n.Expanded = false; }
        public void UncheckAllNodes() { foreach (var n in GetAllItems()) n.Checked = false; }
        /// <summary>
        /// These are stored but not read. Select always clears every other node, and checking a
        /// node never checks or clears its children. In Telerik, MultipleSelect lets several nodes
        /// stay selected, and CheckChildNodes and TriStateCheckBoxes carry a check down to child
        /// nodes.
        /// </summary>
        public bool MultipleSelect { get; set; }
        public bool TriStateCheckBoxes { get; set; }
        public bool CheckChildNodes { get; set; }
        public bool EnableDragAndDrop { get; set; }
        public bool ShowLineImages { get; set; }
        protected override void OnItemClick(RadTreeNode item) { if (NodeClick != null) NodeClick(this, new RadTreeNodeEventArgs(item)); }
        protected override bool PostsBack(RadTreeNode item) { return base.PostsBack(item) && NodeClick != null; }
    }

    // ----- RadToolBar -----
    public class RadToolBarItem : NavItem<RadToolBarItem>
    {
        public RadToolBarItem() { }
        public RadToolBarItem(string text) : base(text, "") { }
        public RadToolBar ToolBar { get { Control c = Parent; while (c != null && !(c is RadToolBar)) c = c.Parent; return c as RadToolBar; } }
        public string Group { get; set; }
        public bool CheckOnClick { get; set; }
        public bool CausesValidation { get; set; }
    }
    public class RadToolBarButton : RadToolBarItem
    {
        public RadToolBarButton() { }
        public RadToolBarButton(string text) : base(text) { }
    }
    public class RadToolBarDropDown : RadToolBarItem { public ControlItemCollection<RadToolBarItem> Buttons { get { return Items; } } }
    public class RadToolBarEventArgs : EventArgs
    {
        public RadToolBarEventArgs(RadToolBarItem item) { Item = item; }
        public RadToolBarItem Item { get; private set; }
    }
    public delegate void RadToolBarEventHandler(object sender, RadToolBarEventArgs e);
    public class RadToolBar : NavControl<RadToolBarItem>
    {
        public event RadToolBarEventHandler ButtonClick;
        public string Orientation { get; set; }
        public bool AutoPostBack { get; set; }
        protected override void OnItemClick(RadToolBarItem item)
        {
            if (item.CheckOnClick) item.Checked = !item.Checked;
            if (ButtonClick != null) ButtonClick(this, new RadToolBarEventArgs(item));
            if (!string.IsNullOrEmpty(item.CommandName)) RaiseBubbleEvent(this, new CommandEventArgs(item.CommandName, item.CommandArgument));
        }
    }

    // ----- RadListBox -----
    public class RadListBoxItem : ControlItem
    {
        public RadListBoxItem() { }
        public RadListBoxItem(string text) : base(text, "") { }
        public RadListBoxItem(string text, string value) : base(text, value) { }
        public bool Checked { get { return Get("Chk", false); } set { Set("Chk", value); } }
        public bool Checkable { get { return Get("Ckb", true); } set { Set("Ckb", value); } }
        public bool AllowDrag { get; set; }
        public RadListBox ListBox { get { return Parent as RadListBox; } }
    }
    public class RadListBoxItemCollection : ControlItemCollection<RadListBoxItem>
    {
        internal RadListBoxItemCollection(RadListBox owner, StateBag state)
            : base(owner, state, "_items", () => new RadListBoxItem()) { TemplateSource = () => owner.ItemTemplate; }
        /// <summary>True when the same item, or one with the same text and value, is in the list.</summary>
        public new bool Contains(RadListBoxItem item)
        {
            foreach (RadListBoxItem i in this) if (i == item || ItemEquality.Same(i, item)) return true;
            return false;
        }
    }
    public class RadListBoxEventArgs : EventArgs
    {
        public RadListBoxEventArgs(IList<RadListBoxItem> items) { Items = items; }
        public IList<RadListBoxItem> Items { get; private set; }
    }
    public delegate void RadListBoxEventHandler(object sender, RadListBoxEventArgs e);

    /// <summary>A list of items (with check boxes when CheckBoxes is set). Selection, checks, the
    /// order (AllowReorder) and items moved to or from the list named by TransferToID are done on the
    /// client and come back in a hidden field.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class RadListBox : WebControl, INamingContainer, IPostBackDataHandler
    {
        readonly RadListBoxItemCollection items;
        public RadListBox() : base(HtmlTextWriterTag.Div) { items = new RadListBoxItemCollection(this, ViewState); }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadListBoxItemCollection Items { get { return items; } }
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadListBoxItem))]
        public ITemplate ItemTemplate { get; set; }
        public bool CheckBoxes { get; set; }
        public ListBoxSelectionMode SelectionMode { get; set; }
        public bool AllowReorder { get; set; }
        public bool AllowTransfer { get; set; }
        public string TransferToID { get; set; }
        /// <summary>
        /// Not passed to the client script, so this stub does not post back on a change of
        /// selection; in Telerik, setting it makes a change of selection post back.
        /// </summary>
        public bool AutoPostBack { get; set; }
        public bool AutoPostBackOnTransfer { get; set; }
        public bool AllowDelete { get; set; }
        public bool EnableDragAndDrop { get; set; }
        public bool AllowTransferOnDoubleClick { get; set; }
        public string TransferMode { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }
        public object DataSource { get; set; }
        public string Skin { get; set; }
        /// <summary>
        /// Never rendered here, so an empty list shows nothing; Telerik shows this text when the
        /// list has no items.
        /// </summary>
        public string EmptyMessage { get; set; }
        public string OnClientSelectedIndexChanged { get; set; }
        public string OnClientTransferring { get; set; }
        public string OnClientTransferred { get; set; }
        /// <summary>
        /// Not read in this stub; the buttons rendered depend only on AllowReorder and
        /// TransferToID, while in Telerik these settings choose which buttons appear and where.
        /// </summary>
        public ButtonSettingsHolder ButtonSettings { get; } = new ButtonSettingsHolder();
        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Transferred and Reordered are never raised in this stub, since LoadPostData only
        /// rebuilds the items in the posted order; Telerik raises them on the postback that follows
        /// a transfer or reorder.
        /// </summary>
        public event RadListBoxEventHandler Transferred;
        public event RadListBoxEventHandler Reordered;

        public int SelectedIndex
        {
            get { for (int i = 0; i < items.Count; i++) if (items[i].Selected) return i; return -1; }
            set { for (int i = 0; i < items.Count; i++) items[i].Selected = i == value; }
        }
        public RadListBoxItem SelectedItem { get { int i = SelectedIndex; return i < 0 ? null : items[i]; } }
        public string SelectedValue
        {
            get { var i = SelectedItem; return i == null ? "" : i.Value; }
            set { var i = items.FindItemByValue(value); SelectedIndex = i == null ? -1 : items.IndexOf(i); }
        }
        public IList<RadListBoxItem> SelectedItems { get { var l = new List<RadListBoxItem>(); foreach (var i in items) if (i.Selected) l.Add(i); return l; } }
        public IList<RadListBoxItem> CheckedItems { get { var l = new List<RadListBoxItem>(); foreach (var i in items) if (i.Checked) l.Add(i); return l; } }
        public int[] GetSelectedIndices() { var l = new List<int>(); for (int i = 0; i < items.Count; i++) if (items[i].Selected) l.Add(i); return l.ToArray(); }
        public RadListBoxItem FindItemByValue(string value) { return items.FindItemByValue(value); }
        public RadListBoxItem FindItemByValue(string value, bool ignoreCase) { return items.FindItemByValue(value, ignoreCase); }
        public RadListBoxItem FindItemByText(string text) { return items.FindItemByText(text); }
        public RadListBoxItem FindItemByText(string text, bool ignoreCase) { return items.FindItemByText(text, ignoreCase); }
        public void ClearSelection() { SelectedIndex = -1; }
        public void ClearChecked() { foreach (var i in items) i.Checked = false; }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            if (DataSource == null) return;
            var rows = DataSource as System.Collections.IEnumerable;
            if (DataSource is System.Data.DataTable) rows = ((System.Data.DataTable)DataSource).DefaultView;
            items.Clear();
            foreach (object row in rows)
            {
                var it = new RadListBoxItem { DataItem = row };
                it.Text = Convert.ToString(string.IsNullOrEmpty(DataTextField) ? row : DataBinder.GetPropertyValue(row, DataTextField));
                it.Value = string.IsNullOrEmpty(DataValueField) ? it.Text : Convert.ToString(DataBinder.GetPropertyValue(row, DataValueField));
                items.Add(it);
                it.DataBind();
            }
        }

        protected override object SaveViewState() { ((IItemList)items).SaveCount(); return base.SaveViewState(); }
        protected override void LoadViewState(object s) { base.LoadViewState(s); ((IItemList)items).RestoreCount(); }
        protected override void OnInit(EventArgs e) { base.OnInit(e); Page.RegisterRequiresPostBack(this); }

        bool selectionChanged;
        bool IPostBackDataHandler.LoadPostData(string key, NameValueCollection post)
        {
            string state = post[UniqueID + "$state"];
            if (state == null) return false;
            int oldSel = SelectedIndex;
            var lines = state.Length == 0 ? new string[0] : state.Split('\n');
            bool sameOrder = lines.Length == items.Count;
            var parsed = new List<string[]>();
            foreach (string l in lines)
            {
                var p = l.Split('|');
                if (p.Length < 5) continue;
                parsed.Add(p);
            }
            for (int i = 0; i < parsed.Count && sameOrder; i++) sameOrder = parsed[i][4] == i.ToString();
            if (!sameOrder)
            {
                // reordered or transferred: rebuild in the posted order; kept items keep their controls
                var old = new List<RadListBoxItem>(items);
                var rebuilt = new List<RadListBoxItem>();
                foreach (var p in parsed)
                {
                    int idx;
                    RadListBoxItem it = int.TryParse(p[4], out idx) && idx >= 0 && idx < old.Count ? old[idx]
                        : new RadListBoxItem(HttpUtility.UrlDecode(p[0]), HttpUtility.UrlDecode(p[1]));
                    rebuilt.Add(it);
                }
                items.Clear();
                foreach (var it in rebuilt) items.Add(it);
            }
            for (int i = 0; i < parsed.Count && i < items.Count; i++)
            {
                if (CheckBoxes) items[i].Checked = parsed[i][2] == "1";
                items[i].Selected = parsed[i][3] == "1";
            }
            selectionChanged = SelectedIndex != oldSel;
            return selectionChanged || !sameOrder;
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (selectionChanged && SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string other = "null";
            if (!string.IsNullOrEmpty(TransferToID))
            {
                var o = NamingContainer.FindControl(TransferToID);
                if (o != null) other = "'" + o.ClientID + "'";
            }
            ClientScript.Register(this, "__rs.list('" + ClientID + "','" + ClientID + "_state'," + other + ");");
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.Write("<input type=\"hidden\" id=\"" + ClientID + "_state\" name=\"" + UniqueID + "$state\" value=\"" + ClientScript.Enc(StateString()) + "\" />");
            w.Write("<ul class=\"rlbList\">");
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                w.Write("<li" + (it.Visible ? "" : " style=\"display:none\"") + " data-text=\"" + ClientScript.Enc(it.Text) + "\" data-value=\"" + ClientScript.Enc(it.Value) + "\" data-index=\"" + i + "\""
                    + (it.Selected ? " class=\"rlbSelected\"" : "") + (Enabled && it.Enabled ? " onclick=\"__rs.o['" + ClientID + "'].click(this,event)\"" : "") + ">");
                if (CheckBoxes && it.Checkable)
                    w.Write("<input type=\"checkbox\"" + (it.Checked ? " checked=\"checked\"" : "") + (Enabled ? "" : " disabled=\"disabled\"")
                        + " onclick=\"event.stopPropagation();__rs.o['" + ClientID + "'].save()\" />");
                if (it.HasTemplateContent) it.RenderTemplateContent(w);
                else w.Write("<span class=\"rlbText\">" + HttpUtility.HtmlEncode(it.Text) + "</span>");
                w.Write("</li>");
            }
            w.Write("</ul>");
            // The transfer button appears whenever TransferToID names a control that is found,
            // even if AllowTransfer is false; Telerik shows transfer buttons only when
            // AllowTransfer is set.
            if (Enabled && (AllowReorder || !string.IsNullOrEmpty(TransferToID)))
            {
                string o = "__rs.o['" + ClientID + "']";
                if (!string.IsNullOrEmpty(TransferToID))
                {
                    var other = NamingContainer.FindControl(TransferToID);
                    if (other != null) w.Write("<button type=\"button\" onclick=\"" + o + ".transfer('" + other.ClientID + "')\">&gt;</button>");
                }
                if (AllowReorder)
                    w.Write("<button type=\"button\" onclick=\"" + o + ".move(-1)\">&#8593;</button><button type=\"button\" onclick=\"" + o + ".move(1)\">&#8595;</button>");
            }
        }
        string StateString()
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append('\n');
                sb.Append(Uri.EscapeDataString(items[i].Text)).Append('|').Append(Uri.EscapeDataString(items[i].Value)).Append('|')
                  .Append(items[i].Checked ? '1' : '0').Append('|').Append(items[i].Selected ? '1' : '0').Append('|').Append(i);
            }
            return sb.ToString();
        }
    }
    public class ButtonSettingsHolder
    {
        public bool ShowTransfer { get; set; }
        public bool ShowReorder { get; set; }
        public bool ShowDelete { get; set; }
        public bool ShowTransferAll { get; set; }
        public string TransferButtons { get; set; }
        public string Position { get; set; }
    }
}
