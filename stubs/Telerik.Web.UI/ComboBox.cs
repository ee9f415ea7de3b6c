// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: RadComboBox, a drop-down list (HTML select) whose
// items are controls kept in view state; the selection comes back on postback.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);

    public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
        public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue)
        { Text = text; OldText = oldText; Value = value; OldValue = oldValue; }
        public string Text { get; private set; }
        public string OldText { get; private set; }
        public string Value { get; private set; }
        public string OldValue { get; private set; }
    }

    public class RadComboBoxItem : ControlItem
    {
        public RadComboBoxItem() { }
        public RadComboBoxItem(string text) : base(text, "") { }
        public RadComboBoxItem(string text, string value) : base(text, value) { }

        public override bool Selected
        {
            get { return base.Selected; }
            set
            {
                if (value && ParentList is RadComboBoxItemCollection)
                    foreach (RadComboBoxItem i in (RadComboBoxItemCollection)ParentList) if (i != this) i.Set("Sel", false);
                base.Selected = value;
            }
        }
        public RadComboBox ComboBoxParent { get { return Parent as RadComboBox; } }
    }

    public class RadComboBoxItemCollection : ControlItemCollection<RadComboBoxItem>
    {
        internal RadComboBoxItemCollection(RadComboBox owner, StateBag state)
            : base(owner, state, "_items", () => new RadComboBoxItem()) { TemplateSource = () => owner.ItemTemplate; }

        /// <summary>True when the same item, or one with the same text and value, is in the list.</summary>
        public new bool Contains(RadComboBoxItem item)
        {
            foreach (RadComboBoxItem i in this) if (i == item || ItemEquality.Same(i, item)) return true;
            return false;
        }
        public void Add(string text) { Add(new RadComboBoxItem(text)); }
    }

    [ParseChildren(true), PersistChildren(false), ValidationProperty("Text")]
    public class RadComboBox : WebControl, IPostBackDataHandler, INamingContainer
    {
        readonly RadComboBoxItemCollection items;
        object dataSource;

        public RadComboBox() : base(HtmlTextWriterTag.Select)
        {
            items = new RadComboBoxItemCollection(this, ViewState);
            ExpandAnimation = new AnimationSettings();
            CollapseAnimation = new AnimationSettings();
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadComboBoxItemCollection Items { get { return items; } }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadComboBoxItem))]
        public ITemplate ItemTemplate { get; set; }

        public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;
        public event EventHandler TextChanged;

        public bool AutoPostBack { get { return (bool)(ViewState["AutoPostBack"] ?? false); } set { ViewState["AutoPostBack"] = value; } }
        public bool CausesValidation { get; set; }
        public string ValidationGroup { get; set; }
        public string EmptyMessage { get { return (string)ViewState["Empty"] ?? ""; } set { ViewState["Empty"] = value; } }
        public string OnClientSelectedIndexChanged { get; set; }
        /// <summary>
        /// OnClientSelectedIndexChanging and OnClientLoad are stored but never called in this stub.
        /// Telerik calls the named client functions before the selection changes and when the combo
        /// box loads.
        /// </summary>
        public string OnClientSelectedIndexChanging { get; set; }
        public string OnClientLoad { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }
        public bool AppendDataBoundItems { get; set; }

        // looks only
        public string Skin { get; set; }
        public bool EnableEmbeddedSkins { get; set; }
        public AnimationSettings ExpandAnimation { get; private set; }
        public AnimationSettings CollapseAnimation { get; private set; }
        public Unit DropDownWidth { get; set; }
        public Unit MaxHeight { get; set; }
        /// <summary>
        /// MarkFirstMatch, Filter, EnableTextSelection and EnableLoadOnDemand do nothing here,
        /// because the select has no text input to type into. In Telerik, typing highlights or
        /// filters matching items, and load on demand requests items from the server.
        /// </summary>
        public bool MarkFirstMatch { get; set; }
        /// <summary>
        /// AllowCustomText only decides, in SelectedIndex, whether the first item stands selected
        /// when nothing is selected. Unlike Telerik, it does not let the user type text that is not
        /// in the list.
        /// </summary>
        public bool AllowCustomText { get; set; }
        public string Filter { get; set; }
        public bool EnableTextSelection { get; set; }
        public bool ShowToggleImage { get; set; }
        public bool EnableLoadOnDemand { get; set; }
        public RenderMode RenderMode { get; set; }

        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < items.Count; i++) if (items[i].Selected) return i;
                // As with a drop-down list, the first item stands selected when nothing else is and
                // no placeholder text is shown.
                return items.Count > 0 && !AllowCustomText && string.IsNullOrEmpty(EmptyMessage) && ViewState["Text"] == null ? 0 : -1;
            }
            set
            {
                foreach (RadComboBoxItem i in items) i.Set("Sel", false);
                if (value >= 0 && value < items.Count) items[value].Set("Sel", true);
            }
        }
        public RadComboBoxItem SelectedItem { get { int i = SelectedIndex; return i < 0 ? null : items[i]; } }
        public string SelectedValue
        {
            get { var i = SelectedItem; return i == null ? "" : i.Value; }
            set
            {
                var i = items.FindItemByValue(value);
                if (i != null) SelectedIndex = items.IndexOf(i);
            }
        }

        /// <summary>The shown text: the selected item's text, else the text set (a placeholder).</summary>
        public string Text
        {
            get { var i = SelectedItem; return i != null ? i.Text : (string)ViewState["Text"] ?? ""; }
            set
            {
                var i = items.FindItemByText(value);
                if (i != null) SelectedIndex = items.IndexOf(i);
                else { SelectedIndex = -1; ViewState["Text"] = value; }
            }
        }

        public RadComboBoxItem FindItemByValue(string value) { return items.FindItemByValue(value); }
        public RadComboBoxItem FindItemByValue(string value, bool ignoreCase) { return items.FindItemByValue(value, ignoreCase); }
        public RadComboBoxItem FindItemByText(string text) { return items.FindItemByText(text); }
        public RadComboBoxItem FindItemByText(string text, bool ignoreCase) { return items.FindItemByText(text, ignoreCase); }
        public int FindItemIndexByValue(string value) { return items.IndexOf(items.FindItemByValue(value)); }
        public int FindItemIndexByText(string text) { return items.IndexOf(items.FindItemByText(text)); }
        public void ClearSelection() { SelectedIndex = -1; ViewState["Text"] = null; }

        public virtual object DataSource { get { return dataSource; } set { dataSource = value; } }
        public string DataSourceID { get; set; }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            if (dataSource == null && !string.IsNullOrEmpty(DataSourceID))
            {
                // A data source control is looked up through the naming containers, as a data-bound
                // control does, and asked for its rows.
                Control source = null;
                for (Control container = NamingContainer; source == null && container != null; container = container.NamingContainer)
                    source = container.FindControl(DataSourceID);
                ((IDataSource)source).GetView(string.Empty).Select(DataSourceSelectArguments.Empty, data => dataSource = data);
            }
            if (dataSource == null) return;
            if (!AppendDataBoundItems) items.Clear();
            IEnumerable rows = dataSource as IEnumerable;
            if (dataSource is DataTable) rows = ((DataTable)dataSource).DefaultView;
            if (dataSource is DataSet) rows = ((DataSet)dataSource).Tables[0].DefaultView;
            foreach (object row in rows)
            {
                string text = string.IsNullOrEmpty(DataTextField) ? Convert.ToString(row) : Convert.ToString(DataBinder.GetPropertyValue(row, DataTextField));
                string value = string.IsNullOrEmpty(DataValueField) ? text : Convert.ToString(DataBinder.GetPropertyValue(row, DataValueField));
                var item = new RadComboBoxItem(text, value) { DataItem = row };
                items.Add(item);
                item.DataBind();
            }
        }

        protected override object SaveViewState() { ((IItemList)items).SaveCount(); return base.SaveViewState(); }
        protected override void LoadViewState(object savedState) { base.LoadViewState(savedState); ((IItemList)items).RestoreCount(); }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            int idx;
            if (posted == null || !int.TryParse(posted, out idx) || idx >= items.Count) idx = -1;
            int old = SelectedIndex;
            if (idx == old) return false;
            oldText = Text; oldValue = SelectedValue;
            SelectedIndex = idx;
            return true;
        }
        string oldText, oldValue;

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (CausesValidation) Page.Validate(ValidationGroup);
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new RadComboBoxSelectedIndexChangedEventArgs(Text, oldText, SelectedValue, oldValue));
            if (TextChanged != null) TextChanged(this, EventArgs.Empty);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScript.Register(this, "__rs.sel('" + ClientID + "');");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            string change = "";
            if (!string.IsNullOrEmpty(OnClientSelectedIndexChanged))
                change = "if(window." + OnClientSelectedIndexChanged + ")" + OnClientSelectedIndexChanged + "($find(this.id),{get_item:function(){return $find(this.id)}.bind(this)});";
            if (AutoPostBack) change += "setTimeout(function(){" + Page.ClientScript.GetPostBackEventReference(this, "") + "},0);";
            if (change.Length > 0) writer.AddAttribute(HtmlTextWriterAttribute.Onchange, change);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int sel = SelectedIndex;
            string placeholder = (string)ViewState["Text"];
            if (string.IsNullOrEmpty(placeholder)) placeholder = EmptyMessage;
            if (sel < 0 && !string.IsNullOrEmpty(placeholder))
                writer.Write("<option value=\"-1\" selected=\"selected\">" + System.Web.HttpUtility.HtmlEncode(placeholder) + "</option>");
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                if (!it.Visible) continue;
                writer.Write("<option value=\"" + i + "\" data-value=\"" + ClientScript.Enc(it.Value) + "\"");
                if (i == sel) writer.Write(" selected=\"selected\"");
                if (!it.Enabled) writer.Write(" disabled=\"disabled\"");
                if (!string.IsNullOrEmpty(it.ToolTip)) writer.Write(" title=\"" + ClientScript.Enc(it.ToolTip) + "\"");
                writer.Write(">" + System.Web.HttpUtility.HtmlEncode(it.Text) + "</option>");
            }
        }
    }
}
