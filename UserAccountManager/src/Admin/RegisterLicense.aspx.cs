/*
 * Reads an uploaded license XML, previews its features in a grid through an AJAX request, and
 * registers it when the button is clicked. Page_Load fills the domain and machine labels from the
 * IUserManagement object in session. The AJAX handler and the click handler each parse the first
 * uploaded file again, so the upload must still be present when Register is pressed.
 */
using System;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Telerik.Web.UI;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace UserAccountManager.Admin
{
    public partial class RegisterLicense : Basic
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Binding an empty table on first load lets the grid render with no rows before
                // any license is previewed.
                rgFeatures.DataSource = new System.Data.DataTable();
                rgFeatures.DataBind();
                IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                lblDomain.Text = userManagement.GetInstalledDomain();
                lblMachine.Text = userManagement.GetInstalledMachine();
                pnlResult.Visible = false;
                lblResult.Text = string.Empty;
            }
        }

        protected void rauLicenseFile_FileUploaded(object sender, FileUploadedEventArgs e)
        {
        }

        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            ServiceCodes serviceCode;
            // The client sends the argument string, and the comparison ignores case, so "clear"
            // also resets the grid; any argument that matches neither branch does nothing.
            if (e.Argument.Equals("Clear", StringComparison.InvariantCultureIgnoreCase))
            {
                rgFeatures.DataSource = new System.Data.DataTable();
                rgFeatures.DataBind();
            }
            else if (e.Argument.Equals("UploadLicenseFile", StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    if (rauLicenseFile.UploadedFiles.Count > 0)
                    {
                        // Prohibiting DTDs and setting a null resolver stops the reader from
                        // processing document type declarations or fetching external entities; a
                        // malformed file throws and falls into the catch below.
                        XElement xLicenseRequest = XElement.Load(XmlReader.Create(new StreamReader(rauLicenseFile.UploadedFiles[0].InputStream),
                            new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));

                        IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                        LicenseSettings ls = userManagement.GetStatusUpdatedLicense(xLicenseRequest.ToString(), out serviceCode);
                        // LicenseNotApplicable (no licence file) is turned into an exception so the
                        // catch shows the invalid-file message; any other code binds the settings.
                        if (serviceCode == ServiceCodes.LicenseNotApplicable) throw new Exception("License not registered.");

                        rgFeatures.DataSource = GetDataSourceFromLicense(ls);
                        rgFeatures.DataBind();
                    }
                }
                catch (Exception)
                {
                    pnlResult.Visible = true;
                    // Clearing the uploads also means a later Register click takes the
                    // FileNotUploaded branch.
                    rauLicenseFile.UploadedFiles.Clear();
                    lblResult.Text = GetLocalResourceObject("InvalidLicenseFile").ToString();
                    btnRegister.Enabled = false;
                }
            }
        }

        protected void btnRegister_Click(object sender, EventArgs e)
        {
            if (rauLicenseFile.UploadedFiles.Count > 0)
            {
                try
                {
                    XElement xLicenseRequest = XElement.Load(XmlReader.Create(new StreamReader(rauLicenseFile.UploadedFiles[0].InputStream),
                        new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                    IUserManagement userManagement = (IUserManagement)Session["userManagementInterface"];
                    ServiceCodes serviceCode;
                    userManagement.RegisterLicense(xLicenseRequest.ToString(), out serviceCode);
                    if (serviceCode == ServiceCodes.Success)
                    {
                        ServiceCodes licenseCode;
                        // Only after a successful registration are the license check result and
                        // its code cached in session, before the client script refreshes the
                        // master page.
                        Session["JMSEDirSyncLicense"] = userManagement.CheckLicense(out licenseCode);
                        Session["JMSEDirSyncLicenseServiceCode"] = licenseCode;
                        RadAjaxManager1.ResponseScripts.Add("RefreshMasterPage();");
                    }
                    else
                    {
                        pnlResult.Visible = true;
                        // The name of the failing service code is the resource key, so a code with
                        // no matching entry makes ToString throw on the null lookup, and the catch
                        // then shows the invalid-file message instead.
                        lblResult.Text = GetGlobalResourceObject("UserPasswordSelfService", serviceCode.ToString()).ToString();
                    }
                }
                catch (Exception)
                {
                    pnlResult.Visible = true;
                    rauLicenseFile.UploadedFiles.Clear();
                    lblResult.Text = GetLocalResourceObject("InvalidLicenseFile").ToString();
                    btnRegister.Enabled = false;
                }
            }
            else
            {
                pnlResult.Visible = true;
                lblResult.Text = GetGlobalResourceObject("UserPasswordSelfService", "FileNotUploaded").ToString();
            }
        }
    }
}
