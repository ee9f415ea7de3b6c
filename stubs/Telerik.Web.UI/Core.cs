// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: shared pieces (items that are controls, item
// collections kept in view state, the small client script the controls emit, enums, look-only settings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web { }
namespace Telerik { }
namespace Telerik.Web.UI.GridExcelBuilder { internal static class Marker { } }

namespace Telerik.Web.UI
{
    /// <summary>An item of a list-like control. It is a control (a naming container), so templates
    /// can be instantiated in it and FindControl works on it. Its state lives in its own view state.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public abstract class ControlItem : Control, INamingContainer, IDataItemContainer
    {
        ITemplate template;
        bool templateDone;
        internal Control OwnerControl;
        internal IItemList ChildList;

        protected ControlItem() { }
        protected ControlItem(string text, string value) { Text = text; Value = value; }

        internal T Get<T>(string key, T def) { object o = ViewState[key]; return o == null ? def : (T)o; }
        internal void Set(string key, object value) { ViewState[key] = value; }

        public virtual string Text { get { return Get("Text", ""); } set { Set("Text", value); } }
        public virtual string Value { get { return Get("Value", ""); } set { Set("Value", value); } }
        public virtual bool Selected { get { return Get("Sel", false); } set { Set("Sel", value); } }
        public bool Enabled { get { return Get("En", true); } set { Set("En", value); } }
        public string ToolTip { get { return Get("Tip", ""); } set { Set("Tip", value); } }
        public string ImageUrl { get { return Get("Img", ""); } set { Set("Img", value); } }
        public string NavigateUrl { get { return Get("Url", ""); } set { Set("Url", value); } }
        public string CssClass { get { return Get("Css", ""); } set { Set("Css", value); } }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        public string Target { get; set; }
        public object DataItem { get; set; }
        public int DataItemIndex { get { return Index; } }
        public int DisplayIndex { get { return Index; } }

        /// <summary>Position in the collection that holds it.</summary>
        public int Index { get { return ParentList == null ? -1 : ParentList.IndexOfItem(this); } }
        internal IItemList ParentList;
        internal ControlItem ParentItem { get { return Parent as ControlItem; } }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(ControlItem))]
        public virtual ITemplate ItemTemplate
        {
            get { return template; }
            set { template = value; if (ParentList != null) InstantiateTemplate(); }
        }

        internal void InstantiateTemplate()
        {
            if (templateDone) return;
            ITemplate t = template ?? (ParentList == null ? null : ParentList.DefaultTemplate);
            if (t == null) return;
            templateDone = true;
            // template controls go first, sub-items after them, on every request alike; they are
            // made in a holder already in the item, so that they track and keep their view state
            var holder = new PlaceHolder();
            Controls.AddAt(0, holder);
            t.InstantiateIn(holder);
        }
        internal bool HasTemplateContent { get { return templateDone; } }

        protected override object SaveViewState()
        {
            ViewState.SetDirty(true);       // keep what was set before the item joined the page
            if (ChildList != null) ChildList.SaveCount();
            return base.SaveViewState();
        }
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            if (ChildList != null) ChildList.RestoreCount();
        }

        internal void RenderTemplateContent(HtmlTextWriter w)
        {
            foreach (Control c in Controls) if (!(c is ControlItem)) c.RenderControl(w);
        }
        protected override void Render(HtmlTextWriter writer) { }
    }

    internal interface IItemList
    {
        int IndexOfItem(ControlItem item);
        ITemplate DefaultTemplate { get; }
        void SaveCount();
        void RestoreCount();
    }

    /// <summary>A collection of items that are also children of the owner control. The number of
    /// items and their IDs are kept in the owner's view state, so items added on the first load are
    /// rebuilt on postback before their own view state is loaded.</summary>
    public class ControlItemCollection<T> : Collection<T>, IItemList where T : ControlItem
    {
        readonly Control owner;
        readonly Func<T> factory;
        readonly StateBag state;
        readonly string key;
        internal Func<ITemplate> TemplateSource;
        internal Action<T> Created;

        internal ControlItemCollection(Control owner, StateBag state, string key, Func<T> factory)
        {
            this.owner = owner; this.state = state; this.key = key; this.factory = factory;
        }

        ITemplate IItemList.DefaultTemplate { get { return TemplateSource == null ? null : TemplateSource(); } }
        int IItemList.IndexOfItem(ControlItem item) { return IndexOf((T)item); }

        protected override void InsertItem(int index, T item)
        {
            if (item.ParentList != null && item.ParentList != this) ((IList)item.ParentList).Remove(item);
            // An item added again to its own list moves, as a control added again to its parent does.
            int old = IndexOf(item);
            if (old >= 0) { RemoveItem(old); if (old < index) index--; }
            base.InsertItem(index, item);
            item.ParentList = this;
            int pos = index + 1 < Count ? owner.Controls.IndexOf(this[index + 1]) : owner.Controls.Count;
            owner.Controls.AddAt(pos, item);
            item.InstantiateTemplate();
            if (Created != null) Created(item);
        }
        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            item.ParentList = null;
            owner.Controls.Remove(item);
        }
        protected override void ClearItems()
        {
            foreach (T item in this) { item.ParentList = null; owner.Controls.Remove(item); }
            base.ClearItems();
        }
        protected override void SetItem(int index, T item) { RemoveItem(index); InsertItem(index, item); }

        public void AddRange(IEnumerable<T> items) { foreach (T i in items) Add(i); }
        public void Remove(int index) { RemoveAt(index); }
        public T FindItemByText(string text) { return FindItemByText(text, false); }
        public T FindItemByText(string text, bool ignoreCase)
        {
            foreach (T i in this) if (string.Equals(i.Text, text, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return i;
            return null;
        }
        public T FindItemByValue(string value) { return FindItemByValue(value, false); }
        public T FindItemByValue(string value, bool ignoreCase)
        {
            foreach (T i in this) if (string.Equals(i.Value, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return i;
            return null;
        }

        void IItemList.SaveCount()
        {
            var ids = new string[Count];
            for (int i = 0; i < Count; i++) ids[i] = this[i].ID;
            state[key] = ids;
        }
        void IItemList.RestoreCount()
        {
            var ids = state[key] as string[];
            if (ids == null) return;
            while (Count > ids.Length) RemoveAt(Count - 1);
            for (int i = 0; i < ids.Length; i++)
            {
                if (i < Count) continue;
                T item = factory();
                if (ids[i] != null) item.ID = ids[i];
                Add(item);
            }
        }
    }

    /// <summary>Items compare by text and value, so Contains(new item) finds an equal one.</summary>
    public static class ItemEquality
    {
        public static bool Same(ControlItem a, ControlItem b)
        {
            return a != null && b != null && a.Text == b.Text && a.Value == b.Value;
        }
    }

    /// <summary>The client side: small functions the pages' scripts call ($find on these controls,
    /// radalert, radconfirm, radopen, ajaxRequest), emitted once per page.</summary>
    public static class ClientScript
    {
        /// <summary>
        /// In this stub radalert, radconfirm and radprompt use the browser's own blocking alert,
        /// confirm and prompt. The text is shown as plain text: tags are stripped, and radalert
        /// turns br tags into line breaks. Telerik's functions instead open styled RadWindow
        /// dialogs that render the HTML and do not block the script, so code after the call runs
        /// before the user answers.
        /// </summary>
        const string Shared = @"(function(){if(window.__rs)return;var R=window.__rs={o:{}};
R.reg=function(id,o){o.get_id=function(){return id};o.get_element=function(){return document.getElementById(id)};
if(!o.set_visible)o.set_visible=function(v){var e=document.getElementById(id);if(e)e.style.display=v?'':'none'};
if(!o.get_visible)o.get_visible=function(){var e=document.getElementById(id);return !!e&&e.style.display!='none'};
R.o[id]=o;window[id]=o;return o};
var f0=window.$find;window.$find=function(id){if(id&&R.o[id])return R.o[id];return f0?f0.apply(this,arguments):null};
R.enc=function(s){return encodeURIComponent(s==null?'':s)};
R.post=function(t,a){if(window.__doPostBack)__doPostBack(t,a);else{var f=document.forms[0];f.__EVENTTARGET.value=t;f.__EVENTARGUMENT.value=a;f.submit()}};
window.radalert=function(t,w,h,title,cb){alert(String(t).replace(/<br\s*\/?>/gi,'\n').replace(/<[^>]*>/g,''));if(typeof cb=='function')cb(true);return false};
window.radconfirm=function(t,cb){var r=confirm(String(t).replace(/<[^>]*>/g,''));if(typeof cb=='function')cb(r);return false};
window.radprompt=function(t,cb){var r=prompt(String(t).replace(/<[^>]*>/g,''));if(typeof cb=='function')cb(r);return false};
window.radopen=function(url,name){var w=name?R.o[name]:null;if(!w)for(var k in R.o){if(R.o[k].__window&&R.o[k].__name==name){w=R.o[k];break}}
if(!w){for(var k in R.o)if(R.o[k].__window){w=R.o[k];break}}if(!w){window.open(url);return null}if(url)w.setUrl(url);w.show();return w};
window.GetRadWindowManager=function(){return {open:window.radopen,radalert:window.radalert,radconfirm:window.radconfirm,getWindowByName:function(n){for(var k in R.o)if(R.o[k].__name==n)return R.o[k];return null}}};
R.win=function(id,name,show){var el=document.getElementById(id);var fr=el.getElementsByTagName('iframe')[0];
var o={__window:true,__name:name,show:function(){el.style.display='block';return o},close:function(a){el.style.display='none';if(o.__onclose)o.__onclose(a)},hide:function(){el.style.display='none'},
setUrl:function(u){if(fr)fr.src=u},get_navigateUrl:function(){return fr?fr.src:''},set_title:function(t){var s=el.getElementsByTagName('span')[0];if(s)s.innerHTML=t},
setSize:function(w,h){el.style.width=w+'px';el.style.height=h+'px'},center:function(){},maximize:function(){},reload:function(){if(fr)fr.src=fr.src},
get_contentFrame:function(){return fr},isVisible:function(){return el.style.display!='none'},add_close:function(f){o.__onclose=f},argument:null,
BrowserWindow:window};if(fr)fr.radWindow=o;R.reg(id,o);if(show)o.show();return o};
R.sel=function(id){var el=document.getElementById(id);var o={get_value:function(){var op=el.options[el.selectedIndex];return op?(op.getAttribute('data-value')||''):''},
get_text:function(){var op=el.options[el.selectedIndex];return op?op.text:''},set_enabled:function(b){el.disabled=!b},enable:function(){el.disabled=false},disable:function(){el.disabled=true},
get_selectedIndex:function(){return el.selectedIndex},set_text:function(t){for(var i=0;i<el.options.length;i++)if(el.options[i].text==t)el.selectedIndex=i},
findItemByValue:function(v){for(var i=0;i<el.options.length;i++)if(el.options[i].getAttribute('data-value')==v){var op=el.options[i];return {select:function(){el.selectedIndex=op.index},get_text:function(){return op.text},get_value:function(){return v}}}return null},
get_items:function(){return {get_count:function(){return el.options.length}}}};return R.reg(id,o)};
R.input=function(id){var el=document.getElementById(id);var o={get_value:function(){return el.value},set_value:function(v){el.value=v},get_textBoxValue:function(){return el.value},
enable:function(){el.disabled=false},disable:function(){el.disabled=true},set_enabled:function(b){el.disabled=!b},clear:function(){el.value=''},focus:function(){el.focus()},_onBlur:null};
Object.defineProperty(o,'value',{get:function(){return el.value}});return R.reg(id,o)};
R.tabs=function(id,field,mp,mpField,pb){var root=document.getElementById(id);var hf=document.getElementById(field);
var o={get_selectedIndex:function(){return parseInt(hf.value,10)},set_selectedIndex:function(i){o.select(i,false)},
select:function(i,post){var ts=root.getElementsByTagName('a');if(i<0||i>=ts.length)return;for(var k=0;k<ts.length;k++)ts[k].className=k==i?'rtsSelected':'';hf.value=i;
var pv=ts[i].getAttribute('data-pageview');if(mp&&window[mp])window[mp].show(pv,i);if(post)R.post(pb,'tab:'+i)},
get_tabs:function(){var ts=root.getElementsByTagName('a');return {get_count:function(){return ts.length},getTab:function(i){return {select:function(){o.select(i,false)},get_text:function(){return ts[i].innerText},get_index:function(){return i}}}}},
get_selectedTab:function(){var i=o.get_selectedIndex();return {get_index:function(){return i},get_text:function(){return root.getElementsByTagName('a')[i].innerText}}}};return R.reg(id,o)};
R.multi=function(id,field){var root=document.getElementById(id);var hf=document.getElementById(field);
var o={show:function(pv,i){var vs=[];for(var c=root.firstChild;c;c=c.nextSibling)if(c.nodeType==1)vs.push(c);var t=-1;
for(var k=0;k<vs.length;k++)if(pv?vs[k].id==pv:k==i)t=k;if(t<0)return;for(var k=0;k<vs.length;k++)vs[k].style.display=k==t?'':'none';hf.value=t},
get_selectedIndex:function(){return parseInt(hf.value,10)},set_selectedIndex:function(i){o.show(null,i)}};return R.reg(id,o)};
R.list=function(id,field,other){var el=document.getElementById(id);var hf=document.getElementById(field);
function lis(){return el.getElementsByTagName('li')}
function save(){var s=[],l=lis();for(var i=0;i<l.length;i++){var c=l[i].getElementsByTagName('input')[0];
s.push(R.enc(l[i].getAttribute('data-text'))+'|'+R.enc(l[i].getAttribute('data-value'))+'|'+(c&&c.checked?1:0)+'|'+(l[i].className.indexOf('rlbSelected')>=0?1:0)+'|'+l[i].getAttribute('data-index'))}hf.value=s.join('\n')}
var o={save:save,click:function(li,ev){if(!(ev&&(ev.ctrlKey||ev.shiftKey))){var l=lis();for(var i=0;i<l.length;i++)l[i].className=''}li.className=li.className?'':'rlbSelected';save()},
transfer:function(to){var t=window[to];if(!t)return;var l=lis(),m=[];for(var i=0;i<l.length;i++)if(l[i].className)m.push(l[i]);for(var i=0;i<m.length;i++){m[i].setAttribute('data-index','-1');t.get_element().getElementsByTagName('ul')[0].appendChild(m[i])}save();t.save()},
move:function(d){var l=lis();for(var i=0;i<l.length;i++)if(l[i].className){var li=l[i],u=li.parentNode;if(d<0&&li.previousSibling)u.insertBefore(li,li.previousSibling);else if(d>0&&li.nextSibling)u.insertBefore(li.nextSibling,li);break}save()},
get_selectedItem:function(){var l=lis();for(var i=0;i<l.length;i++)if(l[i].className)return {get_value:function(){return l[i].getAttribute('data-value')},get_text:function(){return l[i].getAttribute('data-text')}};return null},
get_items:function(){return {get_count:function(){return lis().length}}}};return R.reg(id,o)};
})();";

        /// <summary>Writes the shared script once per page, then the control's own start-up line.</summary>
        public static void Register(Control control, string startup)
        {
            Page page = control.Page;
            if (page == null) return;
            page.ClientScript.GetPostBackEventReference(control, "");   // makes __doPostBack exist
            page.ClientScript.RegisterStartupScript(typeof(ClientScript), "shared", Shared, true);
            if (!string.IsNullOrEmpty(startup))
                page.ClientScript.RegisterStartupScript(typeof(ClientScript), control.UniqueID, startup, true);
        }

        public static string Js(string s)
        {
            if (s == null) return "null";
            var sb = new StringBuilder("'");
            foreach (char c in s)
            {
                if (c == '\'' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ' || c == '<' || c == '>') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.Append('\'').ToString();
        }

        internal static string Enc(string s) { return HttpUtility.HtmlAttributeEncode(s ?? ""); }
    }

    // ----- look-only settings: accepted, change nothing -----
    public enum AnimationType { None, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InSine, OutSine, InOutSine, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, InElastic, OutElastic, InOutElastic }
    public class AnimationSettings
    {
        public AnimationType Type { get; set; }
        public int Duration { get; set; }
    }
    public enum ListBoxSelectionMode { Single, Multiple }
    public enum RenderMode { Auto, Classic, Lightweight, Mobile, Native }
    public enum BinaryImageResizeMode { None, Fit, Crop }
    public enum ExpandMode { MultipleExpandedItems, SingleExpandedItem, FullExpandedItem }
    public enum TabStripOrientation { HorizontalTop, HorizontalBottom, VerticalLeft, VerticalRight }
    public enum WindowBehaviors { None = 0, Resize = 1, Minimize = 2, Close = 4, Pin = 8, Maximize = 16, Move = 32, Reload = 64, Default = 127 }
    public enum InputType { Text, Number, Percent, Currency }
    public enum FormDecoratorDecoratedControls { None = 0, CheckBoxes = 1, RadioButtons = 2, Buttons = 4, Scrollbars = 8, Textbox = 16, Textarea = 32, Fieldset = 64, Label = 128, H4H5H6 = 256, Select = 512, Zone = 1024, GridFormDetailsViews = 2048, ValidationSummary = 4096, LoginControls = 8192, Default = 4095, All = 16383 }

    /// <summary>Holds named client handlers set in markup; the stand-in does not call them.</summary>
    public class ClientEventSettings
    {
        public string OnRequestStart { get; set; }
        public string OnResponseEnd { get; set; }
        public string OnClientSelectedIndexChanged { get; set; }
        public string OnRowSelected { get; set; }
        public string OnRowDeselected { get; set; }
        public string OnRowClick { get; set; }
        public string OnRowDblClick { get; set; }
        public string OnGridCreated { get; set; }
        public string OnCommand { get; set; }
        public string OnKeyPress { get; set; }
        public string OnBlur { get; set; }
        public string OnValueChanged { get; set; }
        public string OnLoad { get; set; }
        public string OnFocus { get; set; }
        public string OnDateSelected { get; set; }
        public string OnPopupOpening { get; set; }
    }
}
