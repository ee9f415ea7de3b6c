// Stand-in for the outside library AjaxControlToolkit, written for this project: not the vendor's
// code, only the members the project calls or its markup sets. ModalPopupExtender shows its popup
// panel over the page (a click on the target control, Show() on the server, or show() on its client
// object) and hides it (Hide(), the cancel or OK control, hide()); a postback from a button inside
// the open popup, which the vendor's control would make without leaving the page, keeps it open. The
// others only set looks.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>Base of the extenders: a control that attaches to the control named by TargetControlID.</summary>
    public abstract class ExtenderControlBase : Control
    {
        public string TargetControlID { get; set; }
        public string BehaviorID { get; set; }
        public bool Enabled { get; set; } = true;

        protected Control FindNear(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            for (Control nc = NamingContainer; nc != null; nc = nc.NamingContainer)
            {
                var c = nc.FindControl(id);
                if (c != null) return c;
            }
            return null;
        }
        protected static string Js(string s) { return s == null ? "null" : "'" + s.Replace("\\", "\\\\").Replace("'", "\\'") + "'"; }
        protected override void Render(HtmlTextWriter writer) { }
    }

    public class ModalPopupExtender : ExtenderControlBase
    {
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }
        public string OkControlID { get; set; }
        public string OnOkScript { get; set; }
        public string OnCancelScript { get; set; }
        public string BackgroundCssClass { get; set; }
        public string PopupDragHandleControlID { get; set; }
        public bool DropShadow { get; set; }
        public bool Drag { get; set; }
        public int X { get; set; } = -1;
        public int Y { get; set; } = -1;
        public bool RepositionMode { get; set; }

        /// <summary>Shows the popup in the page that comes back.</summary>
        public void Show() { ViewState["shown"] = true; }

        /// <summary>Whether the popup was open and a button inside it posted the page back.</summary>
        bool PostedFromInside(Control popup)
        {
            if (!Page.IsPostBack || !(bool)(ViewState["open"] ?? false)) return false;
            var names = new System.Collections.Generic.List<string> { Page.Request.Form["__EVENTTARGET"] };
            foreach (string key in Page.Request.Form.AllKeys)
                if (key != null && key.EndsWith(".x", StringComparison.Ordinal)) names.Add(key.Substring(0, key.Length - 2));
                else if (key != null && key.IndexOf('$') > 0) names.Add(key);
            foreach (string name in names)
            {
                Control c = string.IsNullOrEmpty(name) ? null : Page.FindControl(name);
                if (!(c is IButtonControl) && !(c is IPostBackEventHandler && name == names[0])) continue;
                for (; c != null; c = c.Parent)
                    if (c == popup) return true;
            }
            return false;
        }
        /// <summary>Hides it in the page that comes back.</summary>
        public void Hide() { ViewState["shown"] = false; }

        const string Script = @"window.__mpe=window.__mpe||function(id,popup,target,ok,cancel,bg,show,onOk,onCancel){
var p=document.getElementById(popup);if(!p)return;var back=document.createElement('div');back.className=bg||'';
back.style.cssText='position:fixed;left:0;top:0;width:100%;height:100%;z-index:2000;display:none;'+(bg?'':'background:rgba(0,0,0,.4)');
p.parentNode.insertBefore(back,p);
var o={show:function(){back.style.display='block';p.style.display='block';p.style.position='fixed';p.style.zIndex='2001';p.style.left='50%';p.style.top='50%';p.style.transform='translate(-50%,-50%)';p.style.visibility='visible'},
hide:function(){back.style.display='none';p.style.display='none'},get_id:function(){return id}};
function hook(cid,f){var e=cid&&document.getElementById(cid);if(e)e.onclick=function(){o.hide();if(f)eval(f);return false}}
var t=target&&document.getElementById(target);if(t){var old=t.onclick;t.onclick=function(ev){o.show();if(old)old.call(t,ev);return false}}
hook(ok,onOk);hook(cancel,onCancel);if(window.__rs)window.__rs.o[id]=o;window[id]=o;var f0=window.$find;
if(!window.__rs){window.$find=function(x){return x==id?o:(f0?f0.apply(this,arguments):null)}}if(show)o.show();else o.hide()};";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!Enabled || Page == null) return;
            var popup = FindNear(PopupControlID);
            if (popup == null) return;
            var target = FindNear(TargetControlID);
            var ok = FindNear(OkControlID);
            var cancel = FindNear(CancelControlID);
            if (popup is WebControl) ((WebControl)popup).Style["display"] = "none";
            bool shown = (bool)(ViewState["shown"] ?? PostedFromInside(popup));
            Page.ClientScript.RegisterStartupScript(typeof(ModalPopupExtender), "mpe", Script, true);
            Page.ClientScript.RegisterStartupScript(typeof(ModalPopupExtender), UniqueID,
                "__mpe(" + Js(string.IsNullOrEmpty(BehaviorID) ? ClientID : BehaviorID) + "," + Js(popup.ClientID) + "," + Js(target == null ? null : target.ClientID) + ","
                + Js(ok == null ? null : ok.ClientID) + "," + Js(cancel == null ? null : cancel.ClientID) + "," + Js(BackgroundCssClass) + "," + (shown ? "true" : "false") + ","
                + Js(OnOkScript) + "," + Js(OnCancelScript) + ");", true);
            ViewState["shown"] = null;      // shown once, for the page that comes back
            ViewState["open"] = shown;
        }
    }

    /// <summary>Rounds the target's corners: looks only.</summary>
    public class RoundedCornersExtender : ExtenderControlBase
    {
        public int Radius { get; set; }
        public string Corners { get; set; }
        public System.Drawing.Color Color { get; set; }
        public System.Drawing.Color BorderColor { get; set; }
    }

    /// <summary>Shows how strong the typed password is: a hint under the target text box.</summary>
    public class PasswordStrength : ExtenderControlBase
    {
        public string DisplayPosition { get; set; }
        public string StrengthIndicatorType { get; set; }
        public int PreferredPasswordLength { get; set; }
        public int MinimumNumericCharacters { get; set; }
        public int MinimumSymbolCharacters { get; set; }
        public int MinimumLowerCaseCharacters { get; set; }
        public int MinimumUpperCaseCharacters { get; set; }
        public bool RequiresUpperAndLowerCaseCharacters { get; set; }
        public string TextStrengthDescriptions { get; set; }
        public string TextStrengthDescriptionStyles { get; set; }
        public string TextCssClass { get; set; }
        public string BarBorderCssClass { get; set; }
        public string BarIndicatorCssClass { get; set; }
        public string PrefixText { get; set; }
        public string HelpStatusLabelID { get; set; }
        public int CalculationWeightings { get; set; }
    }
}
