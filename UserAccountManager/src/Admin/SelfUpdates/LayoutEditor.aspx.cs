/*
 * Edits one self-update layout in an admin page: tabs holding ordered groups of attribute fields
 * in two columns, a toolbox of draggable attribute tools, the objects or policies the layout
 * applies to, and a license check. The layout model sits in Session["layouts"] and the toolbox in
 * Session["ToolBoxManagement"]. Handlers, AJAX requests and the client callback change them in
 * place and write them back, and btnSave_Click merges the layout into the full self-update
 * settings and stores them. Controls built in code are rebuilt on each non-callback request, and
 * drop-target client IDs gather in strArray for the browser through myHiddenField.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Telerik.Web.UI;
using System.Linq;
using ElreVan.Utilities;
using ElreVan.Collections.Generic;
using UserPasswordSelfServiceCommon;
using System.Web; 
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using ElreVan.ElreVanSystem.Security;
using UserPasswordSelfServiceInterface;
namespace UserAccountManager.Admin.SelfUpdates
{
    public partial class LayoutEditor : Basic, System.Web.UI.ICallbackEventHandler
    {
        #region Declartion

        /// <summary>
        /// Client IDs of drop targets for the browser's drag script. It starts as a one-item array
        /// and has its entries nulled in OnLoad. Each CreateDragContainer call replaces it with a
        /// copy of arrList, and deleteGroup_Click removes pairs of entries from it.
        /// </summary>
        String[] strArray = new String[] { "" };
        /// <summary>
        /// Backing list for strArray. A new page instance serves each request, so the list starts
        /// empty every time and fills in registration order, which keeps a group's two cells next
        /// to each other.
        /// </summary>
        List<String> arrList = new List<String>();
        /// <summary>
        /// Set to false only by ValidateLicense when Self-Update is missing from the licensed
        /// features. btnSave_Click reads it on the edit path; Load runs before postback click
        /// handlers, so the check has already run by then.
        /// </summary>
        bool IsSelfUpdateLicensed = true;
        /// <summary>
        /// Group names gathered by GetUniqueGroupName; the list only grows within a request, and
        /// the name search needs nothing but membership.
        /// </summary>
        List<String> groupNames = new List<String>();
        /// <summary>
        /// Layout model used only during the first Page_Load; every other handler reads the copy
        /// kept in Session["layouts"] again.
        /// </summary>
        NewSelfUpdateManagement selfUpdateMangement;
        #endregion

        #region Events

        /// <summary>
        /// Skips all work on client callbacks, so RaiseCallbackEvent runs without the page being
        /// rebuilt. On other requests it checks the session and fills the editor once on the first
        /// GET. On every such request it also re-checks the license, marks the header entry and
        /// registers the CallServer script.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsCallback)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace(Request.Url.ToString());
                // With no user-management interface in session or no referrer, the session is
                // cleared and the browser is sent to login. Response.Redirect ends the request
                // there, so the cast below is not reached with a missing interface.
                if (Session["userManagementInterface"] == null || null == Request.UrlReferrer)
                    Redirect();
                IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                // Cleared here and set again at the end of this method from strArray, so the
                // hidden field only carries containers registered during this request.
                myHiddenField.Value = null;
                if (!Page.IsPostBack)
                {
                    // Starts as licensed; ValidateLicense below overwrites it on every
                    // non-callback request.
                    hidLicense.Value = true.ToString();
                    String Layoutname = (Request.QueryString["layout"]);
                    // lbHeader's existing text is used as a format string, so it needs a {0}
                    // placeholder. The layout name is HTML-encoded because it comes from the query
                    // string.
                    lbHeader.Text = String.Format(lbHeader.Text, HttpUtility.HtmlEncode(Layoutname));
                    tbLayout.Text = Layoutname;
                    ToolBoxManagement toolBoxManagement = (ToolBoxManagement)Session["ToolBoxManagement"];
                    // When Session["layouts"] already holds a model, it is reused without reading
                    // the service again, so edits kept in session survive. Otherwise the layout's
                    // XML is fetched for this name and the user's scope DN.
                    if (Session["layouts"] == null)
                    {
                        selfUpdateMangement = NewSelfUpdateManagement.GetClassFromXElement(userManagement.GetSelfUpdateXml(Layoutname, Session["userScopeDN"].ToString()));
                        // For the Default action, the fetched model's layout property is set to
                        // the query-string name; BindTabStrip later copies it into tbLayout.
                        if ("Default".Equals(Request.QueryString["ActionName"].ToString(), StringComparison.InvariantCultureIgnoreCase))
                            selfUpdateMangement.layout = Layoutname;
                        Session["layouts"] = selfUpdateMangement;
                    }
                    else
                        selfUpdateMangement = Session["layouts"] as NewSelfUpdateManagement;
                    // The service password is kept in session as a SecureString and is turned into
                    // a plain string only to pass it to the policy query.
                    string password = SecureStringUtil.GetPasswordStringFromSecureString((System.Security.SecureString)Session["servicePassword"]);
                    string PolicyOU = Session["userScopeDN"].ToString();
                    string selfSetXml = userManagement.GetAllSelfServicePoliciesSettingXML(PolicyOU, Session["userDomain"].ToString(), Session["serviceAccountName"].ToString(), password);
                    SelfServicePolicySettings.DictionaryOfResetPolicy(selfSetXml);
                    DataTable dtPolicy = new DataTable();
                    dtPolicy.Columns.Add("displayName");
                    dtPolicy.Columns.Add("policyId");
                    // One row per self-service policy: the dictionary key becomes the display
                    // name, and the policyId is parsed from the policy's XML value. rlbPolicies is
                    // bound to these rows, and the chkPolicy checkbox in each item carries a
                    // selfId attribute that is compared below.
                    foreach (KeyValuePair<string, string> pair in SelfServicePolicySettings.DictionaryOfResetPolicy(selfSetXml))
                        dtPolicy.Rows.Add(new object[] { pair.Key, SelfServicePolicySettings.GetClassFromXElement(pair.Value).policyId });
                    rlbPolicies.DataSource = dtPolicy;
                    rlbPolicies.DataBind();
                    // linkedPolicyIds is the comma-separated list that btnSave_Click writes. For
                    // "p1,p3" the loop checks the items whose selfId is p1 and p3, and the break
                    // ends the search for an id at its first matching item. An empty list splits
                    // into one empty id.
                    foreach (string policyId in selfUpdateMangement.linkedPolicyIds.Split(','))
                        foreach (RadListBoxItem item in rlbPolicies.Items)
                        {
                            CheckBox chkPolicy = (CheckBox)item.FindControl("chkPolicy");
                            string selfId = chkPolicy.Attributes["selfId"];
                            if (string.Equals(selfId, policyId))
                            {
                                chkPolicy.Checked = true;
                                break;
                            }

                        }
                    // The two radio buttons mirror linkToPolicy, and only the matching section,
                    // policy list or object picker, is shown. ValidateLicense may still force the
                    // object picker afterwards.
                    rbLinkPolicy.Checked = selfUpdateMangement.linkToPolicy;
                    rbSelectObjects.Checked = !(selfUpdateMangement.linkToPolicy);
                    divApplyObjs.Style.Add(HtmlTextWriterStyle.Display, rbLinkPolicy.Checked ? "none" : "block");
                    divLinkedPolicies.Style.Add(HtmlTextWriterStyle.Display, rbLinkPolicy.Checked ? "block" : "none");
                    // Toolbox panels and tabs are created here on the first request only; later
                    // requests rebuild their inner content in OnLoad and
                    // multiPage_PageViewCreated.
                    InitialzeToolBox(toolBoxManagement);
                    BindTabStrip(selfUpdateMangement);
                    // appliesTo holds the target objects as XML, and its dicPolicy dictionary
                    // seeds the object picker; btnSave_Click writes the picker back into
                    // appliesTo.
                    selectScope.SetObjects(Policy.GetClassFromXElementString(selfUpdateMangement.appliesTo).dicPolicy);
                    // Opens on the first tab and its page view. BindTabStrip filled both
                    // collections in the same order, so index 0 pairs them.
                    radTabStrip.SelectedIndex = 0;
                    multiPage.SelectedIndex = 0;
                    InitializeRegExpDDL();

                    // The page works in two steps, layout and applies-to. Without UneditReset it
                    // opens on the layout step with Back hidden; with it, it opens on the
                    // applies-to step with Next hidden. btnBack_Click and btnNext_Click switch
                    // between the steps later.
                    if (Request.QueryString["UneditReset"] == null)
                    {

                        appliesTo.Style.Add(HtmlTextWriterStyle.Display, "none");
                        btnBack.Visible = false;
                        layout.Style.Add(HtmlTextWriterStyle.Display, "block");
                    }
                    else
                    {
                        btnNext.Visible = false;
                        appliesTo.Style.Add(HtmlTextWriterStyle.Display, "block");
                        layout.Style.Add(HtmlTextWriterStyle.Display, "none");
                    }
                }
                // Runs on postbacks too, so license-driven visibility and IsSelfUpdateLicensed are
                // set again before any click handler runs.
                ValidateLicense();
                Header headerControl = (Header)Master;
                // Tells the master page's header which menu entry to mark as current.
                headerControl.SelectedPage = (int)PAGE.LAYOUTS;
                // Passes the drop-target client IDs to the browser as one string; two registered
                // cells give "idA,idB".
                myHiddenField.Value = String.Join(",", strArray);
                ClientScriptManager cm = Page.ClientScript;
                // Builds the client call that sends arg and context joined by '~' and hands the
                // server's reply to the page's ReceiveServerData function. RaiseCallbackEvent cuts
                // the argument at the last '~', and GetCallbackResult supplies the reply.
                String cbReference = cm.GetCallbackEventReference(this, "arg+'~'+context", "ReceiveServerData", "context");
                // Wraps that call in a CallServer(arg, context) function and registers it once per
                // page type, so page script can invoke it by name.
                String callbackScript = "function CallServer(arg, context)" + "{ " + cbReference + ";}";
                cm.RegisterClientScriptBlock(this.GetType(),
                    "CallServer", callbackScript, true);
                if (Constants.isDebugEnabled)
                    Tracer.LogExit(Request.Url.ToString());
            }
        }

        /// <summary>
        /// Clears the whole session and then stores this page's path and query in urlparams. The
        /// order matters: setting urlparams after Session.Clear is what lets the value survive the
        /// clear. The user is then redirected to the login page.
        /// </summary>
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Session.Clear();
            Session["urlparams"] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled)
                Tracer.LogExit("urlparameter");
            Response.Redirect("~/Admin/Login.aspx");
        }
        /// <summary>
        /// Sets the object picker, the policy-linking controls, hidLicense and the result panel
        /// from the license data in session. With no license dictionary it falls back to the
        /// installed-features code. With one, it checks the SelfUpdate and SelfReset entries;
        /// without a SelfUpdate entry the page is marked unlicensed.
        /// </summary>
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseFeatures = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusInSession"];
            // Picker and row deletion start switched off and are turned on only by the branches
            // below that find a usable license.
            selectScope.ShowPicker = false;
            selectScope.AllowDeleteRows = false;
            int functionalMode = (int)Session["InstalledFeaturesCode"];
            if (licenseFeatures == null)
            {
                // In the reader-only functional mode the user is sent straight to the
                // license-expired page, which ends the request.
                if (functionalMode == (int)FunctionalMode.SELFSERVICE_ADREADER)
                {
                    Response.Redirect("~/LicenseExpired.aspx");
                }
                // In Self-Update-only mode policy linking is unavailable, so the applies-to choice
                // is fixed to selected objects and the radio button offering it is hidden. The
                // same block appears below when SelfReset is not licensed.
                if (functionalMode == (int)FunctionalMode.SelfUpdate)
                {
                    pnlApplyObjs.Visible = true;
                    pnlLinkPolicy.Visible = false;
                    rbLinkPolicy.Checked = false;
                    rbSelectObjects.Checked = true;
                    rbSelectObjects.Visible = false;
                    lblAppliedObjs.Visible = true;
                    divApplyObjs.Style.Add(HtmlTextWriterStyle.Display, "block");
                }

                string errorMessage = CheckLicense(Session["userManagementInterface"]);
                List<FunctionalMode> licFunctionalityTypes = GeneralSettings.GetLicenseFeatureType(functionalMode);
                // hidLicense first records whether the functional mode includes Self-Update at
                // all. When it does, the value is narrowed to whether CheckLicense returned no
                // error, and the picker follows the same result. The result panel shows whenever
                // an error message exists.
                hidLicense.Value = licFunctionalityTypes.Contains(FunctionalMode.SelfUpdate).ToString();
                if (licFunctionalityTypes.Contains(FunctionalMode.SelfUpdate))
                {
                    hidLicense.Value = string.IsNullOrEmpty(errorMessage).ToString();
                    selectScope.ShowPicker = string.IsNullOrEmpty(errorMessage);
                }
                panelResult.Visible = !string.IsNullOrEmpty(errorMessage);
            }
            else if (licenseFeatures.ContainsKey(LicenseFeatureTypes.SelfUpdate))
            {
                // A SelfUpdate entry turns the picker and row deletion on; the entry's status
                // decides below whether the layout counts as licensed.
                selectScope.ShowPicker = true;
                selectScope.AllowDeleteRows = true;
                // Linking to self-service policies needs the SelfReset feature; without it, only
                // selected objects can be used.
                if (!licenseFeatures.ContainsKey(LicenseFeatureTypes.SelfReset))
                {
                    pnlApplyObjs.Visible = true;
                    pnlLinkPolicy.Visible = false;
                    rbLinkPolicy.Checked = false;
                    rbSelectObjects.Checked = true;
                    rbSelectObjects.Visible = false;
                    lblAppliedObjs.Visible = true;
                    divApplyObjs.Style.Add(HtmlTextWriterStyle.Display, "block");
                }
                // Only the Bind status counts as licensed. Any other status shows the
                // exceeded-objects message and sets hidLicense to False.
                if (licenseFeatures[LicenseFeatureTypes.SelfUpdate] == LicenseStatus.Bind)
                {
                    hidLicense.Value = true.ToString();
                    panelResult.Visible = false;
                }
                else
                {
                    hidLicense.Value = false.ToString();
                    panelResult.Visible = true;
                    lbResult.Text = "Self-Update contains exceeded objects. Please try editing the Selected object or remove them.";
                }
            }
            else
            {
                // With no SelfUpdate entry the page is marked unlicensed. btnSave_Click's edit
                // path reads this and, after saving, sends the user to the license-expired page.
                IsSelfUpdateLicensed = false;
                hidLicense.Value = false.ToString();
                panelResult.Visible = true;
                lbResult.Text = "The license exceeded for self-service or the Self-Service component not installed properly";
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        /// <summary>
        /// Fills ddlRegExp with the named regular expressions from the service, using the name as
        /// item text and the pattern as value. It runs only on the first GET; btnAddRegExp_Click
        /// appends later additions to the same list.
        /// </summary>
        private void InitializeRegExpDDL()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            IUserManagement oUsrMngt = (IUserManagement)Session["userManagementInterface"];
            Dictionary<string, string> regExpDictionary = oUsrMngt.GetRegExpDictionary();
            foreach (KeyValuePair<string, string> pair in regExpDictionary)
                ddlRegExp.Items.Add(new ListItem(pair.Key, pair.Value));
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Rebuilds the inner content of each toolbox panel item on every non-callback request,
        /// because controls created in code are not restored by a postback. This happens before
        /// base.OnLoad raises Load, so Page_Load runs after it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!Page.IsCallback)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();
                // Nulls the entries of the array left over from field initialisation. The first
                // CreateDragContainer call below replaces the array with a copy of arrList.
                if (strArray != null)
                    Array.Clear(strArray, 0, strArray.Length);
                // Panel item j is paired with toolbox tab j by position, so the toolbox in session
                // must list its tabs in the same order and number as the panel items.
                for (int j = 0; j < this.RadPanelBar1.Items.Count; j++)
                {
                    ToolBoxManagement toolBoxManagement = (ToolBoxManagement)Session["ToolBoxManagement"];
                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.Attributes.Add("class", "divtool");
                    // The last panel item gets a "+ Add New Attribute" link that refuses native
                    // dragging. It uses the same ID, lnkAddNewAttributes, as the link
                    // InitialzeToolBox creates.
                    if (j == this.RadPanelBar1.Items.Count - 1)
                    {
                        LinkButton addNewAttributes = new LinkButton();
                        addNewAttributes.ID = "lnkAddNewAttributes";
                        addNewAttributes.Attributes.Add("ondragStart", "javascript:return false;");
                        addNewAttributes.Text = "+ Add New Attribute";
                        addNewAttributes.Style.Add(HtmlTextWriterStyle.Color, "#BBDEEE");
                        addNewAttributes.CssClass = "";
                        div.Controls.Add(addNewAttributes);
                    }
                    // Each attribute becomes a draggable div. setAttributes puts the full
                    // attribute definition into its HTML attributes, and the display name becomes
                    // its text.
                    foreach (NewAttributeManagement attributeManagement in toolBoxManagement.tabManagements[j].attributeManagement)
                    {
                        HtmlGenericControl tool = new HtmlGenericControl("div");
                        tool.Attributes.Add("class", "divDrag");
                        tool.Attributes.Add("ldap", attributeManagement.ldap);
                        setAttributes(ref tool, attributeManagement);
                        tool.InnerText = attributeManagement.displayName;

                        // Tools of a tab named DefaultApplication get a delete image. Its client
                        // click first asks a guard function, then calls deleteTab with the tool's
                        // ldap name, and returns false so no postback happens.
                        if (toolBoxManagement.tabManagements[j].tabName == "DefaultApplication")
                        {
                            ImageButton delete = new ImageButton();
                            delete.ID = "img_" + attributeManagement.ldap;
                            delete.ImageUrl = "~/Images/delete.png";
                            delete.ImageAlign = ImageAlign.Right;
                            delete.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
                            delete.OnClientClick = "if (NYou_are_not_supposed_to_edit_this_layout()){return false;};deleteTab($find('" + attributeManagement.ldap + "'));return false";
                            delete.Attributes.Add("title", "Click to Remove");
                            delete.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                            tool.Controls.Add(delete);
                        }
                        div.Controls.Add(tool);
                    }
                    // The div is wrapped in a TemplateItem and set as the template of a new child
                    // item, and the div's client ID is registered as a drop container.
                    RadPanelItem subItem = new RadPanelItem();
                    TemplateItem mytemplate = new TemplateItem(div);
                    subItem.ItemTemplate = mytemplate;
                    RadPanelBar1.Items[j].Items.Add(subItem);
                    CreateDragContainer(div.ClientID);
                }
                // Tab header templates are instantiated again for the same reason: content added
                // in code is not carried over by the postback.
                foreach (RadTab radTab in radTabStrip.Tabs)
                {
                    TabToolTemplate tmpl = new TabToolTemplate(radTab.Text);
                    tmpl.InstantiateIn(radTab);
                }
                base.OnLoad(e);
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
            }
        }

        /// <summary>
        /// Creates one panel item per toolbox tab, each holding a div of draggable tools; this runs
        /// on the first request only. The Custom Tools tab also gets the add-attribute link and a
        /// delete image per tool, and each div is registered as a drop container.
        /// </summary>
        private void InitialzeToolBox(ToolBoxManagement toolBoxManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            foreach (ToolBoxTabManagement toolBoxTabManagement in toolBoxManagement.tabManagements)
            {
                RadPanelItem panelItem = new RadPanelItem(toolBoxTabManagement.tabName);
                HtmlGenericControl div = new HtmlGenericControl("div");
                div.Attributes.Add("class", "divtool");
                if (toolBoxTabManagement.tabName == "Custom Tools")
                {
                    LinkButton addNewAttributes = new LinkButton();
                    addNewAttributes.ID = "lnkAddNewAttributes";
                    addNewAttributes.Text = "+ Add New Attribute";
                    // The client script finds the page view of the selected layout tab and allows
                    // adding only when it is the DefaultApplication view, alerting otherwise. It
                    // then copies the value of the element Checked into both display-name inputs
                    // and the current tab label into hidSelectedTab.
                    addNewAttributes.OnClientClick = "javascript:tabControlObj =$('#radtabStrip10'); currenttabIndex= $find('radtabStrip10').get_selectedIndex();if(tabControlObj !=null){currenttab= tabControlObj[0];if(currenttab.childNodes.length<currenttabIndex){currenttabPageId = 'ctl00_ContentPlaceHolderBody_multiPage_ctl00_formtable_tabBoardPanel'; }else {currenttabPageId = currenttab.childNodes[currenttabIndex].getElementsByTagName('INPUT')[0].value;}} currenttabPage = $find(currenttabPageId); viewId =  currenttabPage.findViewByText('DefaultApplication').get_id();if(viewId != currenttabPageId ) {alert('Add new attributes are supported in DefaultApplication pagetab only');return false;} document.getElementById('ctl00_ContentPlaceHolderBody_layout_lbDisName_input').value=document.getElementById('Checked').value;document.getElementById('ctl00_ContentPlaceHolderBody_layout_tbDisName').value = document.getElementById('Checked').value;document.getElementById('ctl00_ContentPlaceHolderBody_hidSelectedTab').value=document.getElementById('lbCurrentTab').innerText;";
                    addNewAttributes.Attributes.Add("title", "Click to Add New Attribute");
                    addNewAttributes.Style.Add(HtmlTextWriterStyle.Color, "#BBDEEE");
                    div.Controls.Add(addNewAttributes);
                }
                foreach (NewAttributeManagement attributeManagement in toolBoxTabManagement.attributeManagement)
                {
                    HtmlGenericControl tool = new HtmlGenericControl("div");
                    tool.Attributes.Add("class", "divDrag");
                    tool.Attributes.Add("ldap", attributeManagement.ldap);
                    tool.Style.Add(HtmlTextWriterStyle.ZIndex, "5");
                    setAttributes(ref tool, attributeManagement);
                    tool.InnerText = attributeManagement.displayName;
                    // Only custom tools get a delete image. Its client click calls deleteTab with
                    // the tool's ldap name after the guard function and returns false, so nothing
                    // posts back from here.
                    if (toolBoxTabManagement.tabName == "Custom Tools")
                    {
                        ImageButton delete = new ImageButton();
                        delete.ID = "img_" + attributeManagement.ldap;
                        delete.ImageUrl = "~/Images/delete.png";
                        delete.ImageAlign = ImageAlign.Right;
                        delete.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
                        delete.OnClientClick = "if (NYouarenotsuppos_to_edit_this_layout()){return false;};deleteTab($find('" + attributeManagement.ldap + "'));return false";
                        delete.Attributes.Add("title", "Click to Remove Custom Tool");
                        delete.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                        tool.Controls.Add(delete);
                    }

                    div.Controls.Add(tool);
                }
                RadPanelItem subItem = new RadPanelItem();
                TemplateItem mytemplate = new TemplateItem(div);
                subItem.ItemTemplate = mytemplate;
                panelItem.Items.Add(subItem);
                RadPanelBar1.Items.Add(panelItem);
                CreateDragContainer(div.ClientID);
            }
            // Opens the User Identification panel by default; a panel item with exactly that text
            // is expected.
            RadPanelBar1.Items.FindItemByText("User Identification").Expanded = true;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Shows the popup for adding a custom tool.
        /// </summary>
        protected void lnkAddNewAttributes_Click(object sender, EventArgs e)
        {
            addToolPopup.Show();
        }

        /// <summary>
        /// Adds one tab and one page view per layout tab, in model order. Each page view's ID is
        /// the tab name; multiPage_PageViewCreated matches on it to find the tab's groups, and
        /// ChangeTabName updates it when a tab is renamed.
        /// </summary>
        private void BindTabStrip(NewSelfUpdateManagement selfUpdateManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(selfUpdateManagement.layout);
            // Replaces the name set from the query string in Page_Load with the model's layout
            // name.
            tbLayout.Text = selfUpdateManagement.layout;
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                RadTab tab = new RadTab();
                tab.Height = Unit.Pixel(25);
                tab.Text = tabManagement.tabName;
                TabToolTemplate tmpl = new TabToolTemplate(tabManagement.tabName);
                tmpl.InstantiateIn(tab);

                radTabStrip.Tabs.Add(tab);
                RadPageView pageview = new RadPageView();
                pageview.ID = tabManagement.tabName;
                multiPage.PageViews.Add(pageview);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Builds the editing surface of one tab: a first row with an Add New Group button and a
        /// second row whose cell holds one table per group, in list order. Each group table has a
        /// header with the group name and move up, move down, rename and delete buttons. Below it
        /// is a row with two drop cells for the group's two columns, and each cell is registered as
        /// a drag container.
        /// </summary>
        private System.Web.UI.Control CreateTabPageView(NewTabManagement tabManagement, String pageViewID)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(tabManagement.tabName, pageViewID);
            Table tabBoardTable = new Table();
            TableRow row1 = new TableRow();
            TableRow row2 = new TableRow();
            TableCell row1cell = new TableCell();
            TableCell row2cell = new TableCell();
            row2cell.ID = "pan_" + tabManagement.tabName;
            row1cell.CssClass = "TableRow";
            Button btnAddNewGroup = new Button();
            // The button's ID carries the tab name after the btnAddGroup_ prefix;
            // btnAddGroup_Click strips that prefix to find which tab to add to.
            btnAddNewGroup.ID = "btnAddGroup_" + tabManagement.tabName;
            btnAddNewGroup.Text = "+ Add New Group";
            btnAddNewGroup.Click += new EventHandler(btnAddGroup_Click);
            btnAddNewGroup.UseSubmitBehavior = false;
            row1cell.Controls.Add(btnAddNewGroup);
            for (int i = 0; i < tabManagement.groupManagement.Count; i++)
            {
                NewGroupManagement groupManagement = tabManagement.groupManagement[i];
                Table tabGroup = new Table();
                tabGroup.CssClass = "TabGroup";
                // Control IDs combine the group index, tab name and group name, so they stay
                // distinct across groups and tabs. For example, GroupTable1-General-Address is the
                // second group, Address, on tab General.
                tabGroup.ID = "GroupTable" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                TableHeaderCell groupHeader = new TableHeaderCell();
                TableRow droppableRow = new TableRow();
                TableCell droppableCell = new TableCell();
                droppableCell.Style.Add(HtmlTextWriterStyle.Height, "4px");
                HtmlTable groupTablegr = new HtmlTable();
                HtmlTableRow secondRow = new HtmlTableRow();
                HtmlTableCell firstCell = new HtmlTableCell();
                HtmlTableCell secondCell = new HtmlTableCell();
                firstCell.ID = "firstCell_" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                secondCell.ID = "secondCell_" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                firstCell.Attributes.Add("class", "cell1");
                secondCell.Attributes.Add("class", "cell2");
                firstCell.Attributes.Add("ondrop", "javascript:drop1(event,this)");
                secondCell.Attributes.Add("ondrop", "javascript:drop2(event,this)");
                firstCell.Attributes.Add("ondragover", "javascript:allowDrop(event)");
                secondCell.Attributes.Add("ondragover", "javascript:allowDrop(event)");
                droppableRow.Cells.Add(droppableCell);
                Table insideTable = new Table();
                insideTable.Style.Add(HtmlTextWriterStyle.Width, "125px");
                TableRow innerRow = new TableRow();
                TableCell cell1 = new TableCell();
                TableCell cell2 = new TableCell();
                TableCell cell3 = new TableCell();
                TableCell cell4 = new TableCell();
                TableCell cell5 = new TableCell();
                cell1.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
                cell2.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
                cell3.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
                cell4.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
                cell5.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
                Label lblText = new Label();
                lblText.Text = HttpUtility.HtmlEncode(tabManagement.groupManagement[i].groupName);
                lblText.ID = "lblText" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                ImageButton moveUpGroup = new ImageButton();
                moveUpGroup.ToolTip = "Move Up Group";
                moveUpGroup.ImageUrl = "~/Images/MoveUp.png";
                // Each group button stores its group table's ID in NameOfGroup. The click handlers
                // look the table up by that ID and use its position among its siblings as the
                // group's list index.
                moveUpGroup.Attributes.Add("NameOfGroup", tabGroup.ID);
                moveUpGroup.ID = "moveUpGroup" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                moveUpGroup.Click += new ImageClickEventHandler(moveUpGroup_Click);
                ImageButton moveDownGrp = new ImageButton();
                moveDownGrp.ToolTip = "Move Down Group";
                moveDownGrp.ImageUrl = "~/Images/MoveDown.png";
                moveDownGrp.Attributes.Add("NameOfGroup", tabGroup.ID);
                moveDownGrp.ID = "moveDownGrp" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                moveDownGrp.Click += new ImageClickEventHandler(moveDownGrp_Click);
                ImageButton renameGrp = new ImageButton();
                renameGrp.ToolTip = "Click to Rename group";
                renameGrp.ImageUrl = "~/Images/edit.gif";
                renameGrp.Attributes.Add("NameOfGroup", tabGroup.ID);
                // Rename runs on the client with the group's current name and returns false, so
                // this button posts nothing back.
                renameGrp.OnClientClick = "javascript:EditNameOfTheGroup('" + tabManagement.groupManagement[i].groupName + "');return false;";
                renameGrp.ID = "renameGrp" + i + "-" + tabManagement.tabName + "-" + groupManagement.groupName;
                ImageButton deleteGrp = new ImageButton();
                deleteGrp.ToolTip = "Delete Group";
                deleteGrp.ImageUrl = "~/Images/delete.png";
                deleteGrp.Attributes.Add("NameOfGroup", tabGroup.ID);
                deleteGrp.ID = "deleteGrp" + tabManagement.tabName + groupManagement.groupName + i;
                deleteGrp.Click += new ImageClickEventHandler(deleteGroup_Click);
                cell1.Style.Add(HtmlTextWriterStyle.Width, "97px");
                // Move up is hidden on the first group and move down on the last: with 3 groups, i
                // > 1 hides move down only for i = 2. This keeps ChangeGroupIndex's two-item swap
                // inside the list.
                if (i == 0) moveUpGroup.Visible = false;
                if (i > tabManagement.groupManagement.Count - 2) moveDownGrp.Visible = false;
                cell1.Controls.Add(lblText);
                cell2.Controls.Add(moveUpGroup);
                cell3.Controls.Add(moveDownGrp);
                cell4.Controls.Add(renameGrp);
                cell5.Controls.Add(deleteGrp);
                innerRow.Cells.Add(cell1);
                innerRow.Cells.Add(cell2);
                innerRow.Cells.Add(cell3);
                innerRow.Cells.Add(cell4);
                innerRow.Cells.Add(cell5);
                insideTable.Rows.Add(innerRow);
                groupHeader.Controls.Add(insideTable);
                groupHeader.Style.Add(HtmlTextWriterStyle.TextAlign, "center");
                TableRow headerRow = new TableRow();
                headerRow.Cells.Add(groupHeader);
                tabGroup.Rows.Add(headerRow);
                tabGroup.Rows.Add(droppableRow);
                // Each ldap name is placed once per group, and later entries with the same ldap
                // are skipped. A positionY of 0 puts the field in the left cell and any other
                // number puts it in the right; positionY must parse as an integer.
                List<string> attTextAdded = new List<string>();
                foreach (NewAttributeManagement attributeManagement in groupManagement.attributeManagement)
                {
                    if (!(attTextAdded.Contains(attributeManagement.ldap)))
                    {
                        if (int.Parse(attributeManagement.positionY) == 0)
                            firstCell.Controls.Add(CreateTextBoxControl(attributeManagement));
                        else
                            secondCell.Controls.Add(CreateTextBoxControl(attributeManagement));
                        attTextAdded.Add(attributeManagement.ldap);
                    }
                }
                secondRow.Cells.Add(firstCell);
                secondRow.Cells.Add(secondCell);
                groupTablegr.Rows.Add(secondRow);
                droppableCell.Controls.Add(groupTablegr);
                row2cell.Controls.Add(tabGroup);
                // Registers both cells under a client ID made of ctl00_ContentPlaceHolder1_ plus
                // the cell ID, left cell first, then right. deleteGroup_Click relies on this order
                // when it removes the pair.
                CreateDragContainer("ctl00_ContentPlaceHolder1_" + firstCell.ID);
                CreateDragContainer("ctl00_ContentPlaceHolder1_" + secondCell.ID);
            }
            row1.Cells.Add(row1cell);
            row2.Cells.Add(row2cell);
            tabBoardTable.Rows.Add(row1);
            tabBoardTable.Rows.Add(row2);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return tabBoardTable;
        }
        /// <summary>
        /// Appends a new, uniquely named, empty group to the tab whose name is in the button's ID.
        /// It then saves the model back to session and asks the browser to run refreshPage.
        /// </summary>
        protected void btnAddGroup_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            Button btnAdgGroup = (Button)sender;
            // For the button ID btnAddGroup_General, the tab name is General.
            string tabName = btnAdgGroup.ID.Remove(0, "btnAddGroup_".Length);
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                NewGroupManagement groupManagement = new NewGroupManagement();
                // A name is generated on each pass, but only the one made for the matching tab is
                // used before the loop stops.
                groupManagement.groupName = GetUniqueGroupName(selfUpdateManagement.tabManagements);
                if (tabManagement.tabName == tabName)
                {
                    tabManagement.groupManagement.Add(groupManagement);
                    break;
                }
            }
            Session["layouts"] = selfUpdateManagement;
            RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Collects every group name across all tabs and returns the first New GroupName&lt;n&gt;
        /// not among them, counting from 0. With New GroupName0 and New GroupName1 taken, the loop
        /// stops at i = 2 and returns New GroupName2; with none taken it returns New GroupName0.
        /// The check is exact and case-sensitive.
        /// </summary>
        private string GetUniqueGroupName(List<NewTabManagement> tabManagements)
        {
            foreach (NewTabManagement tabManagement in tabManagements)
            {
                foreach (NewGroupManagement groupManagement in tabManagement.groupManagement)
                {
                    groupNames.Add(groupManagement.groupName);
                }
            }
            string baseGroupName = "New GroupName";
            int i;
            for (i = 0; groupNames.Contains(baseGroupName + i); i++) { }
            return baseGroupName + i;
        }
        /// <summary>
        /// Removes the clicked group from the selected tab of the model and drops its two cells
        /// from the drop-target list. The group's index is its table's position within its parent
        /// cell. That cell holds only group tables, in list order, so the position matches the
        /// index in groupManagement.
        /// </summary>
        protected void deleteGroup_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Control contentPlaceHolder = Master.FindControl("ContentPlaceHolder1");
            ImageButton deleteGroup = (ImageButton)sender;
            string controlID = deleteGroup.Attributes["NameOfGroup"];
            Table thisTable = (Table)contentPlaceHolder.FindControl(controlID);
            Control parentControl = thisTable.Parent;
            int controlindex = parentControl.Controls.IndexOf(thisTable);
            RemoveGroup(controlindex);
            // The group's two cells follow each other in the drag containers.
            string ctrlID = controlID.Remove(0, "GroupTable".Length);
            // For GroupTable0-General-Address, the suffix 0-General-Address gives the left cell's
            // client ID. Removing at that index twice deletes the left cell, then the right cell
            // that has moved into its place.
            int index = Array.IndexOf(strArray, "ctl00_ContentPlaceHolder1_firstCell_" + ctrlID);
            List<String> tempArray = strArray.ToList();
            tempArray.RemoveAt(index);
            tempArray.RemoveAt(index);
            strArray = tempArray.ToArray();
            myHiddenField.Value = String.Join(",", strArray);
            RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void moveDownGrp_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Swaps the clicked group with the one after it in the selected tab, by calling
            // ChangeGroupIndex with moveUp set to 0.
            Control contentPlaceHolder = Master.FindControl("ContentPlaceHolder1");
            ImageButton moveDown = (ImageButton)sender;
            string controlID = moveDown.Attributes["NameOfGroup"];
            Table thisTable = (Table)contentPlaceHolder.FindControl(controlID);
            Control parentControl = thisTable.Parent;
            int controlindex = parentControl.Controls.IndexOf(thisTable);
            ChangeGroupIndex(controlindex, 0);
            RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void moveUpGroup_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Swaps the clicked group with the one before it in the selected tab, by calling
            // ChangeGroupIndex with moveUp set to 1.
            Control contentPlaceHolder = Master.FindControl("ContentPlaceHolder1");
            ImageButton moveUp = (ImageButton)sender;
            string controlID = moveUp.Attributes["NameOfGroup"];
            Table thisTable = (Table)contentPlaceHolder.FindControl(controlID);
            Control parentControl = thisTable.Parent;
            int controlindex = parentControl.Controls.IndexOf(thisTable);
            ChangeGroupIndex(controlindex, 1);
            RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Swaps two neighbouring groups in the selected tab by reversing a range of two. For
        /// groups A, B, C, moving B down (index 1, moveUp 0) reverses positions 1–2 to give A, C,
        /// B; moving B up (moveUp 1) reverses positions 0–1 to give B, A, C. List.Reverse throws if
        /// the range leaves the list, and the hidden end buttons keep it in range.
        /// </summary>
        private void ChangeGroupIndex(int currentindex, int moveUp)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(currentindex, moveUp);
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            // The tab is taken from the tab strip's current selection, so the clicked group must
            // belong to the selected tab.
            string tabName = radTabStrip.SelectedTab.Text;
            for (int i = 0; i < selfUpdateManagement.tabManagements.Count; i++)
            {
                if (tabName == selfUpdateManagement.tabManagements[i].tabName)
                {
                    if (moveUp == 0)
                    {
                        selfUpdateManagement.tabManagements[i].groupManagement.Reverse(currentindex, 2);
                        break;
                    }
                    else
                    {
                        selfUpdateManagement.tabManagements[i].groupManagement.Reverse(currentindex - 1, 2);
                        break;
                    }
                }
            }
            Session["layouts"] = selfUpdateManagement;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Removes the group at index from the groups of each model tab that has the selected tab's
        /// name; the loop does not stop at the first match.
        /// </summary>
        private void RemoveGroup(int index)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(index);
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            string tabName = radTabStrip.SelectedTab.Text;
            for (int i = 0; i < selfUpdateManagement.tabManagements.Count; i++)
            {
                if (tabName == selfUpdateManagement.tabManagements[i].tabName)
                    selfUpdateManagement.tabManagements[i].groupManagement.RemoveAt(index);
            }
            Session["layouts"] = selfUpdateManagement;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Fills a page view with the editor table of the model tab whose name equals the view's
        /// ID. The model is read from session, so changes made by earlier requests show. Skipped on
        /// callbacks.
        /// </summary>
        protected void multiPage_PageViewCreated(object sender, RadMultiPageEventArgs e)
        {
            if (!Page.IsCallback)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();
                NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
                foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
                {
                    if (e.PageView.ID == tabManagement.tabName)
                    {
                        e.PageView.Controls.Add(CreateTabPageView(tabManagement, e.PageView.ID));
                    }
                }
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
            }
        }

        /// <summary>
        /// Returns one more than the largest positionX among the group's attributes, which is the
        /// row count when rows are numbered from 0. Positions 0, 2 and 1 give 3, and a group with
        /// no attributes gives 1. Each positionX must parse as an integer.
        /// </summary>
        private static int GetMaximumRows(NewGroupManagement groupManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(groupManagement.groupName);
            int temp = 0;
            foreach (NewAttributeManagement attributeManagement in groupManagement.attributeManagement)
            {
                if (temp < int.Parse(attributeManagement.positionX))
                    temp = int.Parse(attributeManagement.positionX);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(temp + 1);
            return temp + 1;
        }
        /// <summary>
        /// Builds the on-board form of one attribute: a div holding the attribute's definition in
        /// HTML attributes and clickable behind the guard function. Image attributes get a photo
        /// placeholder. Other formats get a three-cell row: a label, an input matching the format,
        /// and a hidden delete image.
        /// </summary>
        private Control CreateTextBoxControl(NewAttributeManagement attributeMangement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeMangement.ldap);
            HtmlGenericControl toolbox = new HtmlGenericControl("div");
            toolbox.ID = "divTxt_" + attributeMangement.ldap;
            Control templateControl = RadPanelBar1.FindControl(attributeMangement.ldap);
            setAttributes(ref toolbox, attributeMangement);

            toolbox.Attributes.Add("class", "divDrag");
            // A click first asks the guard function and stops if it returns true; otherwise
            // MyFunction runs. Native drag start is cancelled on the field, and dragging onto it
            // is refused through notallowDrop.
            toolbox.Attributes.Add("onclick", "if (NYouarenotsuppos_to_edit_this_layout()){return false;};MyFunction();");
            toolbox.Attributes.Add("ondragStart", "javascript:return false;");
            toolbox.Attributes.Add("ondragenter", "javascript:notallowDrop(event)");
            toolbox.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            // Image attributes return early with only the photo placeholder inside the div.
            if (attributeMangement.format == NewFormat.Image)
            {
                toolbox.Style.Add(HtmlTextWriterStyle.TextAlign, "center");
                toolbox.Controls.Add(CreatePhotoSpace(attributeMangement));
                return toolbox;
            }
            else
            {
                Table attributeTable = new Table();
                TableRow tRow = new TableRow();
                TableCell cell1 = new TableCell();
                cell1.Attributes.Add("ldap", "cell1_" + attributeMangement.ldap);
                cell1.Style.Add(HtmlTextWriterStyle.Width, "25%");
                cell1.Attributes.Add("ondragenter", "javascript:notallowDrop(event)");
                Label lbl = new Label();
                lbl.Text = attributeMangement.displayName + " : ";
                lbl.Attributes.Add("ldap", "cell1_label" + attributeMangement.ldap);
                cell1.Controls.Add(lbl);
                TableCell cell2 = new TableCell();
                cell2.Attributes.Add("ldap", "cell2_" + attributeMangement.ldap);
                cell2.Style.Add(HtmlTextWriterStyle.Width, "80%");
                cell2.Attributes.Add("ondragenter", "javascript:notallowDrop(event)");
                // Textbox and Multilinetextbox both become a TextBox, the latter with four visible
                // rows. Dropdown gives an empty DropDownList, Search gives a text box with a
                // search button, and every other format goes to CreateCheckBoxControl.
                if (attributeMangement.format == NewFormat.Textbox || attributeMangement.format == NewFormat.Multilinetextbox)
                {
                    TextBox txt = new TextBox();
                    txt.ID = "txt_" + attributeMangement.ldap;
                    if (NewFormat.Multilinetextbox == attributeMangement.format)
                    {
                        txt.TextMode = TextBoxMode.MultiLine;
                        txt.Rows = 4;
                    }
                    txt.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                    txt.Width = Unit.Pixel(140);
                    txt.Attributes.Add("ondragstart", "return false;" + attributeMangement.ldap);
                    cell2.Controls.Add(txt);
                }
                else if (attributeMangement.format == NewFormat.Dropdown)
                {
                    DropDownList ddl = new DropDownList();
                    ddl.ID = "ddl_" + attributeMangement.ldap;
                    ddl.Width = Unit.Pixel(146);
                    ddl.Attributes.Add("onDragStart", "javascript:return false;" + attributeMangement.ldap);
                    ddl.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");

                    cell2.Controls.Add(ddl);
                }
                else if (attributeMangement.format == NewFormat.Search)
                    cell2.Controls.Add(CreateSearchBox(attributeMangement));
                else
                    cell2.Controls.Add(CreateCheckBoxControl(attributeMangement));

                cell2.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
                TableCell cell3 = new TableCell();
                cell3.Attributes.Add("ldap", "cell3_" + attributeMangement.ldap);
                cell3.Style.Add(HtmlTextWriterStyle.Width, "13%");
                cell3.Style.Add(HtmlTextWriterStyle.TextAlign, "center");
                ImageButton del = new ImageButton();
                del.ID = "img_" + attributeMangement.ldap;
                del.ImageAlign = ImageAlign.Right;
                del.ImageUrl = "~/Images/delete.png";
                del.Attributes.Add("onclick", "if (NYouarenotsuppos_to_edit_this_layout()) return;");
                del.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                del.Attributes.Add("title", "Click to Remove");
                // The delete image is rendered but hidden, and its click first asks the guard
                // function.
                del.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");

                cell3.Controls.Add(del);

                tRow.Cells.Add(cell1);
                tRow.Cells.Add(cell2);
                tRow.Cells.Add(cell3);

                attributeTable.Rows.Add(tRow);
                toolbox.Controls.Add(attributeTable);
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
                return toolbox;
            }
        }
        /// <summary>
        /// Turns each of the attribute's options into one list item. The Checkbox format gives a
        /// CheckBoxList whose ID is the ldap name; any other format gives a RadioButtonList with ID
        /// list_ plus the ldap name. Options a and b produce a list with two items, a and b.
        /// </summary>
        private Control CreateCheckBoxControl(NewAttributeManagement attributeManagement)
        {
            if (attributeManagement.format == NewFormat.Checkbox)
            {
                CheckBoxList chkList = new CheckBoxList();
                foreach (string str in attributeManagement.options)
                    chkList.Items.Add(new ListItem(str));
                chkList.ID = attributeManagement.ldap;
                chkList.Attributes.Add("onDragStart", "javascript:return false;" + attributeManagement.ldap);
                chkList.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                return chkList;
            }
            else
            {
                RadioButtonList radioList = new RadioButtonList();
                foreach (string str in attributeManagement.options)
                    radioList.Items.Add(new ListItem(str));
                radioList.ID = "list_" + attributeManagement.ldap;
                radioList.Attributes.Add("onDragStart", "javascript:return false;" + attributeManagement.ldap);
                radioList.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                return radioList;
            }
        }
        /// <summary>
        /// Copies the attribute definition onto the element as HTML attributes, with booleans and
        /// the format enum written as their ToString text, so client script can read each field
        /// from the element. Options are joined with '~', so a list of Yes and No becomes Yes~No.
        /// </summary>
        private void setAttributes(ref HtmlGenericControl ctrl, NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            ctrl.Attributes.Add("displayName", attributeManagement.displayName);
            ctrl.Attributes.Add("editable", attributeManagement.editable.ToString());
            ctrl.Attributes.Add("format", attributeManagement.format.ToString());
            ctrl.Attributes.Add("helpText", attributeManagement.helpText);
            ctrl.Attributes.Add("ldap", attributeManagement.ldap);
            ctrl.Attributes.Add("lengthEquals", attributeManagement.lengthEquals);
            ctrl.Attributes.Add("mandatory", attributeManagement.mandatory.ToString());
            ctrl.Attributes.Add("maxLength", attributeManagement.maxLength);
            ctrl.Attributes.Add("minLength", attributeManagement.minLength);
            ctrl.Attributes.Add("regExp", attributeManagement.regExp);
            ctrl.Attributes.Add("options", String.Join("~", attributeManagement.options.ToArray()));
            ctrl.Attributes.Add("positionX", attributeManagement.positionX);
            ctrl.Attributes.Add("positionY", attributeManagement.positionY);
            ctrl.Attributes.Add("regExp", attributeManagement.regExp);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Builds the placeholder for an image attribute: a 120 by 130 pixel image in a 250-pixel
        /// right-aligned cell, with a hidden delete image beside it. The image's ID is a new Guid
        /// on each call, so it differs on every request.
        /// </summary>
        private Control CreatePhotoSpace(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            Table photoTable = new Table();
            TableRow tRow = new TableRow();
            TableCell cell1 = new TableCell();
            cell1.Width = Unit.Pixel(250);
            cell1.HorizontalAlign = HorizontalAlign.Right;
            TableCell cell2 = new TableCell();
            cell2.HorizontalAlign = HorizontalAlign.Center;
            ImageButton del = new ImageButton();
            del.ID = "img_" + attributeManagement.ldap;
            del.ImageAlign = ImageAlign.Right;
            del.ImageUrl = "~/Images/delete.png";
            del.Attributes.Add("onclick", "if (NYouarenotsuppos_to_edit_this_layout()) return;");
            del.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            del.Attributes.Add("title", "Click to Remove");
            del.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            Image image = new Image();
            image.ImageUrl = "~/Images/dee.bmp";
            image.Attributes.Add("onclick", "return shouldProceed(" + attributeManagement.ldap);
            image.Height = Unit.Pixel(130);
            image.Width = Unit.Pixel(120);
            image.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            image.ID = Guid.NewGuid().ToString();
            image.ImageAlign = ImageAlign.Right;
            cell1.Attributes.Add("ldap", "cell1" + attributeManagement.ldap);
            cell2.Attributes.Add("ldap", "cell2" + attributeManagement.ldap);
            cell1.Controls.Add(image);
            cell2.Controls.Add(del);
            tRow.Cells.Add(cell1);
            tRow.Cells.Add(cell2);
            photoTable.Rows.Add(tRow);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return photoTable;
        }
        /// <summary>
        /// Builds the search field: a 100-pixel text box with ID txt_ plus the ldap name and a
        /// search image button with ID img_ plus the ldap name. Both refuse native dragging.
        /// </summary>
        private Control CreateSearchBox(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            Table searchTable = new Table();
            TableRow tRow = new TableRow();
            TableCell cell1 = new TableCell();
            TableCell cell2 = new TableCell();
            TextBox txt = new TextBox();
            searchTable.Style.Add(HtmlTextWriterStyle.TextAlign, "center");
            txt.ID = "txt_" + attributeManagement.ldap;
            txt.Style.Add(HtmlTextWriterStyle.Width, "100px");
            txt.Attributes.Add("onDragStart", "javascript:return false;" + attributeManagement.ldap);
            txt.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            ImageButton img = new ImageButton();
            img.ID = "img_" + attributeManagement.ldap;
            img.ImageUrl = "~/Images/btn_search.gif";
            img.Attributes.Add("onDragStart", "javascript:return false;" + attributeManagement.ldap);
            cell1.Controls.Add(txt);
            cell2.Controls.Add(img);
            tRow.Cells.Add(cell1);
            tRow.Cells.Add(cell2);
            searchTable.Rows.Add(tRow);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return searchTable;
        }
        /// <summary>
        /// Appends a client ID to arrList and replaces strArray with a fresh array of the whole
        /// list, so strArray always holds every registration so far, in order.
        /// </summary>
        private void CreateDragContainer(string controlClientID)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(controlClientID);
            arrList.Add(controlClientID);
            strArray = arrList.ToArray();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Adds a tab with a generated name to the tab strip, the model and the multipage, with an
        /// empty group list, and saves the model. It then selects the new tab and page view, which
        /// are both last in their collections.
        /// </summary>
        protected void imgAddTab_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string newTabName = GetNewTabName();
            RadTab tab = new RadTab();
            tab.Height = Unit.Pixel(25);
            tab.Text = newTabName;
            TabToolTemplate tmpl = new TabToolTemplate(newTabName);
            tmpl.InstantiateIn(tab);
            radTabStrip.Tabs.Add(tab);
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            NewTabManagement newTab = new NewTabManagement();
            newTab.tabName = newTabName;
            newTab.groupManagement = new List<NewGroupManagement>();
            selfUpdateManagement.tabManagements.Add(newTab);
            Session["layouts"] = selfUpdateManagement;
            RadPageView pageview = new RadPageView();
            pageview.ID = newTabName;
            multiPage.PageViews.Add(pageview);
            radTabStrip.SelectedIndex = radTabStrip.Tabs.Count - 1;
            multiPage.SelectedIndex = radTabStrip.Tabs.Count - 1;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Returns the first free name in the sequence TabName, TabName1, TabName2, and so on. A
        /// name counts as taken when a control with that ID exists inside multiPage, where page
        /// views carry tab names as IDs. With TabName and TabName1 present, it returns TabName2.
        /// </summary>
        private string GetNewTabName()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string baseName = "TabName";
            for (int i = 1; multiPage.FindControl(baseName) != null; i++)
                baseName = "TabName" + i;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(baseName);
            return baseName;
        }

        /// <summary>
        /// Handles AJAX requests whose argument is a command and its values separated by ';':
        /// RemoveTab;name, DeleteTool;ldap, RenameTab;old;new and RenameGroup;old;new. For
        /// RenameTab;General;Contact, ChangeTabName receives General and Contact. Arguments
        /// starting with AddDomain or AddObjects go to the object picker; those checks run whatever
        /// the first part was.
        /// </summary>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (!Page.IsCallback)
            {
                if (e.Argument != String.Empty)
                {
                    string[] strEvents = e.Argument.Split(';');
                    if ("RemoveTab" == strEvents[0])
                        RemoveSelectedTab(strEvents[1]);
                    else if ("DeleteTool" == strEvents[0])
                        DeleteCustomTool(strEvents[1]);
                    else if ("RenameTab" == strEvents[0])
                        ChangeTabName(strEvents[1], strEvents[2]);
                    else if ("RenameGroup" == strEvents[0])
                        ChangeGroupName(strEvents[1], strEvents[2]);
                }
                if (e.Argument.StartsWith("AddDomain"))
                    selectScope.AddDomain();
                if (e.Argument.StartsWith("AddObjects"))
                    selectScope.AddToObjectGrid();
            }
        }
        /// <summary>
        /// Removes the first model tab with the given name, then the first tab-strip tab with that
        /// text together with its page view, and selects the first tab. The model loop stops right
        /// after Remove because a List&lt;T&gt; throws if it is changed during a foreach.
        /// </summary>
        protected void RemoveSelectedTab(string tabName)
        {
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                if (tabManagement.tabName == tabName)
                {
                    selfUpdateManagement.tabManagements.Remove(tabManagement);
                    break;
                }
            }
            foreach (RadTab tab in radTabStrip.Tabs)
            {
                if (tab.Text == tabName)
                {
                    multiPage.PageViews.Remove(tab.PageView);
                    radTabStrip.Tabs.Remove(tab);
                    break;
                }
            }
            multiPage.SelectedIndex = 0;
            radTabStrip.SelectedIndex = 0;
            Session["layouts"] = selfUpdateManagement;
        }
        /// <summary>
        /// Renames groups only when the new name is not used by any group on any tab; otherwise it
        /// shows an alert and changes nothing. The break leaves only the inner loop, so the first
        /// group with the old name on each tab is renamed.
        /// </summary>
        private void ChangeGroupName(string oldGroupName, string newGroupName)
        {
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            string tabName = radTabStrip.SelectedTab.Text;
            if (!IsAlreadyExists(newGroupName, selfUpdateManagement))
            {
                foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
                {
                    foreach (NewGroupManagement groupManagement in tabManagement.groupManagement)
                    {
                        if (groupManagement.groupName == oldGroupName)
                        {
                            groupManagement.groupName = newGroupName;
                            break;
                        }
                    }
                }
                Session["layouts"] = selfUpdateManagement;
                RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            }
            else
                RadAjaxManager.GetCurrent(this).Alert("GroupName Already exists");
        }
        /// <summary>
        /// Returns whether any group on any tab has exactly this name. The comparison is ordinal
        /// and case-sensitive, and the flag also breaks the outer loop once a match is found.
        /// </summary>
        private bool IsAlreadyExists(string newGroupName, NewSelfUpdateManagement selfUpdateManagement)
        {
            bool exists = false;
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                foreach (NewGroupManagement groupManagement in tabManagement.groupManagement)
                    if (groupManagement.groupName == newGroupName)
                    { exists = true; break; }
                if (exists)
                    break;
            }
            return exists;
        }
        /// <summary>
        /// Returns whether any model tab has exactly this name, compared case-sensitively.
        /// </summary>
        private bool IsTabNameAlreadyExists(string newTabName, NewSelfUpdateManagement selfUpdateManagement)
        {
            bool exists = false;
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                if (tabManagement.tabName == newTabName)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
        /// <summary>
        /// Supplies the reply to a client callback after RaiseCallbackEvent has run. It returns the
        /// same fixed text each time, and ReceiveServerData receives it.
        /// </summary>
        public string GetCallbackResult()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return "hai";
        }
        /// <summary>
        /// Receives one tab's layout as XML and keeps only the first element per ldap name across
        /// all of its groups. It then copies each group's attribute list into the session model's
        /// group with the same name, on the tab with the same name. Groups present only in the XML
        /// are ignored, and model groups absent from it keep their attributes.
        /// </summary>
        public void RaiseCallbackEvent(String eventArgument)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            System.Xml.Linq.XElement tabManagement = null;
            try
            {
                // The page's CallServer sends the tab's XML, '~' and the context.
                tabManagement = System.Xml.Linq.XElement.Parse(eventArgument.Substring(0, eventArgument.LastIndexOf('~')));
                List<String> toolslist = new List<string>();
                List<XAttribute> attributelist = new List<XAttribute>();
                // Duplicates are collected first and removed after the walk, so the element
                // sequence is not changed while it is being enumerated. If sn appears in two
                // groups, the element of the second occurrence is removed.
                foreach (System.Xml.Linq.XElement grpManagement in tabManagement.Elements("GroupManagement"))
                {
                    foreach (System.Xml.Linq.XElement attrManagement in grpManagement.Elements())
                    {
                        System.Xml.Linq.XAttribute ldap = attrManagement.Attribute("ldap");
                        if (!toolslist.Contains(ldap.Value))
                            toolslist.Add(ldap.Value);
                        else
                            attributelist.Add(ldap);
                    }
                }
                foreach (System.Xml.Linq.XAttribute ldap in attributelist)
                {
                    ldap.Parent.Remove();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The cleaned XML becomes a NewTabManagement, matched first by exact tab name and then
            // by exact group name.
            NewTabManagement updateTabManagement = NewTabManagement.GetClassFromXElement(tabManagement.ToString());
            foreach (NewTabManagement tabMang in selfUpdateManagement.tabManagements)
            {
                if (updateTabManagement.tabName == tabMang.tabName)
                {
                    foreach (NewGroupManagement groupMang in tabMang.groupManagement)
                    {
                        foreach (NewGroupManagement groupMan in updateTabManagement.groupManagement)
                            if (groupMang.groupName == groupMan.groupName)
                                groupMang.attributeManagement = groupMan.attributeManagement;
                    }
                }
            }
            Session["layouts"] = selfUpdateManagement;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Renames a tab in the model and in the tab strip, after checking that the new name is
        /// unused. A name already taken shows an alert and leaves everything unchanged.
        /// </summary>
        private void ChangeTabName(string oldTabName, string newTabName)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
            if (IsTabNameAlreadyExists(newTabName, selfUpdateManagement))
            {
                RadAjaxManager.GetCurrent(this).Alert("TabName Already exists !");
                return;
            }
            foreach (NewTabManagement tabMang in selfUpdateManagement.tabManagements)
            {
                if (tabMang.tabName == oldTabName)
                    tabMang.tabName = newTabName;
            }
            // Tabs and page views are matched by index, so they must stay in the same order;
            // BindTabStrip and imgAddTab_Click always add them together.
            for (int i = 0; i < radTabStrip.Tabs.Count; i++)
            {
                if (radTabStrip.Tabs[i].Text == oldTabName)
                {
                    radTabStrip.Tabs[i].Text = newTabName;
                    multiPage.PageViews[i].ID = newTabName;
                }
            }
            Session["layouts"] = selfUpdateManagement;
            RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// When both the display name and the ldap name are filled in, adds a custom tool built by
        /// SetDefaultAttributeValues to the Custom Tools tab of the toolbox in session; otherwise
        /// nothing happens. btnSave_Click later sends the toolbox to the service through
        /// SetToolBoxXml.
        /// </summary>
        protected void btnAddToolOk_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            if (String.Empty != tbDisName.Text && String.Empty != tbLdap.Text)
            {
                ToolBoxManagement toolBoxManagment = (ToolBoxManagement)Session["ToolBoxManagement"];
                foreach (ToolBoxTabManagement toolBoxTabManagement in toolBoxManagment.tabManagements)
                {
                    if (toolBoxTabManagement.tabName == "Custom Tools")
                        toolBoxTabManagement.attributeManagement.Add(SetDefaultAttributeValues(tbDisName.Text, tbLdap.Text));
                }
                Session["ToolBoxManagement"] = toolBoxManagment;
                RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Creates the definition of a new custom tool: a single-line text box at position 0,0,
        /// neither editable nor mandatory, with empty help text. Its length and pattern settings
        /// are set to none, and its options list holds the single item none.
        /// </summary>
        private NewAttributeManagement SetDefaultAttributeValues(string displayName, string ldap)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(displayName, ldap);
            List<String> tmpOptions = new List<String>();
            tmpOptions.Add("none");
            // "none" is what the self-update page reads as a setting not made.
            string temp = "none";
            NewAttributeManagement attString = new NewAttributeManagement();
            attString.ldap = ldap;
            attString.displayName = displayName;
            attString.editable = false;
            attString.format = NewFormat.Textbox;
            attString.helpText = string.Empty;
            attString.lengthEquals = temp;
            attString.mandatory = false;
            attString.maxLength = temp;
            attString.minLength = temp;
            attString.regExp = temp;
            attString.options = tmpOptions;
            attString.positionX = "0";
            attString.positionY = "0";
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return attString;
        }
        protected void btnAddToolCancel_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Returns to the layout step: shows the layout section and Next, and hides the applies-to
        /// section and Back.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            btnBack.Visible = false;
            btnNext.Visible = true;
            layout.Style.Add(HtmlTextWriterStyle.Display, "block");
            appliesTo.Style.Add(HtmlTextWriterStyle.Display, "none");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Moves to the applies-to step: shows that section and Back, and hides the layout section
        /// and Next.
        /// </summary>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            btnBack.Visible = true;
            btnNext.Visible = false;
            layout.Style.Add(HtmlTextWriterStyle.Display, "none");
            appliesTo.Style.Add(HtmlTextWriterStyle.Display, "block");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Saves the edited layout. It reads all self-update layouts for the scope as a name-to-XML
        /// dictionary, stores the toolbox, and fills the model's appliesTo, linkToPolicy and
        /// linkedPolicyIds from the page. On the Edit action the old entry is replaced under the
        /// current name; otherwise the layout is added with the next rank. A name already used by
        /// another layout is only traced, and nothing is saved or redirected.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            IUserManagement userManagement = null;
            string pageScheduleName = Session["userScopeDN"].ToString();
            string newlayoutName = tbLayout.Text;
            // Saving needs a non-empty layout name in tbLayout.
            if (null != pageScheduleName && string.Empty != newlayoutName)
            {
                userManagement = (IUserManagement)Session["userManagementInterface"];
                string password = SecureStringUtil.GetPasswordStringFromSecureString((System.Security.SecureString)Session["servicePassword"]);
                string selfUpdateXml = userManagement.GetAllSelfUpdateSettingXML(pageScheduleName, Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), password);
                Dictionary<string, string> selfUpdateDictionary = SelfServicePolicySettings.DictionaryOfResetPolicy(selfUpdateXml);
                NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["layouts"];
                ToolBoxManagement toolBoxManagement = (ToolBoxManagement)Session["ToolBoxManagement"];
                // The toolbox is written before any name check, so custom tools are stored even
                // when the layout itself is not saved.
                userManagement.SetToolBoxXml(ToolBoxManagement.GetXElementFromClass(toolBoxManagement));
                Policy policy = new Policy();
                policy.dicPolicy = selectScope.GetObjects();
                selfUpdateManagement.appliesTo = policy.GetXElementFromClass();
                selfUpdateManagement.linkToPolicy = rbLinkPolicy.Checked;
                List<string> policyIds = new List<string>();
                // Checked policies are saved as their HTML-decoded selfId values joined by commas,
                // such as p1,p3, which is the form Page_Load splits to tick the boxes again.
                foreach (RadListBoxItem item in rlbPolicies.Items)
                {
                    CheckBox chkPolicy = (CheckBox)item.FindControl("chkPolicy");
                    if (chkPolicy.Checked)
                        policyIds.Add(HttpUtility.HtmlDecode(chkPolicy.Attributes["selfId"]));
                }
                selfUpdateManagement.linkedPolicyIds = String.Join(",", policyIds.ToArray());

                string str = NewSelfUpdateManagement.GetXElementFromClass(selfUpdateManagement);
                // Edit is matched ignoring case; any other action, Default included, takes the
                // new-layout path.
                if ("Edit".Equals(Request.QueryString["ActionName"], StringComparison.InvariantCultureIgnoreCase))
                {
                    // On the Edit path, nothing is saved unless the layout named in the query
                    // string is present. Its entry is removed first, so keeping the same name does
                    // not count as a clash, while renaming to another existing layout's name does.
                    if (selfUpdateDictionary.Keys.ToList().Contains(Request.QueryString["layout"], new ElreVanIEqualityStringComparer()))
                    {
                        selfUpdateDictionary.Remove(Request.QueryString["layout"]);
                        if (selfUpdateDictionary.Keys.ToList().Contains(tbLayout.Text, new ElreVanIEqualityStringComparer()))
                        {
                            if (Constants.isDebugEnabled)
                                Tracer.Log("Already Exists");
                        }
                        else
                        {
                            selfUpdateDictionary.Add(tbLayout.Text, str);
                            str = string.Empty;
                            // The whole dictionary is serialized back into one settings string and
                            // saved for the scope. The user then goes to the self-update list, or
                            // to the license-expired page when ValidateLicense marked Self-Update
                            // as unlicensed.
                            str = SelfServicePolicySettings.GetStringFromDictOfResetPolicy(selfUpdateDictionary);
                            password = SecureStringUtil.GetPasswordStringFromSecureString((System.Security.SecureString)Session["servicePassword"]);
                            userManagement.SaveAllSelfUpdateSettings(str, Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), password, Session["userScopeDN"].ToString());
                            if (IsSelfUpdateLicensed)
                                Response.Redirect("~/Admin/SelfUpdates/SelfUpdate.aspx");
                            else
                                Response.Redirect("~/LicenseExpired.aspx");
                        }

                    }
                }
                else
                {
                    // A new layout's name must not match any existing layout, compared with
                    // ElreVanIEqualityStringComparer.
                    if (selfUpdateDictionary.Keys.ToList().Contains(tbLayout.Text, new ElreVanIEqualityStringComparer()))
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.Log("Already Exists");
                    }
                    else
                    {
                        // A new layout gets a rank one above the highest in the dictionary. It is
                        // serialized again because str was built before the rank was set.
                        selfUpdateManagement.rank = NewSelfUpdateManagement.GetMaximumRank(selfUpdateDictionary) + 1;
                        str = NewSelfUpdateManagement.GetXElementFromClass(selfUpdateManagement);
                        selfUpdateDictionary.Add(tbLayout.Text, str);
                        str = string.Empty;
                        str = SelfServicePolicySettings.GetStringFromDictOfResetPolicy(selfUpdateDictionary);
                        password = SecureStringUtil.GetPasswordStringFromSecureString((System.Security.SecureString)Session["servicePassword"]);
                        userManagement.SaveAllSelfUpdateSettings(str, Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(), password, Session["userScopeDN"].ToString());
                        Response.Redirect("~/Admin/SelfUpdates/SelfUpdate.aspx");


                    }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Adds a named regular expression to the service's dictionary and to ddlRegExp, selects it
        /// and clears the inputs. If the name already exists as a key, an error is shown and the
        /// popup is opened again, with nothing stored.
        /// </summary>
        protected void btnAddRegExp_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            IUserManagement oUsrMngt = (IUserManagement)Session["userManagementInterface"];
            Dictionary<string, string> regExpDict = oUsrMngt.GetRegExpDictionary();
            if (regExpDict.ContainsKey(tbRegExpName.Text))
            {
                lblError.Visible = true;
                lblError.CssClass = "textbox";
                lblError.Text = "RegExpName Already exist.<br/> Cannot add exact name";
                addRegExpPopup.Show();
            }
            else
            {
                regExpDict.Add(tbRegExpName.Text, tbRegExpValue.Text);
                oUsrMngt.SetRegExpDictionary(regExpDict);
                ddlRegExp.Items.Add(new ListItem(tbRegExpName.Text, tbRegExpValue.Text));
                ddlRegExp.SelectedIndex = ddlRegExp.Items.Count - 1;
                tbRegExpName.Text = tbRegExpValue.Text = string.Empty;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Removes the first Custom Tools entry whose ldap name equals toolName from the toolbox in
        /// session, saves the toolbox back and asks the browser to run refreshPage. The break right
        /// after Remove ends the walk over the list it has just changed, and the outer break stops
        /// once the Custom Tools tab has been handled.
        /// </summary>
        private void DeleteCustomTool(string toolName)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            ToolBoxManagement toolBoxManagment = (ToolBoxManagement)Session["ToolBoxManagement"];
            foreach (ToolBoxTabManagement toolBoxTabManagement in toolBoxManagment.tabManagements)
            {
                if (toolBoxTabManagement.tabName == "Custom Tools")
                {
                    foreach (NewAttributeManagement attributeManagement in toolBoxTabManagement.attributeManagement)
                    {
                        if ((attributeManagement.ldap) == (toolName))
                        {
                            toolBoxTabManagement.attributeManagement.Remove(attributeManagement);
                            break;
                        }
                    }
                    break;
                }
            }
            Session["ToolBoxManagement"] = toolBoxManagment;
            RadAjaxManager1.ResponseScripts.Add("refreshPage();");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        #endregion

    }
}
