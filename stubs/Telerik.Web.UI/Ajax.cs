// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: RadAjaxManager (its client ajaxRequest(arg) is a
// full postback that raises AjaxRequest; ResponseScripts run when the page comes back), its proxy and
// settings (partial updates are not done: every request is a full postback), the loading panel and
// script blocks, RadWindow/RadWindowManager (a popup panel holding an iframe) and the layout-only controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class AjaxRequestEventArgs : EventArgs
    {
        public AjaxRequestEventArgs(string argument) { Argument = argument; }
        public string Argument { get; private set; }
    }
    public delegate void AjaxRequestEventHandler(object sender, AjaxRequestEventArgs e);

    public class AjaxUpdatedControl
    {
        public AjaxUpdatedControl() { }
        public AjaxUpdatedControl(string controlID, string loadingPanelID) { ControlID = controlID; LoadingPanelID = loadingPanelID; }
        public string ControlID { get; set; }
        public string LoadingPanelID { get; set; }
        public bool UpdatePanelRenderMode { get; set; }
        public Unit UpdatePanelHeight { get; set; }
    }
    public class AjaxUpdatedControlsCollection : Collection<AjaxUpdatedControl> { }

    [ParseChildren(true)]
    public class AjaxSetting
    {
        public AjaxSetting() { UpdatedControls = new AjaxUpdatedControlsCollection(); }
        public AjaxSetting(string ajaxControlID) : this() { AjaxControlID = ajaxControlID; }
        public string AjaxControlID { get; set; }
        public string EventName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AjaxUpdatedControlsCollection UpdatedControls { get; private set; }
    }

    /// <summary>Which controls an ajax request would update. Every request here is a full postback,
    /// so the settings are kept but change nothing.</summary>
    public class AjaxSettingsCollection : Collection<AjaxSetting>
    {
        public void AddAjaxSetting(Control ajaxifiedControl, Control updatedControl) { AddAjaxSetting(ajaxifiedControl, updatedControl, null); }
        public void AddAjaxSetting(Control ajaxifiedControl, Control updatedControl, RadAjaxLoadingPanel loadingPanel)
        {
            var s = new AjaxSetting(ajaxifiedControl.ID);
            s.UpdatedControls.Add(new AjaxUpdatedControl(updatedControl.ID, loadingPanel == null ? null : loadingPanel.ID));
            Add(s);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public abstract class RadAjaxControl : Control
    {
        protected RadAjaxControl() { ClientEvents = new ClientEventSettings(); }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientEventSettings ClientEvents { get; private set; }
        public bool EnableAJAX { get; set; }
        public bool EnableHistory { get; set; }
        public bool EnablePageHeadUpdate { get; set; }
        public string DefaultLoadingPanelID { get; set; }
        public string RequestQueueSize { get; set; }

        readonly List<string> responseScripts = new List<string>();
        /// <summary>Scripts to run in the page that comes back.</summary>
        public List<string> ResponseScripts { get { return responseScripts; } }
        public void Alert(string message) { responseScripts.Add("alert(" + ClientScript.Js(message) + ");"); }
        public void Redirect(string url) { responseScripts.Add("window.location.href=" + ClientScript.Js(url) + ";"); }
        public void FocusControl(string clientId) { responseScripts.Add("var __f=document.getElementById(" + ClientScript.Js(clientId) + ");if(__f)__f.focus();"); }

        protected void RenderResponseScripts(HtmlTextWriter w)
        {
            if (responseScripts.Count == 0) return;
            var sb = new StringBuilder();
            foreach (string s in responseScripts)
            {
                string code = s.TrimStart();
                if (code.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) code = code.Substring(11);
                sb.Append("try{").Append(code).Append("\n}catch(ex){if(window.console)console.log(ex);}\n");
            }
            w.Write("<script type=\"text/javascript\">\n(function(){var f=function(){" + sb.ToString().Replace("</script", "<\\/script")
                + "};if(document.readyState=='complete')setTimeout(f,0);else if(window.addEventListener)window.addEventListener('load',f);else window.attachEvent('onload',f);})();\n</script>");
        }
    }

    /// <summary>The page's ajax manager. Its client object's ajaxRequest(arg) posts the page back
    /// with that argument, and AjaxRequest is raised with it.</summary>
    public class RadAjaxManager : RadAjaxControl, IPostBackEventHandler
    {
        readonly AjaxSettingsCollection settings = new AjaxSettingsCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AjaxSettingsCollection AjaxSettings { get { return settings; } }
        public event AjaxRequestEventHandler AjaxRequest;
        public bool IsAjaxRequest { get; private set; }

        public static RadAjaxManager GetCurrent(Page page)
        {
            if (page == null) return null;
            var m = page.Items[typeof(RadAjaxManager)] as RadAjaxManager;
            return m ?? Find(page);
        }
        static RadAjaxManager Find(Control c)
        {
            if (c is RadAjaxManager) return (RadAjaxManager)c;
            foreach (Control child in c.Controls) { var m = Find(child); if (m != null) return m; }
            return null;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Items[typeof(RadAjaxManager)] = this;
        }

        protected virtual void OnAjaxRequest(AjaxRequestEventArgs e) { if (AjaxRequest != null) AjaxRequest(this, e); }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            IsAjaxRequest = true;
            OnAjaxRequest(new AjaxRequestEventArgs(eventArgument));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The client object's set_enableAJAX does nothing and get_enableAJAX always gives
            // false in this stub, and EnableAJAX is read nowhere. In Telerik, these turn AJAX
            // requests on or off and report whether they are on.
            ClientScript.Register(this, "__rs.reg('" + ClientID + "',{ajaxRequest:function(a){__rs.post('" + UniqueID + "',a==null?'':String(a))},"
                + "ajaxRequestWithTarget:function(t,a){__rs.post(t,a==null?'':String(a))},set_enableAJAX:function(){},get_enableAJAX:function(){return false}});");
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<span id=\"" + ClientID + "\" style=\"display:none\"></span>");
            RenderResponseScripts(w);
        }
    }

    /// <summary>Settings for a content page or user control; the scripts go through the manager.</summary>
    public class RadAjaxManagerProxy : Control
    {
        readonly AjaxSettingsCollection settings = new AjaxSettingsCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AjaxSettingsCollection AjaxSettings { get { return settings; } }
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>A panel whose content is updated by its own requests; here a plain panel that can
    /// raise AjaxRequest like the manager.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class RadAjaxPanel : Panel, IPostBackEventHandler
    {
        public event AjaxRequestEventHandler AjaxRequest;
        public string LoadingPanelID { get; set; }
        public bool EnableAJAX { get; set; }
        readonly List<string> scripts = new List<string>();
        public List<string> ResponseScripts { get { return scripts; } }
        void IPostBackEventHandler.RaisePostBackEvent(string a) { if (AjaxRequest != null) AjaxRequest(this, new AjaxRequestEventArgs(a)); }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScript.Register(this, "__rs.reg('" + ClientID + "',{ajaxRequest:function(a){__rs.post('" + UniqueID + "',a==null?'':String(a))}});");
            foreach (string s in scripts) Page.ClientScript.RegisterStartupScript(typeof(RadAjaxPanel), UniqueID + s.GetHashCode(), s, true);
        }
    }

    /// <summary>Shown during partial updates; every request here is a full postback, so it stays hidden.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class RadAjaxLoadingPanel : Panel
    {
        public string Skin { get; set; }
        public int Transparency { get; set; }
        public bool IsSticky { get; set; }
        public int MinDisplayTime { get; set; }
        public int InitialDelayTime { get; set; }
        public string BackgroundPosition { get; set; }
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>Holds inline scripts and markup; renders its children as they are.</summary>
    public class RadScriptBlock : PlaceHolder { }
    public class RadCodeBlock : PlaceHolder { }

    // ----- RadWindow -----

    /// <summary>A popup: a fixed panel with a title bar and an iframe showing NavigateUrl (or its
    /// ContentTemplate). VisibleOnPageLoad opens it when the page loads; radopen() opens it on the client. An
    /// open window whose content holds the page's ajax manager stays open on a postback from inside it.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class RadWindow : WebControl, INamingContainer
    {
        public RadWindow() : base(HtmlTextWriterTag.Div) { }
        public string NavigateUrl { get { return (string)ViewState["Url"] ?? ""; } set { ViewState["Url"] = value; } }
        public bool VisibleOnPageLoad { get { return (bool)(ViewState["Show"] ?? false); } set { ViewState["Show"] = value; } }
        public string Title { get { return (string)ViewState["Title"] ?? ""; } set { ViewState["Title"] = value; } }
        /// <summary>
        /// Modal, OpenerElementID, Left, Top, Behaviors, InitialBehaviors, Animation, AutoSize and
        /// the OnClient handler names below are stored but used neither in rendering nor in the
        /// script registered in OnPreRender. Unlike Telerik, this stub draws no modal overlay,
        /// always places the window 10% from the left and top, and never calls those client
        /// handlers.
        /// </summary>
        public bool Modal { get; set; }
        public string OpenerElementID { get; set; }
        public string OnClientClose { get; set; }
        public string OnClientShow { get; set; }
        public string OnClientPageLoad { get; set; }
        public bool DestroyOnClose { get; set; }
        public bool ReloadOnShow { get; set; }
        public bool ShowContentDuringLoad { get; set; }
        public bool KeepInScreenBounds { get; set; }
        public bool AutoSize { get; set; }
        public bool VisibleStatusbar { get; set; }
        public bool VisibleTitlebar { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public WindowBehaviors Behaviors { get; set; }
        public WindowBehaviors InitialBehaviors { get; set; }
        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; }
        public string IconUrl { get; set; }
        public string Animation { get; set; }
        public RenderMode RenderMode { get; set; }

        ITemplate content;
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate
        {
            get { return content; }
            set { content = value; if (value != null) { contentContainer = new PlaceHolder(); value.InstantiateIn(contentContainer); Controls.Add(contentContainer); } }
        }
        PlaceHolder contentContainer;
        public Control ContentContainer { get { return contentContainer ?? (Control)this; } }

        bool wasOpen;
        protected override void LoadViewState(object savedState) { base.LoadViewState(savedState); wasOpen = VisibleOnPageLoad; }
        /// <summary>Whether the postback is an ajax request from inside the window: its source (__EVENTTARGET or
        /// the clicked button) is inside, as is the page's ajax manager, which ajaxifies the window's content.</summary>
        bool AjaxRequestFromInside()
        {
            string inside = UniqueID + IdSeparator, target = Page.Request.Form["__EVENTTARGET"];
            RadAjaxManager manager = RadAjaxManager.GetCurrent(Page);
            if (manager == null || !manager.UniqueID.StartsWith(inside)) return false;
            if (!string.IsNullOrEmpty(target)) return target.StartsWith(inside);
            foreach (string name in Page.Request.Form.AllKeys)
                if (name != null && name.StartsWith(inside) && Page.FindControl(name) is IButtonControl) return true;
            return false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // An ajax request from inside the open window updates its content only: the window is not
            // rendered anew, so it stays open whatever the page's load code set.
            if (wasOpen && AjaxRequestFromInside()) VisibleOnPageLoad = true;
            ClientScript.Register(this, "__rs.win('" + ClientID + "'," + ClientScript.Js(ID) + "," + (VisibleOnPageLoad ? "true" : "false") + ");");
        }
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Style["display"] = "none";
            Style["position"] = "fixed";
            Style["left"] = "10%"; Style["top"] = "10%";
            if (Width.IsEmpty) Style["width"] = "80%";
            if (Height.IsEmpty) Style["height"] = "70%";
            Style["background"] = "#fff"; Style["border"] = "1px solid #888"; Style["z-index"] = "3000";
            base.AddAttributesToRender(writer);
        }
        protected override void RenderContents(HtmlTextWriter w)
        {
            w.Write("<div class=\"rwTitlebar\" style=\"padding:3px;background:#ddd\"><span>" + HttpUtility.HtmlEncode(Title) + "</span>"
                + "<a href=\"#\" style=\"float:right\" onclick=\"__rs.o['" + ClientID + "'].close();return false;\">&#215;</a></div>");
            if (content != null) base.RenderContents(w);
            else w.Write("<iframe name=\"" + ClientScript.Enc(ID) + "\" src=\"" + ClientScript.Enc(NavigateUrl.Length > 0 ? ResolveClientUrl(NavigateUrl) : "about:blank")
                + "\" style=\"width:100%;height:calc(100% - 30px);border:0\"></iframe>");
        }
    }

    public class RadWindowCollection : Collection<RadWindow>
    {
        readonly Control owner;
        internal RadWindowCollection(Control owner) { this.owner = owner; }
        protected override void InsertItem(int index, RadWindow item) { base.InsertItem(index, item); owner.Controls.Add(item); }
        protected override void RemoveItem(int index) { owner.Controls.Remove(this[index]); base.RemoveItem(index); }
    }

    /// <summary>Holds windows; its client side (radalert, radconfirm, radopen) is in the shared script.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class RadWindowManager : WebControl, INamingContainer
    {
        readonly RadWindowCollection windows;
        public RadWindowManager() : base(HtmlTextWriterTag.Div) { windows = new RadWindowCollection(this); }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadWindowCollection Windows { get { return windows; } }
        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; }
        /// <summary>
        /// Modal, Title, Behaviors, OnClientClose and the manager's other window settings are
        /// stored but not passed on to its windows or to the client. In Telerik, a window inside
        /// the manager takes the manager's value wherever it does not set its own.
        /// </summary>
        public bool Modal { get; set; }
        public bool VisibleStatusbar { get; set; }
        public bool VisibleTitlebar { get; set; }
        public bool DestroyOnClose { get; set; }
        public bool ReloadOnShow { get; set; }
        public bool ShowContentDuringLoad { get; set; }
        public bool KeepInScreenBounds { get; set; }
        public bool AutoSize { get; set; }
        public string Title { get; set; }
        public string OnClientClose { get; set; }
        public WindowBehaviors Behaviors { get; set; }
        public string Animation { get; set; }
        public RenderMode RenderMode { get; set; }
        public bool PreserveClientState { get; set; }
        protected override void OnPreRender(EventArgs e) { base.OnPreRender(e); ClientScript.Register(this, null); }
    }

    // ----- layout and looks only -----

    /// <summary>Gives standard inputs a skin; here it does nothing.</summary>
    public class RadFormDecorator : Control
    {
        public string Skin { get; set; }
        public FormDecoratorDecoratedControls DecoratedControls { get; set; }
        public FormDecoratorDecoratedControls ControlsToSkip { get; set; }
        public string DecorationZoneID { get; set; }
        public bool EnableRoundedCorners { get; set; }
        public RenderMode RenderMode { get; set; }
        protected override void Render(HtmlTextWriter writer) { }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class RadDockZone : Panel
    {
        public string Skin { get; set; }
        public string Orientation { get; set; }
        public bool FitDocks { get; set; }
        public Unit MinHeight { get; set; }
        public Unit MinWidth { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class RadDock : WebControl, INamingContainer
    {
        public RadDock() : base(HtmlTextWriterTag.Div) { }
        ITemplate content;
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate
        {
            get { return content; }
            set { content = value; if (value != null) value.InstantiateIn(this); }
        }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Skin { get; set; }
        /// <summary>
        /// DockMode, DefaultCommands, EnableDrag, Collapsed, Resizable, AutoPostBack and DockZoneID
        /// are only stored. The dock renders as a plain div with a title, text and content, so it
        /// cannot be dragged, collapsed or resized. In Telerik, these settings control that
        /// behaviour, and Collapsed hides the content.
        /// </summary>
        public string DockMode { get; set; }
        public string DefaultCommands { get; set; }
        public bool EnableDrag { get; set; }
        public bool EnableAnimation { get; set; }
        public bool EnableRoundedCorners { get; set; }
        public bool Collapsed { get; set; }
        public bool Resizable { get; set; }
        public bool AutoPostBack { get; set; }
        public string DockZoneID { get; set; }
        protected override void RenderContents(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(Title)) w.Write("<div class=\"rdTitleBar\">" + HttpUtility.HtmlEncode(Title) + "</div>");
            if (!string.IsNullOrEmpty(Text)) w.Write(Text);
            base.RenderContents(w);
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class RadSplitter : Panel
    {
        public string Skin { get; set; }
        public string Orientation { get; set; }
        /// <summary>
        /// LiveResize, the ResizeWith options, Orientation and the border sizes change nothing
        /// here. The splitter renders as a plain panel whose panes are neither laid out side by
        /// side nor resized, unlike Telerik's splitter, which arranges and sizes its panes.
        /// </summary>
        public bool LiveResize { get; set; }
        public bool ResizeWithBrowserWindow { get; set; }
        public bool ResizeWithParentPane { get; set; }
        public bool VisibleDuringInit { get; set; }
        public int BorderSize { get; set; }
        public int PanesBorderSize { get; set; }
    }
    [ParseChildren(false), PersistChildren(true)]
    public class RadPane : Panel
    {
        public string ContentUrl { get; set; }
        public string Scrolling { get; set; }
        public bool Collapsed { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxHeight { get; set; }
        protected override void RenderContents(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(ContentUrl))
                w.Write("<iframe src=\"" + ClientScript.Enc(ResolveClientUrl(ContentUrl)) + "\" style=\"width:100%;height:100%;border:0\"></iframe>");
            base.RenderContents(w);
        }
    }
    public class RadSplitBar : WebControl
    {
        public string CollapseMode { get; set; }
        public bool EnableResize { get; set; }
        /// <summary>
        /// A split bar renders nothing in this stub, so there is no bar to drag or collapse, unlike
        /// Telerik, which renders one between two panes.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) { }
    }
}
