/*
 * Service members whose work is written by the issues of the pages that call them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        public string SchedulerPath() { throw new NotImplementedException(); }
        public string GetToolBoxXml() { throw new NotImplementedException(); }
        public void SetToolBoxXml(string xml) { throw new NotImplementedException(); }
        public Dictionary<string, string> GetRegExpDictionary() { throw new NotImplementedException(); }
        public void SetRegExpDictionary(Dictionary<string, string> regExpDictionary) { throw new NotImplementedException(); }
        public string LoadSearchAttributesSettingsXml() { throw new NotImplementedException(); }
        public void SaveSearchAttributesSettingsXml(string xml, string scopeDn) { throw new NotImplementedException(); }

        public string GetSelfUpdateXml(string layoutName, string scopeDn) { throw new NotImplementedException(); }
        public bool AddSelfUpdateLayoutSettings(string layoutName, string layoutXml, string scopeDn, string adminUser, string adminDomain, string adminPassword, out ServiceCodes code) { throw new NotImplementedException(); }
        public void SaveAllSelfUpdateSettings(string allLayouts, string scopeDn, string adminUser, string adminPassword, string adminDomain) { throw new NotImplementedException(); }
        public void ExchangeRankOfSelfUpdateLayouts(string scopeDn, string layoutA, string layoutB, string adminUser, string adminPassword, string adminDomain) { throw new NotImplementedException(); }



        public Dictionary<string, object> GetUsersSelfUpdateValues(string userName, string scopeDn, string authenticatedUser, string layoutXml) { throw new NotImplementedException(); }
        public void SetUsersAllData(string userName, string scopeDn, string authenticatedUser, string policyXml, string layoutName, string clientIp, Dictionary<string, object> values) { throw new NotImplementedException(); }


        public List<string> LoadAllSchedules(string siteDn, string password, string serviceDn, string connectionUri) { throw new NotImplementedException(); }
        public string GetSelectedSchedule(string id, string configService, string userName, string domain, string password) { throw new NotImplementedException(); }
        public void SaveSchedulesXml(string configService, string xml, string userName, string domain, string password) { throw new NotImplementedException(); }
        public void RemoveSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password) { throw new NotImplementedException(); }
        public bool RunSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password, out string message, out ServiceCodes code) { throw new NotImplementedException(); }
        public string ConvertToGeneraicTime(string dateText, CultureInfo culture) { throw new NotImplementedException(); }


        // IHelpDeskManagement
    }
}
