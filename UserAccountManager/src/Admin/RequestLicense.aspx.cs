/*
 * Lets staff build a licence request in a grid of feature rows, check each edit and download the
 * result as an XML file. The feature table lives in ViewState under "LicenseFeatures":
 * rgFeatures_NeedDataSource creates it with three default rows on first load and reloads it on
 * postbacks. rgFeatures_ItemCommand changes it on update, insert and delete. btnRequest_Click
 * turns it into LicenseSettings, writes the XML next to the page, streams it to the browser and
 * deletes it. Any row edit must pass CheckValid before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ElreVan.ObjectEvents;
using System.Data;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using UserPasswordSelfServiceInterface;
using System.IO;
using Telerik.Web.UI;
using UserPasswordSelfServiceCommon;

namespace UserAccountManager.Admin
{
    public partial class RequestLicense : Basic
    {
        

        protected void Page_Load(object sender, EventArgs e)
        {
            // Domain and machine labels are filled only on the first request; view state keeps
            // their text, and btnRequest_Click later reads it.
            if (!Page.IsPostBack)
            {
                IUserManagement oManagement = (IUserManagement)Session[SessionKey.UserManagement];


                lblDomain.Text = oManagement.GetInstalledDomain();
                lblMachine.Text = oManagement.GetInstalledMachine();

                pnlResult.Visible = false;
            }

            // Cleared on every request, so an error message shows only in the response that set
            // it.
            lblErrorMessage.Text = string.Empty;
        }

        protected void rgFeatures_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            // Columns added without a type hold strings, so the DateTime values below are stored
            // as text and parsed back in btnRequest_Click.
            DataTable dt = new DataTable();

            // Only the first load seeds the defaults: three features, count 10, valid from now for
            // one year. Every later bind reuses the edited table from ViewState.
            if (!Page.IsPostBack)
            {
                dt.Columns.Add("Active");
                dt.Columns.Add("Feature");
                dt.Columns.Add("NoOfLics");
                dt.Columns.Add("ValidFrom");
                dt.Columns.Add("ValidTo");


                dt.Rows.Add("true",LicenseFeatureTypes.Resource_Editor,"10",DateTime.Now,DateTime.Now.AddYears(1));
                dt.Rows.Add("true", LicenseFeatureTypes.User_Self_Service, "10", DateTime.Now, DateTime.Now.AddYears(1));
                dt.Rows.Add("true", LicenseFeatureTypes.UserSelfServiceAdmin, "10", DateTime.Now, DateTime.Now.AddYears(1));


                ViewState["LicenseFeatures"] = dt;
            }
            else
            {
                dt = (DataTable)ViewState["LicenseFeatures"];
            }

            rgFeatures.DataSource = dt;
        }

        /// <summary>
        /// Returns every LicenseFeatureTypes name in enum value order. btnRequest_Click parses
        /// these same names back with Enum.Parse.
        /// </summary>
        public List<string> GetAllFeatures()
        {
            List<string> _resList = new List<string>();

            foreach (object enumValue in Enum.GetValues(typeof(LicenseFeatureTypes)))
            {
                _resList.Add(enumValue.ToString());
            }

            return _resList;
        }

        protected void rgFeatures_ItemCommand(object sender, GridCommandEventArgs e)
        {
            string resultString = string.Empty;

            // Each branch treats the grid item index as the row position in the ViewState table,
            // so grid order must match table order.
            if (e.CommandName.Equals("Update", StringComparison.InvariantCultureIgnoreCase))
            {
                GridEditableItem item = e.Item as GridEditableItem;
                DataTable dt = (DataTable)ViewState["LicenseFeatures"];

                // Stores the editor in the ceError field rather than a local, so the editor stays
                // reachable after this branch returns.
                ceError = item.EditManager.GetColumnEditor("error") as GridTextBoxColumnEditor;

                GridDropDownListColumnEditor ceFeature = item.EditManager.GetColumnEditor("Feature") as GridDropDownListColumnEditor;

                GridDateTimeColumnEditor ceValidTo = item.EditManager.GetColumnEditor("ValidTo") as GridDateTimeColumnEditor;
                GridDateTimeColumnEditor ceValidFrom = item.EditManager.GetColumnEditor("ValidFrom") as GridDateTimeColumnEditor;
                GridTextBoxColumnEditor ceNoOfLic = item.EditManager.GetColumnEditor("NoOfLics") as GridTextBoxColumnEditor;


                resultString = CheckValid(ceValidFrom, ceValidTo, ceNoOfLic);

                // When validation fails, the message shows in the error cell and the command is
                // cancelled, so the row stays in edit mode and the table is left unchanged.
                if (!string.IsNullOrEmpty(resultString))
                {
                    ceError.Text = resultString;

                    AlterErrorTextBoxVisibility(item);

                    (item["error"].Controls[0] as TextBox).TextMode = TextBoxMode.MultiLine;
                    e.Canceled = true;
                    return;
                }


                // Rows written back here are always marked active, whatever they held before.
                dt.Rows[e.Item.ItemIndex]["Active"] = "true";
                dt.Rows[e.Item.ItemIndex]["Feature"] = ceFeature.ComboBoxControl.Text;
                dt.Rows[e.Item.ItemIndex]["ValidFrom"] = ceValidFrom.PickerControl.SelectedDate;
                dt.Rows[e.Item.ItemIndex]["ValidTo"] = ceValidTo.PickerControl.SelectedDate;
                dt.Rows[e.Item.ItemIndex]["NoOfLics"] = ceNoOfLic.TextBoxControl.Text;

                // Stored again so the next NeedDataSource and later commands see the change.
                ViewState["LicenseFeatures"] = dt;


                item.Edit = false;
                rgFeatures.DataSource = dt;
                rgFeatures.DataBind();
            }


            if (e.CommandName.Equals("PerformInsert", StringComparison.InvariantCultureIgnoreCase))
            {
                GridEditableItem item = e.Item as GridEditableItem;

                DataTable dt = (DataTable)ViewState["LicenseFeatures"];
                // NewRow only creates a detached row with the table's columns; it joins the table
                // only at dt.Rows.Add below.
                DataRow row = dt.NewRow();

                ceError = item.EditManager.GetColumnEditor("error") as GridTextBoxColumnEditor;

                GridDropDownListColumnEditor ceFeature = item.EditManager.GetColumnEditor("Feature") as GridDropDownListColumnEditor;

                GridDateTimeColumnEditor ceValidTo = item.EditManager.GetColumnEditor("ValidTo") as GridDateTimeColumnEditor;
                GridDateTimeColumnEditor ceValidFrom = item.EditManager.GetColumnEditor("ValidFrom") as GridDateTimeColumnEditor;
                GridTextBoxColumnEditor ceNoOfLic = item.EditManager.GetColumnEditor("NoOfLics") as GridTextBoxColumnEditor;

                resultString = CheckValid(ceValidFrom, ceValidTo, ceNoOfLic);

                if (!string.IsNullOrEmpty(resultString))
                {
                    ceError.Text = resultString;

                    AlterErrorTextBoxVisibility(item);

                    (item["error"].Controls[0] as TextBox).TextMode = TextBoxMode.MultiLine;
                    (item["ValidTo"].Controls[0] as TextBox).Height = Unit.Parse("100px");
                    e.Canceled = true;
                    return;
                }



                

                row["Active"] = "true";
                row["Feature"] = ceFeature.ComboBoxControl.Text;
                row["ValidFrom"] = ceValidFrom.PickerControl.SelectedDate;
                row["ValidTo"] = ceValidTo.PickerControl.SelectedDate;
                row["NoOfLics"] = ceNoOfLic.TextBoxControl.Text;

                dt.Rows.Add(row);
                ViewState["LicenseFeatures"] = dt;


                item.Edit = false;
                rgFeatures.DataSource = dt;
                rgFeatures.DataBind();
            }

            // Case-sensitive, unlike the other two command checks. Removing the row from the
            // ViewState table means the next NeedDataSource rebinds without it.
            if (e.CommandName.Equals("Delete"))
            {
                DataTable dt = (DataTable)ViewState["LicenseFeatures"];
                dt.Rows.RemoveAt(e.Item.ItemIndex);
                ViewState["LicenseFeatures"] = dt;
            }
        }

        /// <summary>
        /// Runs three checks in order, each overwriting the message, so only the last failing check
        /// is returned. For example, a count of "abc" plus a missing date gives the date message.
        /// An empty result means valid.
        /// </summary>
        private string CheckValid(GridDateTimeColumnEditor gtFrom, GridDateTimeColumnEditor gtTo, GridTextBoxColumnEditor gtNoOfLic)
        {
            string _result = string.Empty;

            // && binds tighter than ||, so the count fails if empty, or if it is neither
            // "unlimited" (any case) nor digits only. "12" and "Unlimited" pass; "-3" and "1.5"
            // fail.
            if (string.IsNullOrEmpty(gtNoOfLic.Text) || !gtNoOfLic.Text.ToLowerInvariant().Equals("unlimited") && !Regex.IsMatch(gtNoOfLic.Text, @"^\d+$"))
            {
                _result = GetLocalResourceObject("Msg_WrongNoOfLicense").ToString();
            }

            if (!gtFrom.PickerControl.SelectedDate.HasValue || !gtTo.PickerControl.SelectedDate.HasValue)
            {
                _result = GetLocalResourceObject("Msg_EnterValidFromToDates").ToString();
            }

            // If either date is missing, the nullable comparison is false, so this check adds
            // nothing beyond the missing-date message.
            if (gtFrom.PickerControl.SelectedDate > gtTo.PickerControl.SelectedDate)
            {
                _result = GetLocalResourceObject("Msg_WrongDates").ToString();
            }

            return _result;
        }

        protected void btnRequest_Click(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)ViewState["LicenseFeatures"];

            LicenseSettings oLicSettings = new LicenseSettings();
            oLicSettings.DomainName = lblDomain.Text;
            oLicSettings.MachineName = lblMachine.Text;

            List<LicenseFeatureParameters> _lstLicFeat = new List<LicenseFeatureParameters>();

            // Every row becomes an enabled feature. Enum.Parse ignores case but throws if the
            // stored feature text is not a LicenseFeatureTypes name.
            foreach (DataRow dr in dt.Rows)
            {
                LicenseFeatureParameters oLicFeat = new LicenseFeatureParameters();

                oLicFeat.Enabled = true;
                oLicFeat.LicFeatureType = (LicenseFeatureTypes)Enum.Parse(typeof(LicenseFeatureTypes), dr["Feature"].ToString(),true);
                oLicFeat.NoOfLics = dr["NoOfLics"].ToString();
                // Round-trips the string form stored in the DataTable, parsed with the current
                // culture.
                oLicFeat.ValidFrom = DateTime.Parse(dr["ValidFrom"].ToString());
                oLicFeat.ValidUntil = DateTime.Parse(dr["ValidTo"].ToString());

                _lstLicFeat.Add(oLicFeat);
            }

            oLicSettings.LicDetails = _lstLicFeat;

            string xml = oLicSettings.GetStringFromClass();

            string filename = Path.Combine(Path.GetDirectoryName(Request.PhysicalPath), "LoginMan_RequestLic.xml");

            // Parsing first means the serialized string must be well-formed XML; Parse throws
            // otherwise. Saving through XElement writes it as an XML document.
            XElement xelement = XElement.Parse(xml);
            xelement.Save(filename);

            FileInfo oFile = new FileInfo(filename);


            // This check comes after the file is written; with no rows, only the message is shown
            // and nothing is downloaded.
            if (dt.Rows.Count == 0)
            {
                pnlResult.Visible = true;
                lblErrorMessage.Text = GetLocalResourceObject("Msg_NoLicensetoRequest").ToString();

                return;
            }

            if (oFile.Exists)
            {
                // Replaces the page output with the file as an attachment, using the file's name
                // and byte length as headers.
                Response.ClearContent();

                Response.AddHeader("Content-Disposition", "attachment; filename=" + oFile.Name);

                Response.AddHeader("Content-Length", oFile.Length.ToString());
                Response.ContentType = "some/thing";

                // Flush sends the content before Close ends the response, so the file can be
                // deleted straight after.
                Response.TransmitFile(oFile.FullName);
                Response.Flush();
                Response.Close();

                if (File.Exists(oFile.FullName))
                    File.Delete(oFile.FullName);
            }
        }

        protected void rgFeatures_ItemDataBound(object sender, GridItemEventArgs e)
        {
            // Applies only to rows open for editing or inserting.
            if (e.Item is GridEditableItem && e.Item.IsInEditMode)
            {
                GridEditableItem item = e.Item as GridEditableItem;

                RadDatePicker rdPicker = (RadDatePicker)item["ValidFrom"].Controls[0];
                // Stops a start date before today from being picked in the editor; the default
                // rows start at the current time.
                rdPicker.MinDate = DateTime.Today;

                AlterErrorTextBoxVisibility(item);
            }
        }

        /// <summary>
        /// Removes the first control of the row that holds the error cell, then spans the error
        /// cell over two columns so it fills that space. Called on each edit bind and again after a
        /// failed check. It also makes the licence count box read-only in the edit form.
        /// </summary>
        private void AlterErrorTextBoxVisibility(GridEditableItem editableItem)
        {
            editableItem["error"].Parent.Controls.RemoveAt(0);
            editableItem["error"].ColumnSpan = 2;
            (editableItem["NoOfLics"].Controls[0] as TextBox).ReadOnly = true;
        }
    }
}
