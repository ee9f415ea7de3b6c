/*
 * The help-desk part of the service contract: help-desk settings, resetting and unlocking another
 * user's account, random passwords and the help-desk activity report. The service object that
 * implements IUserManagement implements this interface too.
 */
using System;
using System.Data;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceInterface
{
    public interface IHelpDeskManagement
    {
        string GetHelpDeskSettingsXml(string scopeDn);
        void SaveHelpDeskSettings(string xml, string scopeDn, string adminUser, string adminDomain, string adminPassword);
        bool IsHelpDeskAgent(string userName, string password, out ServiceCodes code);
        bool ResetUserPassword(string userGuid, string domain, string userName, string newPassword, string adminName, string adminDomain, string adminPassword, string clientIp, out string result, bool mustChangeAtNextLogon, bool unlock, out ServiceCodes code);
        bool UnlockAccount(string operatorName, string domain, string userName, string targetDomain, string adminName, string adminPassword, string clientIp, out object calledFrom, out ServiceCodes code);
        string GenerateRandomPassword();
        string LoadRandomPasswordSettings();
        void SaveRandomPasswordSettings(string xml);
        DataTable GetReport(Activity activity, DateTime from, DateTime to, string a, string b, string c, string d);
    }
}
