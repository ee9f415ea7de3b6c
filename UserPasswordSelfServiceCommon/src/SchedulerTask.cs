/*
 * Describes one scheduled report job (mail recipients, description, scope, output file type and
 * the reports to run) and converts it to and from an XElement. The root element holds the
 * recipients joined with semicolons and the other fields as attributes. Each report becomes a
 * child element with name, type and category elements and an arguments element. The first argument
 * goes in the value attribute of that arguments element and any further ones in nested arguments
 * elements, and GetClassFromXElement reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
    public class SchedulerTask
    {
        /// <summary>
        /// Used as the root element name of a serialized task.
        /// </summary>
        private static readonly string titleElt = "title";
        private static readonly string toAttribute = "to";
        private static readonly string descriptionAttribute = "description";
        private static readonly string scopeAttribute = "scope";
        private static readonly string fileTypeAttribute = "reportFileType";

        private static readonly string reportAttribute = "report";
        private static readonly string reportNameAttribute = "name";
        private static readonly string reportTypeAttribute = "type";
        private static readonly string categoryAttribute = "category";
        private static readonly string argumentsAttribute = "arguments";
        private static readonly string valueAttribute = "value";

        public string description = string.Empty;

        /// <summary>
        /// Stored as one semicolon-separated to attribute.
        /// </summary>
        public List<string> mailIds = new List<string>();

        public string scope = string.Empty;

        public ReportFileType reportFileType;

        public List<Report> reports = new List<Report>();

        /// <summary>
        /// Returns null for a null element. Every child element is treated as a report. The file
        /// type is parsed ignoring case, while the report type is parsed case-sensitively; a
        /// missing required attribute or element throws.
        /// </summary>
        public static SchedulerTask GetClassFromXElement(XElement xElement)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            SchedulerTask retVal = null;
            if (xElement != null)
            {
                retVal = new SchedulerTask();
                // Split keeps empty pieces, so "a;b" gives [a, b] and an empty to attribute gives
                // a list holding one empty string.
                retVal.mailIds = xElement.Attribute(toAttribute).Value.Split(';').ToList();
                retVal.description = xElement.Attribute(descriptionAttribute).Value;
                retVal.scope = xElement.Attribute(scopeAttribute).Value;
                retVal.reportFileType = (ReportFileType)Enum.Parse(typeof(ReportFileType), xElement.Attribute(fileTypeAttribute).Value, true);

                foreach (var report in xElement.Elements())
                {
                    Report obj = new Report();
                    obj.reportName = report.Element(reportNameAttribute).Value;
                    obj.reportType = (ReportType)Enum.Parse(typeof(ReportType), report.Element(reportTypeAttribute).Value);
                    obj.category = report.Element(categoryAttribute).Value;
                    // Addded to handle password soon to expire report lately
                    // The reports other than the password soon to expire, will have xml node parameters every time
                    // The password soon to expire will either have a parameter or not
                    if (ReportType.PasswordSoonToExpire == obj.reportType)
                        obj.arguments.Add(report.Element(argumentsAttribute).Attribute(valueAttribute).Value);
                    else
                    {
                        // The outer value comes first, then each nested value: value="x" with a
                        // nested value="y" gives arguments [x, y].
                        obj.arguments.Add(report.Element(argumentsAttribute).Attribute(valueAttribute).Value);
                        foreach (XElement parameters in report.Element(argumentsAttribute).Elements())
                            obj.arguments.Add(parameters.Attribute(valueAttribute).Value);
                    }
                    retVal.reports.Add(obj);

                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return retVal;
        }

        /// <summary>
        /// Each report's arguments list must hold as many entries as its case below reads; indexing
        /// past the end throws ArgumentOutOfRangeException.
        /// </summary>
        public XElement GetXElementFromClass()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            XElement rootElt = new XElement(titleElt);
            string mailIds = GetCollapsedMailIds(this.mailIds);

            rootElt.Add(new XAttribute(toAttribute, mailIds), new XAttribute(descriptionAttribute, this.description), new XAttribute(scopeAttribute, this.scope),
                new XAttribute(fileTypeAttribute, this.reportFileType.ToString()));

            foreach (var element in this.reports)
            {
                XElement element_1 = new XElement(reportAttribute);
                element_1.Add(new XElement(reportNameAttribute, element.reportName), new XElement(reportTypeAttribute, element.reportType.ToString()), new XElement(categoryAttribute, element.category));

                XElement element_2 = new XElement(argumentsAttribute);
                switch (element.reportType)
                {
                    case ReportType.PasswordSoonToExpire:
                        // Only the first argument is written, matching the parser, which reads
                        // just the outer value for this type.
                        element_2.Add(new XAttribute(valueAttribute, element.arguments[0]));
                        break;
                    case ReportType.SelfServiceResetPassword:
                    case ReportType.SelfServiceChangePassword:
                    case ReportType.SelfServiceUnlockAccount:
                    case ReportType.ResetPasswordFailedAttempt:
                    case ReportType.UnlockAccountFailedAttempt:
                    case ReportType.SelfServiceAll:
                    case ReportType.HelpDeskResetPassword:
                    case ReportType.HelpDeskUnlockAccount:
                    case ReportType.HelpDeskAll:
                    case ReportType.SelfUpdate:
                        // These types write exactly two arguments, arguments[0] as the outer value
                        // and arguments[1] nested; any further entries are dropped.
                        element_2.Add(new XAttribute(valueAttribute, element.arguments[0]), new XElement(argumentsAttribute, new XAttribute(valueAttribute, element.arguments[1])));
                        break;
                    case ReportType.InactiveUsers:
                        // Writes one or two arguments depending on how many are set; the parser
                        // reads back whatever nested value exists.
                        if (element.arguments.Count > 1)
                            element_2.Add(new XAttribute(valueAttribute, element.arguments[0]), new XElement(argumentsAttribute, new XAttribute(valueAttribute, element.arguments[1])));
                        else
                            element_2.Add(new XAttribute(valueAttribute, element.arguments[0]));
                        break;
                    default:
                        // Unlisted types store an empty value, so after a round trip their
                        // arguments list holds one empty string.
                        element_2.Add(new XAttribute(valueAttribute, ""));
                        break;
                }
                element_1.Add(element_2);
                rootElt.Add(element_1);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return rootElt;
        }


        /// <summary>
        /// Joins with semicolons, so [a, b] gives "a;b" and an empty list gives an empty string.
        /// While the result is still empty, an item replaces it instead of being appended, so
        /// leading empty entries vanish: ["", a] gives "a", but [a, "", b] gives "a;;b".
        /// </summary>
        public string GetCollapsedMailIds(List<string> mailIds)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            string retVal = string.Empty;
            foreach (string mailId in mailIds)
            {
                if (string.IsNullOrEmpty(retVal))
                    retVal = mailId;
                else
                    retVal = retVal + ";" + mailId;
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);
            return retVal;
        }

        /// <summary>
        /// Splits on semicolons and drops empty pieces, so "a;;b;" gives [a, b]; a null string
        /// throws at Split.
        /// </summary>
        private List<string> GetMailIds(string ids)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ids);

            List<string> mailList = new List<string>();

            foreach (string id in ids.Split(';'))
            {
                if (!string.IsNullOrEmpty(id))
                    mailList.Add(id);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(mailList.Count);
            return mailList;
        }
    }
}
