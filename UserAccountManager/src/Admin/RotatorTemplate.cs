/*
 * Builds, for each repeater row of a report rotator, a div holding one child div per column name,
 * and fills each child at data-binding time with a link that opens the report details page in a
 * new window. The constructor maps the audit type to a report type once. InstantiateIn creates the
 * child divs and hooks their DataBinding event. divRotarItemCol_DataBinding later reads the row's
 * data item by the column name stored in each div's ID. GetHeaderTemplate produces header markup
 * for the same column names.
 */
using System;
using UserPasswordSelfServiceCommon;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace UserAccountManager.Admin
{
    class RotatorTemplate : System.Web.UI.ITemplate
    {
        private string[] itemVals;
        private bool isAlternateItem;
        /// <summary>
        /// Stays at the enum's default value when the audit type is none of the three mapped cases,
        /// and that default then goes into every link.
        /// </summary>
        private ReportType reportType;

        public RotatorTemplate(string[] rowVals, AuditType auditType, bool isAlternateItem)
        {
            this.itemVals = rowVals;
            this.isAlternateItem = isAlternateItem;
            switch (auditType)
            {
                case AuditType.AdvanceReportReset:
                    reportType = ReportType.AdvanceModulePasswordReset;
                    break;
                case AuditType.AdvanceReportUnlock:
                    reportType = ReportType.AdvanceModuleAccountUnlock;
                    break;
                case AuditType.IdentityQuestionReport:
                    reportType = ReportType.IdentityQuestionReport;
                    break;
                default:
                    break;
            }
        }
        public void InstantiateIn(System.Web.UI.Control container)
        {
            HtmlGenericControl divRotObj = new HtmlGenericControl("div");
            divRotObj.Attributes.Add("class", "rot-obj");
            divRotObj.ID = "rotatorObj";
            if (this.isAlternateItem)
                divRotObj.Attributes.Add("class", "rot-obj-alt");
            // Each column name becomes both the child div's ID and its CSS class suffix, so names
            // must be valid control IDs and unique within the row. The ID is what the DataBinding
            // handler later uses to look up the column value.
            foreach (string rowVal in itemVals)
            {
                HtmlGenericControl div = new HtmlGenericControl("div");
                div.ID = rowVal;
                div.Attributes.Add("class", string.Format("rot-{0}", rowVal));
                div.DataBinding += new System.EventHandler(divRotarItemCol_DataBinding);
                divRotObj.Controls.Add(div);
            }
            container.Controls.Add(divRotObj);
        }

        void aRotatorItemLink_DataBinding(object sender, EventArgs e)
        {
            HtmlAnchor anchor = sender as HtmlAnchor;
            RepeaterItem container = anchor.NamingContainer as RepeaterItem;
            anchor.HRef = string.Format("Report/Reports.aspx?reportType={0}&userName={1}", this.reportType, System.Web.UI.DataBinder.Eval(container.DataItem, anchor.ID.Remove(0, 1)).ToString());
            anchor.Attributes.Add("CssClass", "RotatorLinks");
        }

        void divRotarItemCol_DataBinding(object sender, EventArgs e)
        {
            HtmlGenericControl div = sender as HtmlGenericControl;
            RepeaterItem container = div.NamingContainer as RepeaterItem;
            string result = System.Web.UI.DataBinder.Eval(container.DataItem, div.ID).ToString();
            // The first column must hold a value that DateTime.Parse accepts, because every cell
            // in the row links by that date, not only the first cell. A non-date value throws
            // FormatException during binding.
            DateTime fromdate = (System.DateTime.Parse(System.Web.UI.DataBinder.Eval(container.DataItem, itemVals[0]).ToString()));
            string hyperlink = string.Format("Report/Reports.aspx?reportType={0}&userName={1}", this.reportType, fromdate.ToShortDateString());
            // Only the first column shows the parsed date in full DateTime form; the other columns
            // show their bound text as it is.
            if (div.ID.Equals(itemVals[0]))
                result = fromdate.ToString();
            // The link target and title are attribute-encoded and the visible text is
            // HTML-encoded, so column values containing quotes or angle brackets render as text.
            string anchor = string.Format("<a href=\"{0}\" title=\"{1}\" class=\"RotatorLinks\" target=\"_blank\">{2}</a>", System.Web.HttpUtility.HtmlAttributeEncode(hyperlink), System.Web.HttpUtility.HtmlAttributeEncode(result), System.Web.HttpUtility.HtmlEncode(result));
            div.InnerHtml = anchor;
            div.Attributes.Add("title", System.Web.UI.DataBinder.Eval(container.DataItem, div.ID).ToString());
        }

        public static string GetHeaderTemplate(string[] rowVals)
        {
            string headerVals = string.Empty;
            // For columns Date and Count this returns two divs with classes rot-DateHeader and
            // rot-CountHeader whose texts are Date and Count. An empty array returns an empty
            // string.
            foreach (string rowVal in rowVals)
                headerVals += string.Format("<div class=\"rot-{0}\">{1}</div>", (rowVal + "Header"), rowVal);
            return headerVals;
        }

    }
}
