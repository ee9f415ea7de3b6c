// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: RadTabStrip with RadTab (tabs as in a Menu), and
// RadMultiPage with RadPageView (views as in a MultiView). Tabs and views added on the first load are
// rebuilt from view state on postback; the selected tab and view come back in hidden fields.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadTabStripEventArgs : EventArgs
    {
        public RadTabStripEventArgs(RadTab tab) { Tab = tab; }
        public RadTab Tab { get; private set; }
    }
    public delegate void RadTabStripEventHandler(object sender, RadTabStripEventArgs e);

    public class RadTab : ControlItem
    {
        public RadTab() { }
        public RadTab(string text) : base(text, "") { }
        public RadTab(string text, string value) : base(text, value) { }

        public RadTabStrip TabStrip { get { return Parent as RadTabStrip; } }
        public string PageViewID { get { return Get("PV", ""); } set { Set("PV", value); } }
        /// <summary>
        /// IsBreak is stored but never read, so it never starts a new row of tabs, unlike Telerik's
        /// tab strip, where a break tab begins a new row.
        /// </summary>
        public bool IsBreak { get; set; }
        public bool PostBack { get { return Get("PB", true); } set { Set("PB", value); } }

        /// <summary>The view this tab shows: the one named by PageViewID, else the one at its index.</summary>
        public RadPageView PageView
        {
            get
            {
                var mp = TabStrip == null ? null : TabStrip.MultiPage;
                if (mp == null) return null;
                if (!string.IsNullOrEmpty(PageViewID)) return mp.FindPageViewByID(PageViewID);
                return Index >= 0 && Index < mp.PageViews.Count ? mp.PageViews[Index] : null;
            }
        }

        public override bool Selected
        {
            get { return base.Selected; }
            set
            {
                if (value && TabStrip != null) foreach (RadTab t in TabStrip.Tabs) if (t != this) t.Set("Sel", false);
                base.Selected = value;
            }
        }
        /// <summary>
        /// This stub has no nested tabs, so SelectParents only selects this tab, whereas Telerik's
        /// version also selects every parent tab up the hierarchy.
        /// </summary>
        public void SelectParents() { Selected = true; }
    }

    public class RadTabCollection : ControlItemCollection<RadTab>
    {
        internal RadTabCollection(RadTabStrip owner, StateBag state) : base(owner, state, "_tabs", () => new RadTab()) { }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class RadTabStrip : WebControl, INamingContainer, IPostBackDataHandler, IPostBackEventHandler
    {
        readonly RadTabCollection tabs;
        public RadTabStrip() : base(HtmlTextWriterTag.Div) { tabs = new RadTabCollection(this, ViewState); }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTabCollection Tabs { get { return tabs; } }
        public string MultiPageID { get { return (string)ViewState["MP"] ?? ""; } set { ViewState["MP"] = value; } }
        public bool AutoPostBack { get; set; }
        /// <summary>
        /// CausesValidation is a plain auto-property here, so it defaults to false and a tab click
        /// runs no validation unless it is set, whereas Telerik's tab strip defaults it to true.
        /// </summary>
        public bool CausesValidation { get; set; }
        public string ValidationGroup { get; set; }
        public string OnClientTabSelected { get; set; }
        /// <summary>
        /// OnClientTabSelecting is stored but never written to the page, so no client handler runs
        /// or can cancel before a tab is selected, unlike Telerik, which calls it first.
        /// </summary>
        public string OnClientTabSelecting { get; set; }
        public event RadTabStripEventHandler TabClick;

        // looks only
        public string Skin { get; set; }
        /// <summary>
        /// Skin, EnableEmbeddedSkins and the look settings below are stored but never read while
        /// rendering, so they change no output, whereas Telerik's tab strip styles and lays out its
        /// tabs by them.
        /// </summary>
        public bool EnableEmbeddedSkins { get; set; }
        public TabStripOrientation Orientation { get; set; }
        public bool ShowBaseLine { get; set; }
        public bool ReorderTabsOnSelect { get; set; }
        public string Align { get; set; }
        public RenderMode RenderMode { get; set; }
        public bool PerTabScrolling { get; set; }
        public bool ScrollChildren { get; set; }

        public RadMultiPage MultiPage
        {
            get
            {
                if (string.IsNullOrEmpty(MultiPageID)) return null;
                for (Control nc = NamingContainer; nc != null; nc = nc.NamingContainer)
                {
                    var mp = nc.FindControl(MultiPageID) as RadMultiPage;
                    if (mp != null) return mp;
                }
                return null;
            }
        }

        public int SelectedIndex
        {
            get { for (int i = 0; i < tabs.Count; i++) if (tabs[i].Selected) return i; return -1; }
            set
            {
                foreach (RadTab t in tabs) t.Set("Sel", false);
                if (value >= 0 && value < tabs.Count) tabs[value].Set("Sel", true);
            }
        }
        public RadTab SelectedTab { get { int i = SelectedIndex; return i < 0 ? null : tabs[i]; } }
        public RadTab FindTabByValue(string value) { return tabs.FindItemByValue(value); }
        public RadTab FindTabByText(string text) { return tabs.FindItemByText(text); }
        /// <summary>
        /// Tabs hold only one level in this stub, so this gives a copy of the top-level list alone,
        /// where Telerik's version walks the tabs of every level.
        /// </summary>
        public IList<RadTab> GetAllTabs() { return new List<RadTab>(tabs); }

        protected override object SaveViewState() { ((IItemList)tabs).SaveCount(); return base.SaveViewState(); }
        protected override void LoadViewState(object savedState) { base.LoadViewState(savedState); ((IItemList)tabs).RestoreCount(); }

        protected override void OnInit(EventArgs e) { base.OnInit(e); Page.RegisterRequiresPostBack(this); }

        bool IPostBackDataHandler.LoadPostData(string key, System.Collections.Specialized.NameValueCollection post)
        {
            int i;
            if (int.TryParse(post[UniqueID + "$sel"], out i) && i != SelectedIndex && i < tabs.Count) SelectedIndex = i;
            return false;
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        void IPostBackEventHandler.RaisePostBackEvent(string argument)
        {
            if (argument == null || !argument.StartsWith("tab:")) return;
            int i = int.Parse(argument.Substring(4));
            if (i < 0 || i >= tabs.Count) return;
            if (CausesValidation) Page.Validate(ValidationGroup);
            tabs[i].Selected = true;
            var pv = tabs[i].PageView;
            if (pv != null) pv.Selected = true;
            if (TabClick != null) TabClick(this, new RadTabStripEventArgs(tabs[i]));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var mp = MultiPage;
            bool post = AutoPostBack || TabClick != null;
            ClientScript.Register(this, "__rs.tabs('" + ClientID + "','" + ClientID + "_sel'," + (mp == null ? "null" : "'" + mp.ClientID + "'")
                + ",null,'" + (post ? UniqueID : "") + "');");
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            bool post = AutoPostBack || TabClick != null;
            w.Write("<input type=\"hidden\" id=\"" + ClientID + "_sel\" name=\"" + UniqueID + "$sel\" value=\"" + SelectedIndex + "\" />");
            w.Write("<ul class=\"rtsUL\">");
            for (int i = 0; i < tabs.Count; i++)
            {
                RadTab t = tabs[i];
                if (!t.Visible) continue;
                var pv = t.PageView;
                w.Write("<li class=\"rtsLI\"><a" + (t.Enabled && t.NavigateUrl.Length > 0 ? "" : " href=\"#\"") + " id=\"" + t.ClientID + "\"" + (t.Selected ? " class=\"rtsSelected\"" : ""));
                if (pv != null) w.Write(" data-pageview=\"" + pv.ClientID + "\"");
                if (t.Enabled && t.NavigateUrl.Length > 0)
                    w.Write(" href=\"" + HttpUtility.HtmlAttributeEncode(t.ResolveClientUrl(t.NavigateUrl)) + "\"");
                else if (t.Enabled)
                    w.Write(" onclick=\"__rs.o['" + ClientID + "'].select(" + i + "," + (post && t.PostBack ? "true" : "false") + ");"
                        + (string.IsNullOrEmpty(OnClientTabSelected) ? "" : "if(window." + OnClientTabSelected + ")" + OnClientTabSelected + "($find('" + ClientID + "'),{get_tab:function(){return $find('" + ClientID + "').get_tabs().getTab(" + i + ")}});")
                        + "return false;\"");
                else w.Write(" class=\"rtsDisabled\"");
                w.Write(">");
                if (t.HasTemplateContent) t.RenderTemplateContent(w);
                else w.Write("<span class=\"rtsTxt\">" + HttpUtility.HtmlEncode(t.Text) + "</span>");
                w.Write("</a></li>");
            }
            w.Write("</ul>");
        }
    }

    public class RadMultiPageEventArgs : EventArgs
    {
        public RadMultiPageEventArgs(RadPageView view) { PageView = view; }
        public RadPageView PageView { get; private set; }
    }
    public delegate void RadMultiPageEventHandler(object sender, RadMultiPageEventArgs e);

    /// <summary>A view: a panel whose contents show when it is the selected one. Neither it nor the
    /// multi-page is a naming container: the controls of every view are found by their IDs in the
    /// page's naming container.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class RadPageView : WebControl
    {
        public RadPageView() : base(HtmlTextWriterTag.Div) { }
        public RadMultiPage MultiPage { get { return Parent as RadMultiPage; } }
        public int Index { get { return MultiPage == null ? -1 : MultiPage.PageViews.IndexOf(this); } }
        public string ContentUrl { get; set; }
        public bool Selected
        {
            get { return MultiPage != null && MultiPage.SelectedIndex == Index; }
            set { if (MultiPage != null) { if (value) MultiPage.SelectedIndex = Index; else if (Selected) MultiPage.SelectedIndex = -1; } }
        }
        protected override void RenderContents(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(ContentUrl))
                w.Write("<iframe src=\"" + ClientScript.Enc(ResolveClientUrl(ContentUrl)) + "\" style=\"width:100%;height:100%;border:0\"></iframe>");
            base.RenderContents(w);
        }
    }

    public class RadPageViewCollection : System.Collections.ObjectModel.Collection<RadPageView>
    {
        readonly RadMultiPage owner;
        internal RadPageViewCollection(RadMultiPage owner) { this.owner = owner; }
        protected override void InsertItem(int index, RadPageView item)
        {
            base.InsertItem(index, item);
            int pos = index + 1 < Count ? owner.Controls.IndexOf(this[index + 1]) : owner.Controls.Count;
            owner.Controls.AddAt(pos, item);
            owner.OnPageViewCreated(item);
        }
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            owner.Controls.Remove(item);
            if (owner.SelectedIndex >= Count) owner.SelectedIndex = Count - 1;
        }
        protected override void ClearItems() { foreach (var v in this) owner.Controls.Remove(v); base.ClearItems(); }
        protected override void SetItem(int index, RadPageView item) { RemoveItem(index); InsertItem(index, item); }
    }

    /// <summary>Holds page views; only the selected one is shown. Views added in code are rebuilt
    /// (same IDs) on postback, and PageViewCreated is raised again for each, so the page can fill them.</summary>
    [ParseChildren(true, "PageViews"), PersistChildren(false)]
    public class RadMultiPage : WebControl, IPostBackDataHandler
    {
        readonly RadPageViewCollection views;
        bool inited;
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { views = new RadPageViewCollection(this); }

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadPageViewCollection PageViews { get { return views; } }
        public event RadMultiPageEventHandler PageViewCreated;
        public bool RenderSelectedPageOnly { get; set; }
        public bool ScrollBars { get; set; }

        public int SelectedIndex { get { return (int)(ViewState["Sel"] ?? 0); } set { ViewState["Sel"] = value; } }
        public RadPageView SelectedPageView { get { int i = SelectedIndex; return i >= 0 && i < views.Count ? views[i] : null; } }

        public RadPageView FindPageViewByID(string id)
        {
            foreach (RadPageView v in views) if (v.ID == id) return v;
            return null;
        }

        internal void OnPageViewCreated(RadPageView view)
        {
            if (inited && PageViewCreated != null) PageViewCreated(this, new RadMultiPageEventArgs(view));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            inited = true;   // views written in the markup raise no PageViewCreated
            Page.RegisterRequiresPostBack(this);
        }

        protected override object SaveViewState()
        {
            var ids = new string[views.Count];
            for (int i = 0; i < ids.Length; i++) ids[i] = views[i].ID;
            ViewState["_views"] = ids;
            return base.SaveViewState();
        }
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            var ids = ViewState["_views"] as string[];
            if (ids == null) return;
            for (int i = 0; i < ids.Length; i++)
            {
                if (i < views.Count && views[i].ID == ids[i]) continue;
                var existing = FindPageViewByID(ids[i]);
                if (existing != null) continue;
                var v = new RadPageView { ID = ids[i] };
                views.Insert(Math.Min(i, views.Count), v);      // raises PageViewCreated
            }
        }

        bool IPostBackDataHandler.LoadPostData(string key, System.Collections.Specialized.NameValueCollection post)
        {
            int i;
            if (int.TryParse(post[UniqueID + "$sel"], out i) && i < views.Count) SelectedIndex = i;
            return false;
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScript.Register(this, "__rs.multi('" + ClientID + "','" + ClientID + "_sel');");
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<input type=\"hidden\" id=\"" + ClientID + "_sel\" name=\"" + UniqueID + "$sel\" value=\"" + SelectedIndex + "\" />");
            base.Render(w);
        }
        protected override void RenderContents(HtmlTextWriter w)
        {
            int sel = SelectedIndex;
            for (int i = 0; i < views.Count; i++)
            {
                if (i != sel)
                {
                    if (RenderSelectedPageOnly) continue;
                    views[i].Style[HtmlTextWriterStyle.Display] = "none";
                }
                else views[i].Style.Remove(HtmlTextWriterStyle.Display);
                views[i].RenderControl(w);
            }
        }
    }
}
