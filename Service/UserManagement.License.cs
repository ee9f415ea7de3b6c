/*
 * The licence part of the service object. In evaluation mode the trial runs
 * Constants.trialLicenseValidationDaysCount days from the installation date recorded on the first
 * start. How a licence key is validated is not known here, so no licence can be registered and a
 * licence file found in place licenses nothing; an uploaded licence can still be previewed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using JiJi.Utilities;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        public string DecryptInstalledDate(string encryptedDate)
        {
            return new EncryptDecrypt().Decrypt(encryptedDate, DataManagement.EncryptDecryptKey);
        }

        /// <summary>
        /// Whether the evaluation has run its days; an installation date that cannot be read
        /// counts as run out.
        /// </summary>
        private bool IsTrialOver(GeneralSettings gs)
        {
            try
            {
                DateTime installed = DateTime.Parse(DecryptInstalledDate(gs.InstalledDate).Split(';')[1], CultureInfo.InvariantCulture);
                return (DateTime.Today - installed.Date).TotalDays >= Constants.trialLicenseValidationDaysCount;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Null during the trial (the installed features apply, code InvalidLicense: no licence is
        /// registered); otherwise the licensed features, none once the trial is over
        /// (TrialSessionExpired) or with no licence outside evaluation mode (LicenseNotFound).
        /// </summary>
        public Dictionary<LicenseFeatureTypes, LicenseStatus> CheckLicense(out ServiceCodes code)
        {
            ServiceCodes registeredCode;
            LicenseSettings registered = GetRegisteredLicense(out registeredCode);
            if (registered != null)
            {
                // Its keys cannot be validated, so no feature of it is in force.
                code = ServiceCodes.InvalidLicense;
                Dictionary<LicenseFeatureTypes, LicenseStatus> invalid = new Dictionary<LicenseFeatureTypes, LicenseStatus>();
                foreach (LicenseFeatureParameters detail in registered.LicDetails)
                    invalid[detail.LicFeatureType] = LicenseStatus.Invalid;
                return invalid;
            }
            GeneralSettings gs = GetGeneralSettings();
            if (gs.installationMode == InstallationMode.EvaluationMode)
            {
                if (!IsTrialOver(gs))
                {
                    code = ServiceCodes.InvalidLicense;
                    return null;
                }
                code = ServiceCodes.TrialSessionExpired;
                return new Dictionary<LicenseFeatureTypes, LicenseStatus>();
            }
            code = ServiceCodes.LicenseNotFound;
            return new Dictionary<LicenseFeatureTypes, LicenseStatus>();
        }

        /// <summary>
        /// During the trial a user may use every installed feature; otherwise no one is licensed.
        /// </summary>
        public bool IsLicensedUser(string userName, string context1, string context2, LicenseFeatureTypes feature, out ServiceCodes code)
        {
            Dictionary<LicenseFeatureTypes, LicenseStatus> licensed = CheckLicense(out code);
            if (licensed != null)
                return false;
            List<FunctionalMode> installed = GeneralSettings.GetLicenseFeatureType(GetGeneralSettings().InstalledFeaturesCode);
            bool featureInstalled = feature == LicenseFeatureTypes.SelfService ? installed.Contains(FunctionalMode.SelfService)
                : feature == LicenseFeatureTypes.HelpDesk ? installed.Contains(FunctionalMode.HelpDesk)
                : feature == LicenseFeatureTypes.SelfUpdate ? installed.Contains(FunctionalMode.SelfUpdate)
                : true;
            code = featureInstalled ? ServiceCodes.TrialLicense : ServiceCodes.Licensefeature;
            return featureInstalled;
        }

        /// <summary>
        /// The licence file beside the program, or null (LicenseNotFound) when there is none.
        /// </summary>
        public LicenseSettings GetRegisteredLicense(out ServiceCodes code)
        {
            if (!File.Exists(Constants.LicenseXmlPath))
            {
                code = ServiceCodes.LicenseNotFound;
                return null;
            }
            return LicenseSettings.GetClassFromString(File.ReadAllText(Constants.LicenseXmlPath), out code);
        }

        /// <summary>
        /// Refused: a licence key cannot be validated here.
        /// </summary>
        public bool RegisterLicense(string licenseXml, out ServiceCodes code)
        {
            code = ServiceCodes.InvalidLicense;
            return false;
        }

        /// <summary>
        /// Parses an uploaded licence and sets each feature's status from its period and from the
        /// domain and machine it is bound to; its keys are not validated.
        /// </summary>
        public LicenseSettings GetStatusUpdatedLicense(string licenseXml, out ServiceCodes code)
        {
            LicenseSettings license = LicenseSettings.GetClassFromString(licenseXml, out code);
            if (license == null)
                return null;
            bool boundHere = string.Equals(license.DomainName, GetInstalledDomain(), StringComparison.OrdinalIgnoreCase)
                && string.Equals(license.MachineName, GetInstalledMachine(), StringComparison.OrdinalIgnoreCase);
            foreach (LicenseFeatureParameters detail in license.LicDetails)
            {
                if (!boundHere || string.IsNullOrEmpty(detail.LicenseKey))
                    detail.Status = LicenseStatus.Invalid;
                else if (detail.ValidUntil < DateTime.Now)
                    detail.Status = LicenseStatus.Expired;
                else if (detail.ValidFrom > DateTime.Now)
                    detail.Status = LicenseStatus.OutDated;
                else
                    detail.Status = LicenseStatus.Valid;
            }
            return license;
        }

        /// <summary>
        /// Refused like RegisterLicense: no licence can be in force to check the objects against.
        /// </summary>
        public bool CheckLicenseExcludeObjects(ref string helpDeskAdmins, ref string managedObjects)
        {
            return false;
        }
    }
}
