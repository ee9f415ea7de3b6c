/*
 * Holds one scheduled report's type, name, category and ordered argument strings for
 * SchedulerTask.
 */
using System.Collections.Generic;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    public class Report
    {
        public ReportType reportType;
        public string reportName = string.Empty, category = string.Empty;
        public List<string> arguments = new List<string>();
    }
}
