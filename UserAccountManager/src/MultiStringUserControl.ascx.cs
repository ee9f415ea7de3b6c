/*
 * Edits a list of strings held in a Telerik list box, exchanged with the host page as one
 * semicolon-joined string through SetValues and GetValues. Add and Edit open the same modal popup
 * on one shared text box. A hidden field records which button opened it, so the OK handler knows
 * whether to append a new item or overwrite the selected one. Remove deletes the selected item at
 * once, and IsEnabled switches every editing control together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using Telerik.Web.UI;

namespace UserAccountManager
{
    public partial class MultiStringUserControl : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Starts an add: the text box is emptied so a value from an earlier edit is not offered
        /// again, and the mode flag is set before the popup shows because btnOK_Click reads it on
        /// the next postback.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            //Clear out the textbox
            tbValToAdd.Text = string.Empty;
            hidAddOrEdit.Value = "ADD";

            mpeAddVal.Show();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(this.lbVals.SelectedValue);

            // With nothing selected the popup is not shown and the mode flag keeps its last value.
            if(lbVals.SelectedItem != null)
            {
                hidAddOrEdit.Value = "EDIT";
                tbValToAdd.Text = this.lbVals.SelectedValue;

                mpeAddVal.Show();
            }
            
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        
        /// <summary>
        /// Only item values are joined, not display texts: items x and y give "x;y", and an empty
        /// list gives an empty string.
        /// </summary>
        public string GetValues()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            string values = string.Empty;
            List<string> tempListOfValues = new List<string>();

            //Build a list with all values from the List box control
            foreach (RadListBoxItem item in lbVals.Items)
            {
                tempListOfValues.Add(item.Value);
            }

            values = string.Join(";", tempListOfValues.ToArray());

            if (Constants.isDebugEnabled)
                Tracer.LogExit(values);

            return values;
        }

        public void SetValues(string vals)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(vals);

            this.lbVals.Items.Clear();

            // Empty segments are skipped, so "a;;b;" loads two items, a and b, and a null or empty
            // input leaves the list empty; a value containing a semicolon comes back from
            // GetValues as two values.
            if (!string.IsNullOrEmpty(vals))
            {
                foreach (string item in vals.Split(';'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        this.lbVals.Items.Add(new RadListBoxItem(item));
                    }
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        public void IsEnabled(bool enable)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(enable);

            lbVals.Enabled = enable;
            tbValToAdd.Enabled = enable;
            btnAdd.Enabled = enable;
            btnEdit.Enabled = enable;
            btnRemove.Enabled = enable;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(lbVals.SelectedValue);

            if (lbVals.SelectedItem != null)
            {
                this.lbVals.Items.Remove(lbVals.SelectedItem);
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(tbValToAdd.Text);

            // An empty text box changes nothing in either mode.
            if (!string.IsNullOrEmpty(tbValToAdd.Text))
            {
                //If it is ADD and the value does not exist add it away
                if (string.Equals("ADD",hidAddOrEdit.Value,StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!this.lbVals.Items.Cast<RadListBoxItem>().Any(i => i.Text == tbValToAdd.Text))
                    {
                        this.lbVals.Items.Add(new RadListBoxItem(tbValToAdd.Text));
                    }
                }
                else //It is an edit so update
                {
                    // Text and Value are both overwritten because GetValues reads Value while the
                    // list shows Text.
                    lbVals.Items[lbVals.SelectedIndex].Text = tbValToAdd.Text;
                    lbVals.Items[lbVals.SelectedIndex].Value = tbValToAdd.Text;
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
    }
}
