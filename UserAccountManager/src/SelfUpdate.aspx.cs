/*
 * Renders a tabbed form of the signed-in user's own directory attributes and writes back only the
 * values the user changed. Page_Load checks the session, referrer, license and feature settings,
 * then on first load fetches the current values into session and creates one tab and one empty
 * page view per configured tab. mpSelfUpdate_PageViewCreated fills each page view with group
 * tables, and CreateControl or CreatePhotoUpload builds each attribute's control with the
 * attribute's ldap name as its ID. On save, ReadDataFromUI finds those controls by the same IDs,
 * CompareChangedAttributes keeps new or changed values, and the result is written before the
 * cached values are reloaded. The session keys "NewSelfUpdateManagement", "selfupdateattributevalues"
 * and "photoServerFile" carry the shared state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Resources;
using Telerik.Web.UI;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using System.Drawing;
using ElreVan.Utilities;

namespace UserAccountManager
{
    #region SelfUpdate

    public partial class SelfUpdate : Web
    {
        /// <summary>
        /// Sentinel compared against configured options, length limits and regExp keys; a setting
        /// equal to this string counts as not configured, so no default text, items or rule is
        /// produced from it.
        /// </summary>
        private static readonly string none = "none";
        /// <summary>
        /// Every validator created on this page joins this one group, so they are all evaluated
        /// together when that group is validated.
        /// </summary>
        private static readonly string validateGroup = "vgSelfUpdate";
        #region PageLoad

        /// <summary>
        /// Page_Loads this instance.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Entry and exit traces are written only when debug tracing is on; the same bracket
            // appears in most methods below and has no effect on behaviour.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            // Opens the web.config of this request's application path only to read the one app
            // setting below.
            Configuration rootWebConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
            bool isHtmlInjectionEnabled = false;
            try
            {
                // A missing key makes Value throw on null, and a non-boolean string makes
                // bool.Parse throw; both land in the catch, so the flag stays false and the
                // stricter referrer-only check below is used.
                isHtmlInjectionEnabled = bool.Parse(rootWebConfig.AppSettings.Settings["isHtmlInjectionEnabled"].Value);
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
            }
            string navigateUrl = Request.QueryString["navigateurl"];
            if (isHtmlInjectionEnabled == true)
            {
                // && binds tighter than ||, so this reads: no session object, or neither a
                // referrer nor a navigateurl parameter. For example, a request with a session and
                // ?navigateurl=x but no referrer passes here, while the same request fails the
                // check in the else branch.
                if (Session["UserManagementInterface"] == null || null == Request.UrlReferrer && null == navigateUrl)
                {
                    // The message goes into session so the error page can show it after the
                    // redirect.
                    Session["Message"] = DataManager.Instance.GetResourceString(Constants.NOPAGEPOLICY, true);
                    // The error page URL is passed through a helper before redirecting, unlike the
                    // plain redirect in the other branch.
                    Response.Redirect(ElreVan.Utilities.Crypto.HeadAndTailSSOLink("Error.aspx"));
                }
            }
            else
            {
                if (Session["UserManagementInterface"] == null || null == Request.UrlReferrer)
                {
                    Session["Message"] = DataManager.Instance.GetResourceString(Constants.NOPAGEPOLICY, true);
                    // Response.Redirect with one argument ends the response, so nothing below runs
                    // for a rejected request.
                    Response.Redirect("Error.aspx");
                }
            }
            // Safe to cast without a null check only because both guards above redirect when this
            // session entry is missing.
            IUserManagement userManagementBase = (IUserManagement)Session["UserManagementInterface"];
            string scopeDN = userManagementBase.GetScopeDistinguishedName();
            // Written to a static member, so the value is shared by every request in the
            // application, not just this one.
            Constants.CurrentScopeDN = scopeDN;
            // Settings are read for the scope DN here, whereas validateLicense reads them using
            // the current module name as the key.
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagementBase.GetGeneralSettingsXML(scopeDN));
            ServiceCodes serviceCode = ServiceCodes.Success;
            // License checks run only on the first GET; postbacks skip them and go straight to
            // rebuilding the form.
            if (!Page.IsPostBack)
            {
                // validateLicense has already set its own error text or redirected when it returns
                // false, so the page just stops loading here.
                if (!validateLicense())
                    return;
                // A second licensed-user check for the SelfUpdatePolicy feature; failure shows the
                // feature-disabled message instead of the form.
                if (!userManagementBase.IsLicensedUser(Session["UserName"].ToString(), Session["UserName"].ToString(), Session["ScopeDN"].ToString(), LicenseFeatureTypes.SelfUpdate, out serviceCode))
                {
                    FeatureDisabled();
                    return;
                }
            }
            // This session entry holds the tab, group and attribute layout; without it the page
            // shows only the no-data message and no save button.
            if (Session["NewSelfUpdateManagement"] != null)
            {
                if (Page.IsPostBack == false)
                {
                    // With self-update switched off for this scope the user is sent to the first
                    // enabled alternative, in the order enrollment, change password, the home
                    // page; each redirect ends the response.
                    if (generalSettings.SelfUpdatePolicyFeature == false)
                        if (generalSettings.EnrollementFeature)
                            Response.Redirect("Enroll.aspx");
                        else if (generalSettings.ChangePasswordFeature)
                            Response.Redirect("ChangePassword.aspx");
                        else
                            Response.Redirect("Home.aspx");
                    NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["NewSelfUpdateManagement"];
                    // The layout is serialized back to XML so the fetch knows exactly which
                    // attributes to read for this user.
                    string xml = NewSelfUpdateManagement.GetXElementFromClass(selfUpdateManagement);
                    Dictionary<string, object> attributeValue = userManagementBase.GetUsersSelfUpdateValues(Session["UserName"].ToString(),
                        Session["ScopeDN"].ToString(), Session["UserName"].ToString(), xml);
                    // The cached values serve twice: as the initial contents of every generated
                    // control and as the baseline CompareChangedAttributes compares against on
                    // save.
                    Session["selfupdateattributevalues"] = attributeValue;
                    // Only tabs and empty page views are created here; the controls inside each
                    // page view are built in mpSelfUpdate_PageViewCreated.
                    BindTabStrip(selfUpdateManagement);
                    // Tab strip and multipage are both set to index 0 so the visible tab matches
                    // the visible page view.
                    rdbSelfUpdate.SelectedIndex = 0;
                    mpSelfUpdate.SelectedIndex = 0;
                }
            }
            else
            {
                // No layout means nothing to edit, so the form table and save button are hidden
                // and only the message remains.
                btnSave.Visible = false;
                this.layout.Visible = false;
                panelResult.CssClass = "Error";
                this.panelResult.Visible = false;
                lbResult.Font.Bold = true;
                // The resource string's placeholder is filled with a single space.
                this.lbResult.Text = string.Format(this.GetLocalResourceObject("lbNoDataforSelfUpdate").ToString(), " ");
            }
            // The master page is cast to UserMaster to highlight the self-update entry in its
            // navigation.
            UserMaster masterpage = (UserMaster)Master;
            masterpage.SelectedPage = (int)ManagerConnectionTabs.SelfUpdate;
            // Request.Params merges query string, form, cookies and server variables, so an
            // "Event" value of "actionImport" from any of them triggers the photo import, on first
            // load or postback alike.
            string action = Request.Params["Event"];
            if (action == "actionImport")
                ImportFile();
            // The result panel is hidden at the end of every load; event handlers such as
            // btnSave_Click run after Page_Load and turn it back on when they have a message to
            // show.
            panelResult.Visible = false;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }
        /// <summary>
        /// Features the disabled.
        /// </summary>
        private void FeatureDisabled()
        {
            // Hides the editable layout and puts the global feature-disabled text into the result
            // label with the error style.
            layout.Visible = false;
            this.panelResult.Visible = false;
            panelResult.CssClass = "Error";
            this.lbResult.Text = this.GetGlobalResourceObject(Constants.GLOBALSTRING, ServiceCodes.FeatureDisabled.ToString()).ToString();
        }
        #endregion PageLoad

        #region ImportFile

        /// <summary>
        /// Imports the file.
        /// </summary>
        private void ImportFile()
        {
            // This method used to Imort image file from client system
            Control master = this.Master.FindControl("ContentPlaceHolder1");
            // The upload control and its target image are looked up in the master's placeholder that
            // holds this page's controls.
            Control control = master.FindControl("Fileupload1");
            FileUpload fileUploadControl = (FileUpload)control;
            // The upload's "value" attribute carries the ID of the image to update, as set in
            // CreatePhotoUpload, so the same handler serves whichever image that is.
            string proparty = fileUploadControl.Attributes["value"];
            Control control1 = master.FindControl(proparty);
            RadBinaryImage radBinayImage = (RadBinaryImage)control1;
            // The posted bytes are shown immediately in the image without being written to the
            // directory yet.
            radBinayImage.DataValue = fileUploadControl.FileBytes;
            radBinayImage.DataBind();
            // Kept in session so GetUserEnteredValue can send the new photo on save and
            // CreatePhotoUpload shows it instead of the stored one when the page views are
            // rebuilt.
            Session["photoServerFile"] = fileUploadControl.FileBytes;
        }
        #endregion ImportFile

        #region TabStrip
        /// <summary>
        /// Binds the tab strip.
        /// </summary>
        /// <param name="selfUpdateManagement">The self update management.</param>
        private void BindTabStrip(NewSelfUpdateManagement selfUpdateManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(selfUpdateManagement.layout);
            // One tab and one page view per configured tab, in configuration order, so tab index
            // and page view index line up.
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                RadTab tb = new RadTab(); // New tab created by radtabstrip control
                tb.Text = tabManagement.tabName;
                rdbSelfUpdate.Tabs.Add(tb);
                RadPageView pageView = new RadPageView(); // New page view for current tab created by radmultipage control
                // The page view ID is the tab name, and mpSelfUpdate_PageViewCreated matches on
                // it, so tab names must be unique and usable as control IDs.
                pageView.ID = tabManagement.tabName;
                // Adding the page view in code is what lets RadMultiPage raise PageViewCreated for
                // it, where its contents get built.
                mpSelfUpdate.PageViews.Add(pageView);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the user is licensed, <c>false</c> otherwise.
        /// </returns>
        private bool validateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            bool isUserLicensed = false;
            IUserManagement userManagementBase = (IUserManagement)Session["UserManagementInterface"];

            // Settings are looked up with the current module name here, not the scope DN used in
            // Page_Load.
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagementBase.GetGeneralSettingsXML(Session["ScopeDN"].ToString()));

            // Feature off: the form is hidden, the cannot-access message names the self-update
            // policy, and false is returned before any license lookup.
            if (generalSettings.SelfUpdatePolicyFeature == false)
            {
                this.layout.Visible = false;
                this.panelResult.Visible = true;
                panelResult.CssClass = "Error";
                this.lbResult.Text = string.Format(this.GetGlobalResourceObject(Constants.GLOBALSTRING, "lbCannotAccess").ToString(), this.GetLocalResourceObject("strSelfUpdatePolicy"));
                return isUserLicensed;
            }
            int installedFeatures = generalSettings.InstalledFeaturesCode;
            ServiceCodes serviceCode = ServiceCodes.Success;
            // The returned map lists each licensed feature with its status; a null map is handled
            // by edition below.
            Dictionary<LicenseFeatureTypes, LicenseStatus> standardFeatures = userManagementBase.CheckLicense(out serviceCode);
            // No feature map: in the enterprise edition access is refused with the application
            // name in the message; otherwise the basic license check decides, where a non-empty
            // message sends the user to LicenseExpired.aspx and an empty one grants access.
            if (standardFeatures == null)
                if (installedFeatures == FunctionalMode.EnterpriseEdition.GetHashCode())
                {
                    this.layout.Visible = false;
                    this.panelResult.Visible = true;
                    panelResult.CssClass = "Error";
                    this.lbResult.Text = string.Format(this.GetGlobalResourceObject(Constants.GLOBALSTRING, "lbCannotAccess").ToString(), this.GetGlobalResourceObject(Constants.GLOBALSTRING, "appName"));
                }
                else
                {
                    Basic licenseControl = new Basic();
                    string message = licenseControl.CheckLicense(Session["UserManagementInterface"]);
                    if (!string.IsNullOrEmpty(message))
                        Response.Redirect("~/LicenseExpired.aspx");
                    else
                        isUserLicensed = true;
                }
            else
            {
                // With a feature map, the user must first be licensed for SelfUpdatePolicy.
                isUserLicensed = userManagementBase.IsLicensedUser(Session["UserName"].ToString(), Session["UserName"].ToString(),
                    Session["ScopeDN"].ToString(), LicenseFeatureTypes.SelfUpdate, out serviceCode);
                if (isUserLicensed)
                {
                    // A licensed user also needs at least one of the two admin-protection features
                    // enabled; for example {ProtectEnterpriseAdmin: Disabled, ProtectBuiltInAdmin:
                    // Enabled} still yields true, while both missing yields false.
                    isUserLicensed = standardFeatures.ContainsKey(LicenseFeatureTypes.ProtectEnterpriseAdmin) && standardFeatures[LicenseFeatureTypes.ProtectEnterpriseAdmin] == LicenseStatus.Enabled;
                    if (!isUserLicensed)
                        isUserLicensed = standardFeatures.ContainsKey(LicenseFeatureTypes.ProtectBuiltInAdmin) && standardFeatures[LicenseFeatureTypes.ProtectBuiltInAdmin] == LicenseStatus.Enabled;
                    // The save button follows the final result, so a licensed user without either
                    // protection feature sees the form but cannot save.
                    this.btnSave.Enabled = isUserLicensed;
                }
                else
                {
                    // An unlicensed user gets the cannot-access message with the feature-disabled
                    // text and no form.
                    this.layout.Visible = false;
                    this.panelResult.Visible = true;
                    panelResult.CssClass = "Error";
                    this.lbResult.Text = string.Format(this.GetGlobalResourceObject(Constants.GLOBALSTRING, "lbCannotAccess").ToString(), this.GetGlobalResourceObject(Constants.GLOBALSTRING, ServiceCodes.FeatureDisabled.ToString()));
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(isUserLicensed);
            return isUserLicensed;
        }

        /// <summary>
        /// Handles the ViewCreated event of the mpSelfUpdate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.RadMultiPageEventArgs"/> instance containing the event data.</param>
        protected void mpSelfUpdate_PageViewCreated(object sender, RadMultiPageEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(e.PageView.ID);
            // The layout is read from session on every postback, because dynamically built page
            // view contents must be recreated on every request for their posted values and events
            // to be restored.
            NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["NewSelfUpdateManagement"];
            // Finding corresponding tab for current page and creating tab controls
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
                if (tabManagement.tabName == e.PageView.ID)
                    e.PageView.Controls.Add(CreateTabPageView(tabManagement));
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Creates the tab page view.
        /// </summary>
        /// <param name="tabManagement">The tab management.</param>
        /// <returns></returns>
        private Control CreateTabPageView(NewTabManagement tabManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(tabManagement);

            // The layout table has a title row holding an empty titleColumn cell, followed by one
            // row whose single cell receives every group table in order.
            Table layoutTable = new Table();
            TableRow firstRowLayoutTable = new TableRow();
            TableRow secondRowLayoutTable = new TableRow();
            TableCell firstRowFirstCellLayoutTable = new TableCell();
            // The title row is added first so it renders above the groups.
            secondRowLayoutTable.Cells.Add(firstRowFirstCellLayoutTable);
            layoutTable.Rows.Add(secondRowLayoutTable);
            firstRowFirstCellLayoutTable.CssClass = "titleColumn";
            TableCell firstRowSecondCellLayoutTable = new TableCell();

            // Iterating each group to create group table and its controls
            foreach (NewGroupManagement groupManagement in tabManagement.groupManagement)
            {
                // Each group becomes its own table: a header row with the group name and a data
                // row containing a two-column attribute table.
                Table editableTable = new Table();
                editableTable.CssClass = "editableTable";
                TableRow editableheaderRow = new TableRow(); // Header row to display Group Name
                TableHeaderCell editableRow = new TableHeaderCell();
                Label labGroupName = new Label();
                labGroupName.Text = groupManagement.groupName;
                editableRow.Controls.Add(labGroupName);
                TableRow editabledataRow = new TableRow(); // Data row to display Group Attributes
                TableCell editableCell = new TableCell();
                Table editableColumnTable = new Table(); // New table to store attribute in column view
                TableRow editableColumnTableRow = new TableRow();
                TableCell editableColumnTableCellFirst = new TableCell();
                editableColumnTableCellFirst.CssClass = "editableColumnTable";
                TableCell editableColumnTableCellSecond = new TableCell();
                editableColumnTableCellSecond.CssClass = "editableColumnTable2";
                // positionY chooses the column: the FirstColumn value goes left and any other
                // number goes right, and int.Parse throws if the value is not numeric. PhotoUpload
                // attributes get the image builder, all others the generic builder.
                foreach (var attribute in groupManagement.attributeManagement)
                    if (int.Parse(attribute.positionY) == ((int)ColumnTypes.FirstColumn))
                        if (attribute.format != NewFormat.Photo)
                            editableColumnTableCellFirst.Controls.Add(CreateControl(attribute));
                        else
                            editableColumnTableCellFirst.Controls.Add(CreatePhotoUpload(attribute));
                    else
                        if (attribute.format != NewFormat.Photo)
                        editableColumnTableCellSecond.Controls.Add(CreateControl(attribute));
                    else
                        editableColumnTableCellSecond.Controls.Add(CreatePhotoUpload(attribute));
                editableColumnTableRow.Cells.Add(editableColumnTableCellFirst);
                editableColumnTableRow.Cells.Add(editableColumnTableCellSecond);
                editableColumnTable.Rows.Add(editableColumnTableRow);
                editableCell.Controls.Add(editableColumnTable);
                editabledataRow.Cells.Add(editableCell);
                editableheaderRow.Cells.Add(editableRow);
                editableTable.Rows.Add(editableheaderRow);
                editableTable.Rows.Add(editabledataRow);
                // All group tables land in the same cell, so groups stack vertically in
                // configuration order.
                firstRowSecondCellLayoutTable.Controls.Add(editableTable);
                firstRowLayoutTable.Cells.Add(firstRowSecondCellLayoutTable);
                // With no groups this row is never added, and the tab shows only the empty title
                // row.
                layoutTable.Rows.Add(firstRowLayoutTable);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return layoutTable;
        }
        /// <summary>
        /// Create Photo Upload Control
        /// </summary>
        /// <param name="attributeManagement">The attribute management.</param>
        /// <returns></returns>
        private Control CreatePhotoUpload(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Stored values fetched in Page_Load; the photo is looked up by the attribute's ldap
            // name.
            Dictionary<string, object> attributeValue = (Dictionary<string, object>)Session["selfupdateattributevalues"];
            Table photoUploadTable = new Table();
            TableRow photoUploadTableRowFirst = new TableRow();
            TableCell photoUploadTableRowFirstCellFirst = new TableCell();
            photoUploadTableRowFirstCellFirst.HorizontalAlign = HorizontalAlign.Center;
            photoUploadTableRowFirstCellFirst.Width = Unit.Pixel(350);

            photoUploadTableRowFirstCellFirst.Style.Add(HtmlTextWriterStyle.PaddingLeft, "7px");

            TableRow photoUploadTableRowSecond = new TableRow();
            TableCell photoUploadTableRowSecondCellFirst = new TableCell();
            photoUploadTableRowSecondCellFirst.Width = Unit.Pixel(350);
            photoUploadTableRowSecondCellFirst.HorizontalAlign = HorizontalAlign.Center;
            HtmlGenericControl htmlDivControl = new HtmlGenericControl("div");
            htmlDivControl.Style.Add(HtmlTextWriterStyle.BorderColor, "gray");
            htmlDivControl.Style.Add(HtmlTextWriterStyle.BorderStyle, "solid");
            htmlDivControl.Style.Add(HtmlTextWriterStyle.BorderWidth, "1px");
            htmlDivControl.Style.Add(HtmlTextWriterStyle.Display, "inline-block");
            RadBinaryImage radBinaryimage = new RadBinaryImage();
            // The image ID is the ldap name so GetUserEnteredValue finds a control for this
            // attribute, and the upload control points back to it through its value attribute.
            radBinaryimage.ID = attributeManagement.ldap;
            radBinaryimage.Height = Unit.Pixel(145);
            radBinaryimage.Width = Unit.Pixel(130);
            radBinaryimage.ImageAlign = ImageAlign.Middle;
            radBinaryimage.ResizeMode = BinaryImageResizeMode.Fit;
            // A stored photo is shown only if present and non-null; the session copy is seeded
            // from it only when nothing has been uploaded yet, so an uploaded photo keeps priority
            // across rebuilds.
            if (attributeValue.ContainsKey(attributeManagement.ldap) && attributeValue[attributeManagement.ldap] != null)
            {
                if (Session["photoServerFile"] == null)
                    Session["photoServerFile"] = attributeValue[attributeManagement.ldap];
                radBinaryimage.DataValue = (byte[])Session["photoServerFile"];
                radBinaryimage.DataBind();
            }
            else
                radBinaryimage.ImageUrl = "~/UserAccountManager/Images/NoPhotoAvailable.png";
            htmlDivControl.Controls.Add(radBinaryimage);
            photoUploadTableRowFirstCellFirst.Controls.Add(htmlDivControl);
            photoUploadTableRowFirst.Cells.Add(photoUploadTableRowFirstCellFirst);
            photoUploadTableRowSecondCellFirst.Style.Add(HtmlTextWriterStyle.PaddingLeft, "7px");
            LinkButton linkButton = new LinkButton();
            linkButton.Text = "Upload Photo";
            LinkButton1.Style.Add(HtmlTextWriterStyle.TextDecoration, "underline");
            LinkButton1.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
            FileUpload fileUpload = new FileUpload();
            // Fixed ID that ImportFile and RadAjaxManager1_AjaxRequest look up by name.
            fileUpload.ID = "Fileupload1";
            fileUpload.CssClass = "file-upload-class";
            // Records which image the uploaded bytes belong to; ImportFile reads this attribute
            // back.
            fileUpload.Attributes.Add("value", radBinaryimage.ID);
            // Clicking the file input runs the client-side UploadPhoto script.
            fileUpload.Attributes.Add("onclick", "javascript:UploadPhoto()");
            photoUploadTableRowSecondCellFirst.Controls.Add(linkButton);
            photoUploadTableRowSecondCellFirst.Controls.Add(fileUpload);
            photoUploadTableRowSecond.Cells.Add(photoUploadTableRowSecondCellFirst);
            photoUploadTable.Rows.Add(photoUploadTableRowFirst);
            // The row with the upload link and file input is added only for editable attributes;
            // read-only photos show just the image.
            if (attributeManagement.editable)
                photoUploadTable.Rows.Add(photoUploadTableRowSecond);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return photoUploadTable;

        }
        /// <summary>
        /// Creates the control.
        /// </summary>
        /// <param name="attributeManagement">The attribute management.</param>
        /// <returns></returns>
        private Control CreateControl(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);

            // Row one holds three cells: label (with a red star when mandatory), input, and help
            // icon. Row two holds the cell passed to CreateTextBoxControl for its custom
            // validator.
            Table controlTable = new Table(); // Table to place attibute name, help icon and controls
            controlTable.CssClass = "controlTable";
            TableRow controlTableRowFirst = new TableRow();
            TableCell controlTableRowFirstCellFirst = new TableCell(); // Cell to place attribute name
            controlTableRowFirstCellFirst.Style.Add(HtmlTextWriterStyle.Width, "160px");
            controlTableRowFirstCellFirst.Attributes.Add("style", "padding:3px");
            controlTableRowFirstCellFirst.VerticalAlign = VerticalAlign.Middle;
            Label labDisplayName = new Label();
            labDisplayName.Text = attributeManagement.displayName; // Assign attribute name
            // Read-only attributes get a gray label.
            if (!attributeManagement.editable)
                labDisplayName.ForeColor = Color.Gray;
            controlTableRowFirstCellFirst.Controls.Add(labDisplayName);
            TableRow controlTableRowSecond = new TableRow(); // Placing form control and its validation control for that attribute
            TableCell controlTableRowSecondFirst = new TableCell();
            // Returning false for keyCode 13 cancels the Enter key for events raised inside this
            // cell, so pressing Enter there does not submit the form.
            controlTableRowSecondFirst.Attributes.Add("onkeydown", "return (event.keyCode!=13)");
            if (attributeManagement.mandatory)
            {
                Label starLabel = new Label();
                starLabel.Text = "*";
                starLabel.ForeColor = System.Drawing.Color.Red;
                controlTableRowFirstCellFirst.Controls.Add(starLabel);
            }
            controlTableRowFirst.Controls.Add(controlTableRowFirstCellFirst);
            TableCell controlTableRowFirstCellSecond = new TableCell(); // Cell for control icons like tool tip and validation control
            controlTableRowFirstCellSecond.Style.Add(HtmlTextWriterStyle.Width, "400px");
            controlTableRowFirstCellSecond.Attributes.Add("style", "padding:3px");
            controlTableRowFirstCellSecond.VerticalAlign = VerticalAlign.Top;
            if (Constants.isDebugEnabled)
                Tracer.Log("Control Type", attributeManagement.format);
            // Dispatch by format: Text and TextArea share the text builder, and any format not
            // matched by the earlier tests falls through to the checkbox list builder.
            if (attributeManagement.format == NewFormat.Textbox || attributeManagement.format == NewFormat.Multilinetextbox)
                controlTableRowFirstCellSecond.Controls.Add(CreateTextBoxControl(attributeManagement, controlTableRowSecondFirst));
            else
                if (attributeManagement.format == NewFormat.Dropdown)
                controlTableRowFirstCellSecond.Controls.Add(CreateDropDownControl(attributeManagement));
            else
                    if (attributeManagement.format == NewFormat.Usersearchbox)
                controlTableRowFirstCellSecond.Controls.Add(CreateUserSearchBox(attributeManagement));
            else
                        if (attributeManagement.format == NewFormat.Radiobutton)
            {
                // Radio lists can be several lines tall, so the label is top-aligned to stay level
                // with the first option.
                controlTableRowFirstCellFirst.VerticalAlign = VerticalAlign.Top;
                controlTableRowFirstCellSecond.Controls.Add(CreateRadioButtonControl(attributeManagement));
            }
            else
                controlTableRowFirstCellSecond.Controls.Add(CreateCheckBoxControl(attributeManagement));
            controlTableRowFirst.Cells.Add(controlTableRowFirstCellSecond);
            TableCell controlTableRowFirstCellThird = new TableCell();
            controlTableRowFirstCellThird.Width = Unit.Pixel(20);
            controlTableRowFirstCellThird.Attributes.Add("style", "padding:3px");
            controlTableRowFirstCellThird.VerticalAlign = VerticalAlign.Middle;
            // The help icon appears only when help text is configured; the text is shown as the
            // div's title tooltip.
            if (attributeManagement.helpText != string.Empty)
            {
                var div = new HtmlGenericControl("div");// Control to display help icon
                div.Attributes.Add("runat", "server"); // icon given in server mode
                div.Style.Add(HtmlTextWriterStyle.Cursor, "hand");
                div.Attributes.Add("title", attributeManagement.helpText);
                controlTableRowFirstCellThird.Controls.Add(div);
            }
            controlTableRowFirst.Cells.Add(controlTableRowFirstCellThird);
            controlTableRowSecond.Cells.Add(controlTableRowSecondFirst);
            controlTable.Rows.Add(controlTableRowFirst);
            controlTable.Rows.Add(controlTableRowSecond);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return controlTable;
        }

        /// <summary>
        /// Creates text box
        /// </summary>
        /// <param name="attributeManagement"></param>
        /// <param name="validationCell"></param>
        /// <returns></returns>
        private Control CreateTextBoxControl(NewAttributeManagement attributeManagement, TableCell validationCell)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Stored values fetched in Page_Load, looked up by ldap name.
            Dictionary<string, object> attributeValue = (Dictionary<string, object>)Session["selfupdateattributevalues"];
            Table textTable = new Table();
            TableRow textTableRowfirst = new TableRow();
            TableCell textTableRowFirstCellFirst = new TableCell();
            TextBox textBox = new TextBox();
            // The ldap name as ID is how GetUserEnteredValue finds this box on save and how the
            // validators below reference it.
            textBox.ID = attributeManagement.ldap;
            // A stored value wins; otherwise options[0] is used as default text unless it is the
            // sentinel. The options list must contain at least one element for this line to
            // succeed.
            if (attributeValue.ContainsKey(attributeManagement.ldap))
                textBox.Text = attributeValue[attributeManagement.ldap].ToString();
            else
                if (none != attributeManagement.options[0])
                textBox.Text = attributeManagement.options[0];
            textBox.Width = Unit.Pixel(140);
            if (attributeManagement.format == NewFormat.Multilinetextbox) // Multiline textbox
            {
                textBox.TextMode = TextBoxMode.MultiLine;
                // Multiline boxes get their row count from the MultiLineTextBox enum value.
                textBox.Rows = ((int)MultiLineTextBox.MultiLine);
            }
            textTableRowFirstCellFirst.Controls.Add(textBox);
            // Non-editable attributes are shown read-only rather than hidden.
            textBox.ReadOnly = attributeManagement.editable == true ? false : true;
            // The client function validateTextBox reads the length and pattern rules from expando
            // attributes added to this validator below.
            CustomValidator cusValidation = new CustomValidator(); // Custom Validator for input in applicable regular expression
            cusValidation.ControlToValidate = textBox.ID;
            cusValidation.ValidationGroup = validateGroup;
            cusValidation.ClientValidationFunction = "validateTextBox";
            // Length rules are chosen by precedence: lengthEquals alone; otherwise minLength and
            // maxLength together; otherwise whichever one is set. For example lengthEquals "none",
            // minLength "3", maxLength "10" yields both min and max attributes.
            if (none != attributeManagement.lengthEquals) // Equals length textbox validaion
                cusValidation.Attributes.Add("lengthEquals", attributeManagement.lengthEquals);
            else
                if (none != attributeManagement.minLength && none != attributeManagement.maxLength) // Length equal,...,max textbox validation
                {
                    cusValidation.Attributes.Add("minLength", attributeManagement.minLength);
                    cusValidation.Attributes.Add("maxLength", attributeManagement.maxLength);
                }
                else
                    if (none != attributeManagement.minLength) // Length equal,less than min textbox validation
                    cusValidation.Attributes.Add("minLength", attributeManagement.minLength);
                else
                        if (none != attributeManagement.maxLength) //Length got max lengthtextbox validation
                    cusValidation.Attributes.Add("maxLength", attributeManagement.maxLength);
            if (attributeManagement.regExp != none)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Regular expression ", attributeManagement.regExp);
                IUserManagement userManagement = (IUserManagement)Session["UserManagementInterface"];
                Dictionary<string, string> regExpDictionary = userManagement.GetRegExpDictionary();
                // regExp is a key into the dictionary provided by the user management object, and
                // an unknown key throws KeyNotFoundException.
                string reg = regExpDictionary[attributeManagement.regExp];
                if (Constants.isDebugEnabled)
                    Tracer.Log("Regular expression ", reg);
                // The pattern itself, not its key, is written to the validator for the client
                // script.
                cusValidation.Attributes.Add("regularExpression", reg);
            }
            textTableRowFirstCellFirst.Controls.Add(textBox);
            if (attributeManagement.mandatory)
            {
                // Mandatory boxes get a required validator that shows a star beside the box and
                // the full message in the summary.
                RequiredFieldValidator requireValidator = new RequiredFieldValidator(); // Required fidld validator
                requireValidator.ValidationGroup = validateGroup;
                requireValidator.ControlToValidate = textBox.ID;
                requireValidator.ErrorMessage = string.Format("{0} is required", attributeManagement.displayName);
                requireValidator.Text = "*";
                textTableRowFirstCellFirst.Controls.Add(requireValidator);
            }
            // The custom validator goes into the second-row cell of the caller's table, so its
            // output appears below the input row.
            validationCell.Controls.Add(cusValidation);
            validationCell.HorizontalAlign = HorizontalAlign.Left;
            textTableRowfirst.Cells.Add(textTableRowFirstCellFirst);
            textTable.Rows.Add(textTableRowfirst);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return textTable;
        }
        /// <summary>
        /// Creates Drop Down
        /// </summary>
        /// <param name="attributeManagement"></param>
        /// <returns></returns>
        private Control CreateDropDownControl(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Stored values fetched in Page_Load; comparisons below ignore case.
            Dictionary<string, object> attributeValue = (Dictionary<string, object>)Session["selfupdateattributevalues"];
            Table comboTable = new Table();
            TableRow comboTableRow = new TableRow();
            TableCell comboTableCell = new TableCell();
            DropDownList dropDownList = new DropDownList();
            dropDownList.Width = Unit.Pixel(146);
            dropDownList.ID = attributeManagement.ldap;
            // A sentinel first option means the list gets no items at all, not even the
            // placeholder.
            if (attributeManagement.options[0] != none)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Drop Down Option", attributeManagement.options.ToString());
                // The placeholder takes index 0, so option i sits at list index i + 1; for options
                // [A, B] and a stored "b", the loop selects index 2.
                dropDownList.Items.Add(Constants.SELECT_ITEM);
                for (int index = 0; index < attributeManagement.options.Count; index++)
                {
                    dropDownList.Items.Add(attributeManagement.options[index]);
                    if (attributeValue.ContainsKey(attributeManagement.ldap)) // Verify whether stored value is in drop down's collection
                    {
                        if (attributeValue[attributeManagement.ldap].ToString().ToLower() == attributeManagement.options[index].ToLower())
                            dropDownList.SelectedIndex = index + 1; // Selecting item if exists in dopdown's collection
                    }
                }
                // No stored value leaves the placeholder selected, which GetUserEnteredValue reads
                // as an empty value.
                if (!attributeValue.ContainsKey(attributeManagement.ldap))
                    dropDownList.SelectedIndex = 0;
                else
                    if (attributeValue.ContainsKey(attributeManagement.ldap))
                {
                    // A stored value missing from the options, compared case-insensitively, is
                    // appended and selected; for options [A, B] and stored "C" the list becomes
                    // [placeholder, A, B, C] with index 3 selected.
                    if (!attributeManagement.options.ConvertAll(delegate (string s) { return s.ToLower(); }).ToList().Contains(attributeValue[attributeManagement.ldap].ToString().ToLower()))
                    {
                        dropDownList.Items.Add(attributeValue[attributeManagement.ldap].ToString()); // Adding value to dropdown if it is not in drop down collection
                        dropDownList.SelectedIndex = dropDownList.Items.Count - 1;
                    }
                }
            }
            comboTableCell.Controls.Add(dropDownList);
            if (attributeManagement.editable == false)
            {
                // Non-editable lists are disabled; ReadDataFromUI skips them anyway.
                dropDownList.Enabled = false;
            }
            if (attributeManagement.mandatory)
            {
                RequiredFieldValidator requireValidator = new RequiredFieldValidator(); // Required field validator
                requireValidator.ErrorMessage = string.Format("{0} is required", attributeManagement.displayName);
                requireValidator.Text = "*";
                requireValidator.ValidationGroup = validateGroup;
                requireValidator.ControlToValidate = dropDownList.ID;
                comboTableCell.Controls.Add(requireValidator);
            }
            comboTableRow.Cells.Add(comboTableCell);
            comboTable.Rows.Add(comboTableRow);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return comboTable;
        }
        /// <summary>
        /// Creates User Search Box
        /// </summary>
        /// <param name="attributeManagement"></param>
        /// <returns></returns>
        private Control CreateUserSearchBox(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Stored values here hold an object GUID, not a name; the GUID is kept in the box's
            // "guid" attribute and the account name is displayed.
            Dictionary<string, object> attributeValue = (Dictionary<string, object>)Session["selfupdateattributevalues"];
            Table textBoxWithSearchButtonTable = new Table();
            TableRow textBoxWithSearchButtonRow = new TableRow();
            TableCell textBoxWithSearchButtonRowFirst = new TableCell();
            TableCell textBoxWithSearchButtonRowSecond = new TableCell();
            TableCell textBoxWithSearchButtonRowThird = new TableCell();
            TextBox textBox = new TextBox();
            textBox.Width = Unit.Pixel(120);
            // The box is disabled, so it changes only through the search popup or the clear
            // button.
            textBox.Enabled = false;
            textBoxWithSearchButtonTable.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
            textBox.ID = attributeManagement.ldap;
            textBoxWithSearchButtonRowFirst.Width = Unit.Pixel(120);
            IUserManagement userManagementBase = (IUserManagement)Session["UserManagementInterface"];
            if (attributeValue.ContainsKey(attributeManagement.ldap))
            {
                textBox.Attributes.Add("guid", attributeValue[attributeManagement.ldap].ToString());
                // The displayed text is the account name resolved from the stored GUID.
                textBox.Text = userManagementBase.GetSamAccNamefromGuid(attributeValue[attributeManagement.ldap].ToString());
            }
            textBoxWithSearchButtonRowFirst.Controls.Add(textBox);
            ImageButton imgSearch = new ImageButton();
            imgSearch.Style.Add(HtmlTextWriterStyle.Cursor, "hand");
            // Both buttons carry the text box's client ID in a "Control" attribute; the click
            // handlers and the popup's OK handler use it to find the box again.
            imgSearch.Attributes.Add("Control", textBox.ClientID);
            imgSearch.ImageUrl = "Images/search.gif";
            imgSearch.Attributes.Add("title", "Retrieve specific values configured for this attribute");
            // Handlers are wired each time the control is built, which works because the page
            // views are rebuilt on every request before postback events fire.
            imgSearch.Click += new ImageClickEventHandler(searchButton_Click);
            ImageButton imgClear = new ImageButton();
            imgClear.Style.Add(HtmlTextWriterStyle.Cursor, "hand");
            imgClear.Attributes.Add("Control", textBox.ClientID);
            imgClear.ImageUrl = "Images/ClearSearch.gif";
            imgClear.Attributes.Add("title", "Clear search");
            imgClear.Click += new ImageClickEventHandler(searchClearButton_Click);
            // Read-only attributes disable both buttons, switch the cursor back to default and
            // clear their tooltips.
            if (attributeManagement.editable == false)
            {
                imgSearch.Enabled = imgClear.Enabled = false;
                imgSearch.Style.Add(HtmlTextWriterStyle.Cursor, "default");
                imgClear.Style.Add(HtmlTextWriterStyle.Cursor, "default");
                imgClear.ToolTip = imgSearch.ToolTip = string.Empty;
            }
            if (attributeManagement.mandatory)
            {
                RequiredFieldValidator requireValidator = new RequiredFieldValidator(); // Required field validator
                requireValidator.ErrorMessage = string.Format("{0} is required", attributeManagement.displayName);
                requireValidator.Text = "*";
                requireValidator.ValidationGroup = validateGroup;
                requireValidator.ControlToValidate = textBox.ID;
                textBoxWithSearchButtonRowFirst.Controls.Add(requireValidator);
            }
            textBoxWithSearchButtonRowSecond.Controls.Add(imgSearch);
            textBoxWithSearchButtonRowThird.Controls.Add(imgClear);
            textBoxWithSearchButtonRow.Cells.Add(textBoxWithSearchButtonRowFirst);
            textBoxWithSearchButtonRow.Cells.Add(textBoxWithSearchButtonRowSecond);
            textBoxWithSearchButtonRow.Cells.Add(textBoxWithSearchButtonRowThird);
            textBoxWithSearchButtonTable.Rows.Add(textBoxWithSearchButtonRow);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return textBoxWithSearchButtonTable;
        }

        /// <summary>
        /// Handles the Click event of the searchClearButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
        private void searchClearButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            ImageButton button = sender as ImageButton;
            // The box is looked up from the row that holds both the box and this button, using the
            // ID stored in the button's Control attribute.
            TextBox txt = button.Parent.Parent.FindControl(button.Attributes["Control"]) as TextBox;
            // Both the displayed text and the "guid" attribute on the box are cleared.
            txt.Text = string.Empty;
            txt.Attributes["guid"] = string.Empty;
        }

        /// <summary>
        /// Handles the Click event of the searchButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
        private void searchButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            IUserManagement userManagementBase = (IUserManagement)Session["UserManagementInterface"];
            ImageButton imgSearch = (ImageButton)sender;
            string controlToSelect = imgSearch.Attributes["Control"]; // Setting target control for search button
            // The hidden field remembers which box the popup is for, so btnOK_Click can write the
            // choice back after the popup round-trip.
            hidAttribute.Value = controlToSelect;
            // The search control is loaded with every user of the current module before the modal
            // popup is shown.
            ucManager.LoadObjects(userManagementBase.GetAllUsersArray(Session["ScopeDN"].ToString()));
            mpeSearchBox.Show();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Creates the radio button control.
        /// </summary>
        /// <param name="attributeManagement">The attribute management.</param>
        /// <returns></returns>
        private Control CreateRadioButtonControl(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Stored values fetched in Page_Load; matching below is exact and case-sensitive.
            Dictionary<string, object> attributeValue = (Dictionary<string, object>)Session["selfupdateattributevalues"];
            Table radioButtonTable = new Table();
            TableRow radioButtonTableRow = new TableRow();
            TableCell radioButtonTableRowCell = new TableCell();
            radioButtonTableRowCell.HorizontalAlign = HorizontalAlign.Left;
            radioButtonTableRowCell.VerticalAlign = VerticalAlign.Bottom;
            RadioButtonList radioList = new RadioButtonList();
            radioList.Style.Add(HtmlTextWriterStyle.PaddingTop, "4px");
            radioList.Style.Add(HtmlTextWriterStyle.PaddingLeft, "3px");
            radioList.ID = attributeManagement.ldap;
            // A sentinel first option leaves the list empty, and SelectedIndex 0 further down then
            // has no item to select.
            if (none != attributeManagement.options[0])
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Radio Button Option", attributeManagement.options.ToString());
                foreach (string option in attributeManagement.options)
                    radioList.Items.Add(option);
            }
            radioButtonTableRowCell.Controls.Add(radioList);
            if (attributeValue.ContainsKey(attributeManagement.ldap))
            {
                // ListItem.ToString returns the item's text, so the stored value must equal an
                // option exactly; with no match nothing is selected and save sends an empty
                // string.
                for (int index = 0; index < radioList.Items.Count; index++)
                    if (attributeValue[attributeManagement.ldap].ToString() == radioList.Items[index].ToString())
                    {
                        radioList.SelectedIndex = index;
                        break;
                    }
            }
            else
                radioList.SelectedIndex = 0;
            if (attributeManagement.editable == false)
            {
                // Non-editable lists are disabled; ReadDataFromUI skips them anyway.
                radioList.Enabled = false;
            }
            radioButtonTableRowCell.Controls.Add(radioList);
            if (attributeManagement.mandatory)
            {
                RequiredFieldValidator requireValidator = new RequiredFieldValidator(); // Required field validator
                requireValidator.ErrorMessage = string.Format("{0} is required", attributeManagement.displayName);
                requireValidator.Text = "*";
                requireValidator.ValidationGroup = validateGroup;
                requireValidator.ControlToValidate = radioList.ID;
                radioButtonTableRowCell.Controls.Add(requireValidator);
            }
            radioButtonTableRow.Cells.Add(radioButtonTableRowCell);
            radioButtonTable.Rows.Add(radioButtonTableRow);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return radioButtonTable;
        }

        /// <summary>
        /// Creates the check box control.
        /// </summary>
        /// <param name="attributeManagement">The attribute management.</param>
        /// <returns></returns>
        private Control CreateCheckBoxControl(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Stored values fetched in Page_Load; matching is exact and case-sensitive, as for
            // radio buttons.
            Dictionary<string, object> attributeValue = (Dictionary<string, object>)Session["selfupdateattributevalues"];
            Table checkBoxTable = new Table();
            TableRow checkBoxTableRow = new TableRow();
            TableCell checkBoxTableRowCell = new TableCell();
            CheckBoxList checkBoxList = new CheckBoxList();
            checkBoxList.ID = attributeManagement.ldap;
            if (none != attributeManagement.options[0])
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Check Box Option", attributeManagement.options.ToString());
                foreach (string option in attributeManagement.options)
                    checkBoxList.Items.Add(option);
            }
            checkBoxTableRowCell.Controls.Add(checkBoxList);
            if (attributeValue.ContainsKey(attributeManagement.ldap))
            {
                // Setting SelectedIndex clears other selections, so at most one box starts
                // checked: the first option equal to the stored value.
                for (int index = 0; index < checkBoxList.Items.Count; index++)
                    if (attributeValue[attributeManagement.ldap].ToString() == checkBoxList.Items[index].ToString())
                    {
                        checkBoxList.SelectedIndex = index;
                        break;
                    }
            }
            else
                checkBoxList.SelectedIndex = 0;
            if (attributeManagement.editable == false)
            {
                // Non-editable lists are disabled; ReadDataFromUI skips them anyway.
                checkBoxList.Enabled = false;
            }
            checkBoxTableRowCell.Controls.Add(checkBoxList);
            if (attributeManagement.mandatory)
            {
                RequiredFieldValidator requireValidator = new RequiredFieldValidator(); // Required field validator
                requireValidator.ErrorMessage = string.Format("{0} is required", attributeManagement.displayName);
                requireValidator.Text = "*";
                requireValidator.ValidationGroup = validateGroup;
                requireValidator.ControlToValidate = checkBoxList.ID;
                checkBoxTableRowCell.Controls.Add(requireValidator);
            }
            checkBoxTableRow.Cells.Add(checkBoxTableRowCell);
            checkBoxTable.Rows.Add(checkBoxTableRow);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return checkBoxTable;
        }
        /// <summary>
        /// Compares the changed attributes.
        /// </summary>
        /// <param name="initVals">The init vals.</param>
        /// <param name="newVals">The new vals.</param>
        /// <returns></returns>
        private Dictionary<string, object> CompareChangedAttributes(Dictionary<string, object> initVals, Dictionary<string, object> newVals)
        {
            // Builds the set to write: keys absent from the initial values are always included,
            // and existing keys only when the value differs by object Equals. For example initial
            // {title:"A", dept:"X"} and new {title:"B", dept:"X"} give {title:"B"}.
            Dictionary<string, object> WriteAttributeValues = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> item in newVals)
            {
                if (!initVals.ContainsKey(item.Key))
                {
                    WriteAttributeValues[item.Key] = item.Value;
                }
                else
                {
                    // Strings compare by content, while byte arrays compare by reference.
                    if (!object.Equals(item.Value, initVals[item.Key]) && initVals.ContainsKey(item.Key))
                    {
                        WriteAttributeValues[item.Key] = item.Value;


                    }
                }

            }
            return WriteAttributeValues;
        }
        #endregion TabStrip

        #region Event

        #region Save

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Clears the previous panel style; the success or failure branch below sets a new one.
            this.panelResult.CssClass = "";
            // To write, to get write value from UI
            if (Session["NewSelfUpdateManagement"] != null && Session["ScopeDN"] != null) // To avoid null refference exception during delegation
            {
                NewSelfUpdateManagement selfUpdateManagement = (NewSelfUpdateManagement)Session["NewSelfUpdateManagement"];
                IUserManagement userManagementManager = (IUserManagement)Session["UserManagementInterface"];
                // The controls found here exist because PageViewCreated rebuilt them earlier in
                // this request.
                Dictionary<string, object> writeAttributeValues = ReadDataFromUI(selfUpdateManagement); // Reading data from UI
                Dictionary<string, object> initialValues = (Dictionary<string, object>)Session["selfupdateattributevalues"];
                if (writeAttributeValues != null)
                {
                    // Only new or changed attributes are sent, so untouched values are not
                    // rewritten.
                    Dictionary<string, object> WriteAttributeValues = CompareChangedAttributes(initialValues, writeAttributeValues);
                    try
                    {
                        SelfServicePolicySettings policySettings = (SelfServicePolicySettings)Session["SelfServicePolicySettings"];
                        // The policy name, or an empty string when no policy is in session, is
                        // passed along with the layout and the client's IP address.
                        string xml = policySettings == null ? string.Empty : policySettings.policyName;
                        userManagementManager.SetUsersAllData(Session["UserName"].ToString(),
                            Session["ScopeDN"].ToString(), Session["UserName"].ToString(), xml, selfUpdateManagement.layout,
                            Request.UserHostAddress, WriteAttributeValues);
                        IUserManagement userManagement = (IUserManagement)Session["UserManagementInterface"];
                        NewSelfUpdateManagement selfUpdateManagementnew = (NewSelfUpdateManagement)Session["NewSelfUpdateManagement"];
                        string xmlnew = NewSelfUpdateManagement.GetXElementFromClass(selfUpdateManagementnew);
                        // Values are re-fetched after writing so the cache, and the next save's
                        // comparison, reflect what is now stored.
                        Dictionary<string, object> attributeValue = userManagement.GetUsersSelfUpdateValues(Session["UserName"].ToString(),
                            Session["ScopeDN"].ToString(), Session["UserName"].ToString(), xmlnew);
                        Session["selfupdateattributevalues"] = attributeValue;
                        this.panelResult.Visible = true;
                        panelResult.CssClass = "Success";
                        this.lbResult.Text = this.GetLocalResourceObject("lbSelfUpdateSaveResult").ToString();
                    }
                    catch (System.UnauthorizedAccessException ep)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ep);
                        this.lbResult.Text = this.GetLocalResourceObject("lbInValidSelfUpdateSaveResult").ToString();
                        this.panelResult.Visible = true;
                    }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Reads the data from UI.
        /// </summary>
        /// <param name="selfUpdateManagement">The self update management.</param>
        /// <returns></returns>
        private Dictionary<string, object> ReadDataFromUI(NewSelfUpdateManagement selfUpdateManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<string, object> writeAttributeValues = new Dictionary<string, object>();
            foreach (NewTabManagement tabManagement in selfUpdateManagement.tabManagements)
            {
                foreach (NewGroupManagement groupManagement in tabManagement.groupManagement)
                {
                    foreach (NewAttributeManagement attributeManagement in groupManagement.attributeManagement)
                    {
                        // The value is read for every attribute, but only editable ones are kept.
                        object attributeValue = GetUserEnteredValue(attributeManagement);
                        if (attributeManagement.editable) // Reads only edited attributes
                            writeAttributeValues.Add(attributeManagement.ldap, attributeValue);
                    }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(writeAttributeValues.Count);
            return writeAttributeValues;
        }

        /// <summary>
        /// Gets the user entered value.
        /// </summary>
        /// <param name="attributeManagement">The attribute management.</param>
        /// <returns></returns>
        private object GetUserEnteredValue(NewAttributeManagement attributeManagement)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(attributeManagement.ldap);
            // Defaults to an empty string, which is what is returned when no control with this ID
            // exists or no branch below applies.
            object lstAttributes = string.Empty;
            IUserManagement userManagementBase = (IUserManagement)Session["UserManagementInterface"];
            // Relies on every generated control having its attribute's ldap name as its ID.
            Control control = mpSelfUpdate.FindControl(attributeManagement.ldap); // Locating current cotrol
            if (control != null)
                if (attributeManagement.format == NewFormat.Textbox || attributeManagement.format == NewFormat.Multilinetextbox)
                {
                    TextBox writeTextBox = (TextBox)control;
                    lstAttributes = writeTextBox.Text;
                }
                else
                    if (attributeManagement.format == NewFormat.Usersearchbox)
                {
                    TextBox status = (TextBox)control;
                    // A search box with no GUID saves an empty string; otherwise the GUID is
                    // converted to the user's distinguished name.
                    if (string.IsNullOrEmpty(status.Attributes["guid"]))
                        lstAttributes = string.Empty;
                    else
                        lstAttributes = userManagementBase.GetDNFromGuid(status.Attributes["guid"]);
                }
                else
                {
                    if (attributeManagement.format == NewFormat.Photo)
                    {
                        // The photo comes from session, not from the image control, and is null
                        // when nothing has been stored or uploaded.
                        byte[] lstPhoto = (byte[])Session["photoServerFile"];
                        lstAttributes = lstPhoto;
                    }
                    else
                        if (control is DropDownList)
                    {
                        DropDownList dropDown = (DropDownList)control;
                        // Index 0 is the placeholder, so it leaves the empty-string default in
                        // place.
                        if (dropDown.SelectedIndex > 0)
                            lstAttributes = dropDown.SelectedValue;
                    }
                    else
                        if (control is RadioButtonList)
                    {
                        RadioButtonList radioButtonList = (RadioButtonList)control;
                        // An empty string when no radio option is selected.
                        lstAttributes = radioButtonList.SelectedValue;
                    }
                    else
                            if (control is CheckBoxList)
                    {
                        CheckBoxList checkBoxlist = (CheckBoxList)control;
                        // SelectedValue returns only the first checked item, so a single value is
                        // saved even if several boxes are checked.
                        lstAttributes = checkBoxlist.SelectedValue;
                    }
                }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(lstAttributes);
            return lstAttributes;
        }
        #endregion Save

        #region SearchClick

        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // hidAttribute was set by searchButton_Click to identify the box this popup is
            // filling.
            Control textboxControl = mpSelfUpdate.FindControl(hidAttribute.Value);
            IUserManagement userManagementBase = (IUserManagement)Session["UserManagementInterface"];
            if (textboxControl != null)
            {
                TextBox writeTextBox = (TextBox)textboxControl;
                // When nothing was chosen in the search control the box keeps its previous text
                // and GUID.
                if (ucManager.GetSeletedObject != null)
                {
                    writeTextBox.Text = ucManager.GetSeletedObject.Text;
                    // The GUID is resolved from the chosen account name and stored on the box,
                    // because GetUserEnteredValue saves from the GUID, not the text.
                    writeTextBox.Attributes["guid"] = userManagementBase.GetGuidFromSamAccountName(writeTextBox.Text, Session["ScopeDN"].ToString());
                }
            }
            // The popup closes whether or not a choice was made.
            mpeSearchBox.Hide();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        /// <summary>
        /// Rad-Ajax-Controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            // Shows posted file bytes in an image on the master page much like ImportFile, but the
            // target is always the control with ID "RadUploadData" and the bytes are not kept in
            // session, so a save does not use them.
            Control master = this.Master.FindControl("ContentPlaceHolder1"); // To import image
            Control control = master.FindControl("Fileupload1");
            Control control1 = master.FindControl("RadUploadData");
            FileUpload fileUploadControl = (FileUpload)control;
            string proparty = fileUploadControl.Attributes["value"];
            RadBinaryImage radBinayImage = (RadBinaryImage)control1;
            // The image displays whatever bytes were posted with this request.
            radBinayImage.DataValue = fileUploadControl.FileBytes;
            radBinayImage.DataBind();
        }
        #endregion SearchClick

        #endregion Event
    }

    #endregion SelfUpdate
}
