/*
 * Lets an admin pick built-in security questions from a grid and the languages to offer them in,
 * then stores the result in session. On first load the grid is bound to the questions parsed from
 * IUserManagement's built-in XML. Language boxes whose text is already in the session's
 * AvailableLanguages list are checked. On OK, the selected question IDs and language values become
 * a DataTable and blank cells get defaults. The session language list is then extended, the table
 * is saved as availableQuestionsDT, and a close call is sent to the parent window's script.
 */
#region NameSpaces
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using System.Collections;

using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using System.Data.SqlClient;
using ElreVan.Utilities;
#endregion

namespace UserAccountManager.Admin
{
    public partial class BuiltInQuestions : System.Web.UI.UserControl
    {
        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on first load keeps the grid selection and the checkbox state across
            // the OK postback.
            if (!this.Page.IsPostBack)
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            IUserManagement _iUserManagement = (IUserManagement)Session[Constants.AUTHENTICATION_SERVICE_INSTANCE];
            this.RadGrid1.DataSource = AddViewQuestionsUtility.GetBuiltInQuestions(_iUserManagement.GetBuiltInQuestionsXML());
            this.RadGrid1.DataBind();
            IList<string> langMenus = (List<string>)Session["AvailableLanguages"];
            if (null != langMenus)
            {
                foreach (ListItem item in this.cblLangBuiltInQns.Items)
                {
                    if (langMenus.Contains(item.Text))
                    {
                        item.Selected = true;
                    }
                }
            }
        }

        protected void btBuiltInOk_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            try
            {
                IUserManagement _iUserManagement = (IUserManagement)Session[Constants.AUTHENTICATION_SERVICE_INSTANCE];
                string queryTranslatedString = string.Empty;

                // GetSelectedBuiltInLanguages returns the checked items' values and also adds
                // their texts to the session language list, so this call already changes session
                // state.
                DataTable configQestnDT = AddViewQuestionsUtility.ConvertSelectedQnsAsDataTable(_iUserManagement.GetBuiltInQuestionsXML(), GetSelectedBuiltInQuestions(), GetSelectedBuiltInLanguages());

                AddViewQuestionsUtility.ChangeCultureToLanguage(configQestnDT);
                // The standard question table has no QuestionID column for the default ID below.
                if (!configQestnDT.Columns.Contains("QuestionID"))
                    configQestnDT.Columns.Add("QuestionID");
                foreach (DataRow row in configQestnDT.Rows)
                {
                    // A DBNull cell also prints as empty, so a blank or null answer length becomes
                    // 3 and a blank ID becomes "1001".
                    if (string.IsNullOrEmpty(row["MinAnswerLength"].ToString()))
                        row["MinAnswerLength"] = 3;
                    if (string.IsNullOrEmpty(row["QuestionID"].ToString()))
                        row["QuestionID"] = "1001";
                }
                object availableLanguageArray = Session["AvailableLanguages"];
                if (availableLanguageArray != null)
                {
                    IList<string> availableLanguages = (List<string>)availableLanguageArray;
                    foreach (string culture in GetSelectedBuiltInLanguages())
                    {
                        // Selected values are treated as cultures: each one with an entry in
                        // CultureToLanguageMapping adds its mapped language name once, skipping
                        // names already listed.
                        if (AddViewQuestionsUtility.CultureToLanguageMapping.ContainsKey(culture) && !availableLanguages.Contains(AddViewQuestionsUtility.CultureToLanguageMapping[culture]))
                            availableLanguages.Add(AddViewQuestionsUtility.CultureToLanguageMapping[culture]);
                    }
                    Session["AvailableLanguages"] = availableLanguages;
                }

                // The table replaces any earlier selection held under this key for the rest of the
                // session.
                Session["availableQuestionsDT"] = configQestnDT;

                if (Constants.isDebugEnabled) Tracer.LogExit();
                // Complete the client side function call with selected Languages from the Checkboxlist
                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add(@"Parent.CloseBuiltInQuestionWindowJS('" + queryTranslatedString + @"');");
            }
            catch (Exception)
            {
                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add(@"alert('The selected questions could not be saved. Please try again.');");
            }
        }

        private List<string> GetSelectedBuiltInQuestions()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            List<string> builtInQuestions = new List<string>();
            // Reads the text of the ID cell in each selected grid row, so the grid must define a
            // column whose unique name is ID.
            foreach (GridDataItem item in this.RadGrid1.SelectedItems)
            {
                builtInQuestions.Add(item["ID"].Text);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(builtInQuestions.Count);
            return builtInQuestions;
        }

        /// <summary>
        /// Collects the values of the unchecked language boxes.
        /// </summary>
        private List<string> GetUnselectedBuiltInLanguages()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            List<string> builtInLanguages = new List<string>();
            foreach (ListItem item in this.cblLangBuiltInQns.Items)
            {
                if (!item.Selected)
                    builtInLanguages.Add(item.Value);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(builtInLanguages.Count);
            return builtInLanguages;
        }

        private List<string> GetSelectedBuiltInLanguages()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            List<string> builtInLanguages = new List<string>();
            List<string> availableLanguages = (List<string>)Session["AvailableLanguages"];

            foreach (ListItem item in this.cblLangBuiltInQns.Items)
            {
                if (item.Selected)
                {
                    builtInLanguages.Add(item.Value);
                    // The list is the object held in session, so adding to it here updates the
                    // session in place. When no list is in session, nothing is added and the key
                    // stays null.
                    if (availableLanguages != null && !availableLanguages.Contains(item.Text))
                        availableLanguages.Add(item.Text);
                }
            }
            Session["AvailableLanguages"] = availableLanguages;
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return builtInLanguages;
        }
        #endregion
    }
}
