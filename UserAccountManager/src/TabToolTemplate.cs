/*
 * Builds the content of a Telerik toolbar tab. InstantiateIn lays out a one-row table with a title
 * label, a close image button and a home image button, and each button's client click calls a page
 * script function with the tab name. The name is held in an instance field that the
 * constructor sets, so each instance keeps its own. When the label data-binds, its text is replaced
 * by the Text of the RadToolBarButton that contains it.
 */
using System;
using System.Web;
using UserPasswordSelfServiceInterface;
using System.Resources;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using Telerik.Web.UI;

namespace UserAccountManager
{
    #region Tab Toolbar Template

    /// <summary>
    /// Holding the custom tab toolbar toolbar properties.
    /// </summary>
    public class TabToolTemplate : ITemplate
    {
        /// <summary>
        /// Each instance holds its own value, set by its constructor.
        /// </summary>
        private string tabName;

        /// <summary>
        /// Custom tab creation.
        /// </summary>
        /// <param name="container"></param>
        public void InstantiateIn(Control container)
        {
            Table table = new Table();
            TableRow row = new TableRow();
            TableCell cell = new TableCell();
            TableCell cell1 = new TableCell();
            TableCell cell2 = new TableCell();

            // With a null or empty name nothing is added to the container, so the tab has no
            // content.
            if (!string.IsNullOrEmpty(tabName))
            {               
                Label lbl = new Label();
                lbl.Text = tabName;
                // Control IDs are built from the name: "Users" gives TabUsers and DeleteTabUsers.
                // Tabs in one naming container therefore need distinct names.
                lbl.ID = "Tab" + tabName;
                lbl.DataBinding += new EventHandler(label_DataBinding);

                ImageButton imgBtnClose = new ImageButton();
                imgBtnClose.ImageUrl = "App_Themes/Default/img/close.png";
                imgBtnClose.ID = "DeleteTab" + tabName;
                // Cancels the browser's default mouse-down handling on the button.
                imgBtnClose.Attributes.Add("OnMouseDown", "return false;");
                // With "Users" the script becomes return tabStripOnClientTabClosing('Users'). A
                // false result cancels the button's postback.
                imgBtnClose.OnClientClick = "return tabStripOnClientTabClosing('" + HttpUtility.JavaScriptStringEncode(tabName) + "')";
                //Wrapping up the final ouput.
                cell.Controls.Add(lbl);
                cell1.Controls.Add(imgBtnClose);
                ImageButton imgBtnHome = new ImageButton();
                imgBtnHome.ImageUrl = "App_Themes/Default/img/home.png";
                imgBtnHome.Attributes.Add("OnMouseDown", "return false;");
                imgBtnHome.OnClientClick = "return tabClickListener('" + HttpUtility.JavaScriptStringEncode(tabName) + "')";
                cell2.Controls.Add(imgBtnHome);
                // Cells are added in the order title, close, home.
                row.Cells.Add(cell);
                row.Cells.Add(cell1);
                row.Cells.Add(cell2);
               
                table.Rows.Add(row);
                container.Controls.Add(table);
            }
        }

        /// <summary>
        /// Method to define label in toolbar template
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void label_DataBinding(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            // The cast throws if the label's binding container is not a RadToolBarButton.
            RadToolBarButton hyperLink = (RadToolBarButton)label.BindingContainer;
            string text = (string)DataBinder.Eval(hyperLink, "Text");
            // Replaces the tab name set when the control was created with the bound button's Text.
            label.Text = text;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public TabToolTemplate()
        {
            tabName = "Users";
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="tabText"></param>
        public TabToolTemplate(string tabText)
        {
            // Sets the name for this instance.
            tabName = tabText;
        }
    }

    #endregion
}
