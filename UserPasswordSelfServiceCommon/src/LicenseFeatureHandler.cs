/*
 * Converts between a list of licence feature flags and one integer licence code, in which each set
 * bit stands for the enum member whose value is that power of two. GenerateLicenseCode ORs the
 * listed members together into the code. GetAvailableFeaturesForLicenseCode and
 * GetLicenseFeatureType go the other way. They read the code's binary digits from the lowest bit
 * up and ask GetEnabledFeatureFromIndex for the member matching each set bit, returning names or
 * enum values. LicenseFeatureParameters carries one feature's licence details.
 */
namespace UserPasswordSelfServiceCommon
{
    using System;
    using System.Collections.Generic;
    using ElreVan.Utilities;

    /// <summary>
    /// ValidFrom and ValidUntil read the clock when an instance is built, so an unset window runs
    /// one day from construction; Status starts as Valid.
    /// </summary>
    [System.Serializable]
    public class LicenseFeatureParameters
    {
        public LicenseFeatureTypes LicFeatureType;
        public bool Enabled;
        public DateTime ValidFrom = DateTime.Now;
        public DateTime ValidUntil = DateTime.Now.AddDays(1.0);
        public int NoOfAppliedUSers;
        public string NoOfLics = string.Empty;
        public int GetNoOfLic;
        public string LicenseKey = string.Empty;
        public LicenseStatus Status = LicenseStatus.Valid;
        public string AppliedScopes = string.Empty;
        public string ExcludedScopes = string.Empty;
    }

  

    public class LicenseFeatureHandler
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GenerateLicenseCode(List<LicenseFeatureTypes> enabledFeatures)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(enabledFeatures.Count);
            // An empty list skips the block below and returns 0, which decodes to no features.
            int code = 0;
            int counter = 0;
            if (enabledFeatures.Count > 0)
            {
                // The first member seeds the result and counter keeps the loop from ORing it
                // again. OR ignores duplicates, so members with values 1 and 4 give 5 however
                // often they repeat.
                LicenseFeatureTypes type = enabledFeatures[0];
                foreach (LicenseFeatureTypes enabledFeature in enabledFeatures)
                {
                    if (counter > 0)
                        type |= enabledFeature;
                    counter++;
                }

                // For an int-based enum, GetHashCode is the numeric value of the combined flags.
                code = type.GetHashCode();

            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(code);            
            return code;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetAvailableFeaturesForLicenseCode(int licenseCode)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(licenseCode);

            List<string> availableFeatures = new List<string>();
            // Base-2 text ends with the lowest bit, so walking from the end makes result.Length -
            // 1 - i the bit number. For example, 5 gives "101", and bits 0 and 2 are looked up in
            // that order.
            string result = Convert.ToString(licenseCode, 2);

            for (int i = result.Length - 1; i >= 0; i--)
            {
                if (int.Parse(result[i].ToString()) == 1)
                {
                    string featureName = LicenseFeatureHandler.GetEnabledFeatureFromIndex(result.Length - 1 - i);
                    if (!string.IsNullOrEmpty(featureName))
                        availableFeatures.Add(featureName);
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(availableFeatures.Count);
            
            return availableFeatures;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetEnabledFeatureFromIndex(int index)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(index);
            string featureName = string.Empty;
            // A 1 followed by index zeros, read in base 2, is 2 to the power index: index 3 gives
            // "1000", which is 8.
            string resultVal = "1";
            for (int i = 0; i < index; i++)
            {
                resultVal += "0";
            }
            int val = Convert.ToInt32(resultVal, 2);
            // Enum.GetName yields null when no member has this value, and callers drop such bits.
            featureName = Enum.GetName(typeof(LicenseFeatureTypes), val);
            if (Constants.isDebugEnabled)
                Tracer.LogExit(featureName);
            return featureName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<LicenseFeatureTypes> GetLicenseFeatureType(int licenseCode)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(licenseCode);

            List<LicenseFeatureTypes> licenseFeatureTypes = new List<LicenseFeatureTypes>();
            string result = Convert.ToString(licenseCode, 2);

            for (int i = result.Length - 1; i >= 0; i--)
            {
                if (int.Parse(result[i].ToString()) == 1)
                {
                    string featureName = LicenseFeatureHandler.GetEnabledFeatureFromIndex(result.Length - 1 - i);
                    if (!string.IsNullOrEmpty(featureName))
                    {
                        // Each found name is matched back, ignoring case, to its enum value;
                        // otherwise the bit walk mirrors GetAvailableFeaturesForLicenseCode.
                        LicenseFeatureTypes featureType = (LicenseFeatureTypes)Enum.Parse(typeof(LicenseFeatureTypes), featureName, true);
                        licenseFeatureTypes.Add(featureType);
                    }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(licenseFeatureTypes.Count);
            return licenseFeatureTypes;
        }
    }
}
