/*
 * Stores and retrieves a self-service password tool's per-user enrollment data and its shared
 * settings, in one of two back ends chosen by DataStoreSettings.storageMode: directory objects
 * under a parent entry, or XML files under a folder per store. Each public entry point reads the
 * settings through DataStoreSettings.GetClass() and branches on the mode, so saving, loading and
 * deleting for the same store must run under the same mode and locations to reach the same data.
 * In file mode, enrollment files are named by the directory GUID of the user, and policy strings
 * are wrapped in an attribute so they survive the XML round trip. Other helpers record the
 * administrators' group in the general settings, count the users that a set of selected objects
 * covers, grant a service logon right and find a free web port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using System.IO;
using System.Globalization;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using JiJi.Utilities;
using ElreVan.Utilities;
using JiJi.DirectoryServices;
using JiJi.Security;
using WebSiteConfig;
using System.Security.AccessControl;

namespace UserPasswordSelfServiceCommon
{ 
    /// <summary>
    /// All members are static, and the only shared field is EncryptDecryptKey, so there is no
    /// per-instance state. Directory entries and searchers are disposed by hand rather than in
    /// using blocks, so an exception part-way through a method leaves those objects to the garbage
    /// collector.
    /// </summary>
    public class DataManagement
    {
        /// <summary>
        /// The key that EncryptInstalledDate passes to EncryptDecrypt.Encrypt. It is public, static
        /// and writable, so every caller in the process shares whatever value it holds at the time
        /// of the call.
        /// </summary>
        public static string EncryptDecryptKey = "<ENCRYPTION_KEY>";
        #region loading user enrollment data
        /// <summary>
        /// Returns the raw attribute value from the store named objectName under rootDN, or the XML
        /// text of the matching file in file mode. It returns null when the settings can't be read,
        /// when rootDN doesn't resolve to an existing entry, or when the store or file is absent.
        /// In directory mode the result is whatever PropertyValueCollection.Value yields, so a
        /// multi-valued attribute comes back as an object array rather than a string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object LoadUserEnrollmentData(string rootDN, string objectName, string attributeName)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(rootDN);
            object retValue = null;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Error reading data store settings.");
                return retValue;
            }
            string rootLDAPPath = ActiveDirectoryUtility.GetLDAPPathFromDN(rootDN);
            if (Constants.isDebugEnabled) Tracer.Log("Root LDAP Path: {0}", rootLDAPPath);
            // The root entry must exist in both modes: the directory branch builds its child path
            // under rootDN, and the file branch needs the root entry's GUID as the file name.
            if (DirectoryEntry.Exists(rootLDAPPath))
            {
                DirectoryEntry rootEntry = new DirectoryEntry(rootLDAPPath);
                if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                {
                    string enrollDataAbsolutePath = "LDAP://CN=" + objectName + "," + rootDN;
                    if (Constants.isDebugEnabled) Tracer.Log("USER ENROLLMENT LDAP PATH:   {0}", enrollDataAbsolutePath);
                    if (DirectoryEntry.Exists(enrollDataAbsolutePath))
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("User Enrollment Store Exists");
                        DirectoryEntry enrollDataEntry = new DirectoryEntry(enrollDataAbsolutePath);
                        retValue = enrollDataEntry.Properties[attributeName].Value;
                        enrollDataEntry.Dispose();
                    }
                    else
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("User Enrollment Store Not Found");
                    }
                }
                else
                {
                    //Load the content from the file storage
                    string tmpFileName = rootEntry.Guid.ToString() + ".xml";
                    if (Constants.isDebugEnabled) Tracer.Log("Loading enrollment data from file: {0}", tmpFileName);
                    // The file read is enrollmentDataLocation\objectName\{root GUID}.xml. This is
                    // the same path that SaveToActiveDirectory writes in file mode when objectName
                    // is the enrollment store ID, and the same one DeleteUserEnrollmentXmlFile
                    // removes. LoadDataFromXmlFile returns null when that file is missing.
                    retValue = LoadDataFromXmlFile(dataStoreSettings.enrollmentDataLocation, objectName, tmpFileName);
                }
                rootEntry.Dispose();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
            return retValue;
        }

        /// <summary>
        /// Deletes the file-mode enrollment file of the user at userDN and reports the outcome as a
        /// ServiceCodes value. It returns CleanedUpEnrollmentData on success and
        /// EnrollmentDataNotFound with a message when the file is absent. It returns Exception when
        /// the user entry doesn't exist (message stays empty), when the delete fails (message stays
        /// empty), or when the lookup throws (message carries the exception text).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ServiceCodes DeleteUserEnrollmentXmlFile(string dataStorePath, string userDN, out object message)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(dataStorePath, userDN);
            ServiceCodes code = ServiceCodes.Exception;
            message = string.Empty;
            string userLDAPPath = ActiveDirectoryUtility.GetLDAPPathFromDN(userDN);
            if (Constants.isDebugEnabled) Tracer.Log("LDAP Path:  {0}", userLDAPPath);
            try
            {
                // When the user path doesn't exist, nothing is touched and code keeps its initial
                // Exception value with an empty message.
                if (DirectoryEntry.Exists(userLDAPPath))
                {
                    DirectoryEntry userEntry = new DirectoryEntry(userLDAPPath);
                    // The file path is built from the enrollment store ID and the user's GUID. It
                    // must match the path used by SaveToActiveDirectory and
                    // LoadUserEnrollmentData, or the delete would miss the saved file.
                    string enrollmentDirPath = System.IO.Path.Combine(dataStorePath, Constants.UserEnrollDataID);
                    string xmlFile = System.IO.Path.Combine(enrollmentDirPath, userEntry.Guid.ToString() + ".xml");
                    if (Constants.isDebugEnabled) Tracer.Log("File:  {0}", xmlFile);
                    if (System.IO.File.Exists(xmlFile))
                    {
                        try
                        {
                            System.IO.File.Delete(xmlFile);
                            code = ServiceCodes.CleanedUpEnrollmentData;
                        }
                        catch (Exception ex)
                        {
                            // A failed delete is only traced. code remains Exception and message
                            // stays empty, so the caller sees a failure code without a reason.
                            if (Constants.isDebugEnabled) Tracer.LogException(ex);
                        }
                    }
                    else
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("No enrollment Data Exist");
                        message = "No enrollment data exists";
                        code = ServiceCodes.EnrollmentDataNotFound;
                    }
                    userEntry.Dispose();
                }
            }
            catch (Exception ex)
            {
                code = ServiceCodes.Exception;
                message = ex.Message;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(code);
            return code;
        }

        /// <summary>
        /// Removes a user's enrollment data, found by sAMAccountName, from whichever store is
        /// active, and reports the result through message and code. domainName is only traced here.
        /// When the settings can't be read, code stays Exception and message explains why.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CleanUpUserEnrollmentData(string samaccountName, string domainName, out object message, out ServiceCodes code)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(samaccountName, domainName);
            message = string.Empty;
            bool deleted = false;
            code = ServiceCodes.Exception;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                message = "Error reading data store settings.";
                if (Constants.isDebugEnabled) Tracer.Log("Error while reading data store settings. Nowhere to delete");
                return;
            }
            if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
            {

                if (Constants.isDebugEnabled)
                    Tracer.Log("Deleting User Data from Active Directory");
                try
                {
                    DirectoryEntry userEntry = ActiveDirectoryUtility.GetDirectoryEntryFromSamAccountName(samaccountName);
                    //delete enrollment Store
                    if (userEntry != null)
                    {
                        try
                        {
                            // Children.Find throws when no child of that name exists. Any failure
                            // in this block, whether in the lookup or in DeleteTree, therefore
                            // leaves deleted false and is reported below as
                            // EnrollmentDataNotFound.
                            DirectoryEntry enrollDataEntry = userEntry.Children.Find("CN=" + Constants.UserEnrollDataID);
                            enrollDataEntry.DeleteTree();
                            code = ServiceCodes.CleanedUpEnrollmentData;
                            deleted = true;
                            enrollDataEntry.Dispose();
                        }
                        catch (Exception ex)
                        {
                            if (Constants.isDebugEnabled) Tracer.LogException(ex);
                        }
                        if (!deleted)
                        {
                            message = "No enrollment data exists";
                            code = ServiceCodes.EnrollmentDataNotFound;
                        }
                    }
                    else
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("Cannot find user on AD");
                        // When the user can't be found, code is left at Exception and only message
                        // describes the cause.
                        message = "Specified user does not exist";
                    }
                    if (userEntry != null)
                        userEntry.Dispose();
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    code = ServiceCodes.Exception;
                }
            }
            else
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Deleting User Data from XML Files");
                DirectoryEntry userEntry = ActiveDirectoryUtility.GetDirectoryEntryFromSamAccountName(samaccountName);
                // In file mode, the user's distinguished name is read and handed to
                // DeleteUserEnrollmentXmlFile, which binds the user again to get the GUID that
                // names the file. Exceptions in this branch are not caught here.
                if (userEntry != null)
                {
                    code = DeleteUserEnrollmentXmlFile(dataStoreSettings.enrollmentDataLocation, userEntry.Properties["distinguishedname"][0].ToString(), out message);
                    userEntry.Dispose();
                }
                else
                {
                    if (Constants.isDebugEnabled) Tracer.Log("Cannot find user on AD");
                    message = "Specified user does not exist";
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Writes valToSave into attribute attributeName of the object CN=objectName under rootDN,
        /// creating that object with class className when it is missing. It returns true once the
        /// commit succeeds. When rootDN doesn't exist, it returns false with an empty message. In
        /// file mode, the call becomes a file save through SaveToFile, and the return value and
        /// message come from there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SaveToActiveDirectory(string rootDN, string valToSave, string objectName, string attributeName, string className, out string message)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(rootDN, objectName, attributeName, className);
            message = string.Empty;
            bool retValue = false;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                message = "No Data Store is specified. Nothing to save";
                if (Constants.isDebugEnabled) Tracer.LogExit("Cannot Save to AD because DataStoreSettings==null");
                return retValue;
            }
            if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Storage Mode = ActiveDirectoryExtendedSchema");
                string rootLDAPPath = ActiveDirectoryUtility.GetLDAPPathFromDN(rootDN);
                if (Constants.isDebugEnabled) Tracer.Log("Path:  {0}", rootLDAPPath);
                if (DirectoryEntry.Exists(rootLDAPPath))
                {
                    DirectoryEntry rootEntry = new DirectoryEntry(rootLDAPPath);
                    string dataLocation = "LDAP://CN=" + objectName + "," + rootDN;
                    if (rootEntry != null)
                    {
                        DirectoryEntry dirEntry = null;
                        if (Constants.isDebugEnabled) Tracer.Log("Saving to => {0}", dataLocation);
                        if (DirectoryEntry.Exists(dataLocation))
                        {
                            if (Constants.isDebugEnabled) Tracer.Log("User Enrollment Data Store Exists");
                            dirEntry = new DirectoryEntry(dataLocation);
                            // ActiveDirectorySchema.FindProperty throws when attributeName is not
                            // in the schema, and that exception is not caught in this method.
                            // Either branch writes valToSave as the attribute's whole value,
                            // replacing any values it held before.
                            if (ActiveDirectorySchema.GetCurrentSchema().FindProperty(attributeName).IsSingleValued)
                                dirEntry.Properties[attributeName].Value = valToSave;
                            else dirEntry.Properties[attributeName].Value = valToSave;
                            dirEntry.CommitChanges();
                            retValue = true;
                            dirEntry.Dispose();
                        }
                        else
                        {
                            if (Constants.isDebugEnabled) Tracer.Log("User Enrollment Data Store Does NOT Exist");
                            dirEntry = new DirectoryEntry();
                            // The new child is created under rootEntry with the caller's class.
                            // The parent is committed before the child, and the object is only
                            // written to the directory by dirEntry.CommitChanges.
                            dirEntry = rootEntry.Children.Add("CN=" + objectName, className);
                            if (ActiveDirectorySchema.GetCurrentSchema().FindProperty(attributeName).IsSingleValued)
                                dirEntry.Properties[attributeName].Value = valToSave;
                            else dirEntry.Properties[attributeName].Value = valToSave;
                            rootEntry.CommitChanges();
                            dirEntry.CommitChanges();
                            retValue = true;
                            dirEntry.Dispose();
                        }
                    }
                    else
                    {
                        retValue = false;
                        message = "Error retriving parent entry";
                        if (Constants.isDebugEnabled) Tracer.Log("Error retriving parent entry");
                    }
                    rootEntry.Dispose();
                }

            }
            else
            {
                // For enrollment data, the arguments are remapped so the folder becomes objectName
                // and the file name becomes the GUID of the entry at rootDN. The result is
                // enrollmentDataLocation\objectName\{GUID}.xml, the same path the load and delete
                // code build. For any other objectName, attributeName names the file and className
                // the folder. If the rootDN entry doesn't exist, attributeName is left unchanged
                // and used as the file name.
                if (objectName.Equals(Constants.UserEnrollDataID, StringComparison.InvariantCultureIgnoreCase))
                {
                    string userLDAPPath = ActiveDirectoryUtility.GetLDAPPathFromDN(rootDN);
                    className = objectName;
                    if (Constants.isDebugEnabled) Tracer.Log("LDAP path    {0}", userLDAPPath);
                    if (DirectoryEntry.Exists(userLDAPPath))
                    {
                        DirectoryEntry rootEntry = new DirectoryEntry(userLDAPPath);
                        attributeName = rootEntry.Guid.ToString();
                        rootEntry.Dispose();
                    }
                }
                retValue = SaveToFile(dataStoreSettings.enrollmentDataLocation, valToSave, attributeName, className, out message);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return retValue;
        }

        /// <summary>
        /// Wraps a policy string as the value of the policy attribute on an empty policyelt
        /// element, so the whole policy is stored as escaped attribute text rather than as child
        /// markup. For example, "&lt;p a='1'/&gt;" becomes a policyelt whose policy attribute holds
        /// that text with its angle brackets escaped. Null or empty input returns an empty string,
        /// which SaveToFile then fails to parse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string MakePolicyAsXElement(string xmlPolicy)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string retValue = string.Empty;
            if (!string.IsNullOrEmpty(xmlPolicy))
            {
                XElement elt = new XElement("policyelt");
                //to preserve attribute values
                elt.Add(new XAttribute("policy", xmlPolicy));
                retValue = elt.ToString();
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Reverses MakePolicyAsXElement by parsing the wrapper and returning the policy
        /// attribute's text. It returns an empty string when the input is empty or the attribute is
        /// missing. Input that is not well-formed XML throws from XElement.Parse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetPolicyEltFromXElement(string xmlPolicy)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string retValue = string.Empty;
            if (!string.IsNullOrEmpty(xmlPolicy))
            {
                XElement elt = XElement.Parse(xmlPolicy);
                XAttribute att = elt.Attribute("policy");
                if (att != null)
                    retValue = att.Value;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Saves valToSave as dataStorePath\settingFolderName\settingFileName.xml, creating the
        /// folder if needed. It returns false without touching the disk when valToSave is null or
        /// empty. message is preset to a generic error and is not cleared on success, so only the
        /// return value tells a caller that the save worked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool SaveToFile(string dataStorePath, string valToSave, string settingFileName, string settingFolderName, out string message)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(settingFileName, settingFolderName);
            message = "Error occured while saving settings";
            bool retVal = false;
            if (!string.IsNullOrEmpty(valToSave))
            {
                string dirPath = System.IO.Path.Combine(dataStorePath, settingFolderName);
                if (!System.IO.Directory.Exists(dirPath))
                    System.IO.Directory.CreateDirectory(dirPath);
                string filePath = System.IO.Path.Combine(dirPath, settingFileName + ".xml");
                try
                {
                    //in case of policies, policy elts are saved to preserve attribute values
                    if (settingFolderName.Equals(Constants.SelfServicePolicyClassStoreName) || settingFolderName.Equals(Constants.SelfUpdateClassStoreName))
                        valToSave = MakePolicyAsXElement(valToSave);

                    // The value must be a single well-formed XML element. Otherwise Parse throws,
                    // the catch keeps the exception text in message, and the existing file is left
                    // as it was.
                    XElement elt = XElement.Parse(valToSave);
                    if (elt != null)
                    {
                        elt.Save(filePath);
                        retVal = true;
                    }
                }
                catch (Exception ex)
                {
                    if (Constants.isDebugEnabled) Tracer.LogException(ex);
                    message = ex.Message;
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);
            return retVal;
        }

        /// <summary>
        /// Saves one settings value, identified by class store name and attribute, into the active
        /// store. In directory mode it goes into the child store under the Default Domain Policy
        /// entry built from settingsLocation. In file mode it goes to
        /// settingsLocation\classStoreName\attribute.xml. Failures are only traced, and nothing is
        /// returned to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveDataToActiveDirectory(string classStoreName, string attribute, string value)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(classStoreName, attribute);

            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Error reading data store settings.");
                return;
            }
            if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Storage Mode ==> ADES");
                // settingsLocation, the domain's DN, is appended to fixed RDNs without escaping.
                // The same path is built by the loaders and deleters below, so all of them must
                // see the same settingsLocation to reach the same object.
                DirectoryEntry domainPolicyDE = new DirectoryEntry("LDAP://CN=Default Domain Policy,CN=policies,CN=System," + dataStoreSettings.settingsLocation);
                if (Constants.isDebugEnabled) Tracer.Log("Path for saving: {0}", domainPolicyDE.Path);
                if (DirectoryEntry.Exists(domainPolicyDE.Path))
                {
                    if (Constants.isDebugEnabled) Tracer.Log("Data Store Exists");
                    SaveValToClassStore(domainPolicyDE, classStoreName, attribute, value);
                }
                else
                    if (Constants.isDebugEnabled) Tracer.Log("Error Occured. Store does not exist.");
                domainPolicyDE.Dispose();
            }
            else
            {
                if (Constants.isDebugEnabled) Tracer.Log("Storage Mode ==> XmlFile");
                // The result of SaveToFile is discarded, so a failed file save is only visible in
                // the trace log.
                string message = string.Empty;

                //file is saved with name as attribute. directory is classStoreName.
                SaveToFile(dataStoreSettings.settingsLocation, value, attribute, classStoreName, out message);
            }
            
        }

        /// <summary>
        /// Removes, from the store's security descriptor, the rule that allows Authenticated Users
        /// to read the schema attribute named by ClassStoreAttribute, then commits. The rule is
        /// matched by identity, allow type, read access and the attribute's schema GUID. If the
        /// store has no rule that matches, the descriptor is committed unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void RemoveLastUpdateAccessRule(DirectoryEntry classStoreEntry)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(classStoreEntry.Path);
            ActiveDirectorySecurity ads = classStoreEntry.ObjectSecurity;
            SecurityIdentifier oSec = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            IdentityReference oId = oSec.Translate(typeof(SecurityIdentifier));
            ActiveDirectorySchema schema = ActiveDirectorySchema.GetCurrentSchema();
            ActiveDirectorySchemaProperty prop = schema.FindProperty(Constants.ClassStoreAttribute);
            // The schema GUID limits the rule to that one attribute rather than the whole object.
            // FindProperty throws if the attribute isn't in the schema.
            PropertyAccessRule oRule = new PropertyAccessRule(oId, System.Security.AccessControl.AccessControlType.Allow, PropertyAccess.Read, prop.SchemaGuid);
            //remove LastUpdateAccessRule
            ads.RemoveAccessRule(oRule);
            classStoreEntry.CommitChanges();
            if (Constants.isDebugEnabled) Tracer.Log("Removed Last Update access rule from store");
        }

        /// <summary>
        /// Writes value into attribute of the child CN=classStoreName under domainPolicyDE,
        /// creating the child with class UserEnrollmentStoreClass when absent. The parent's
        /// distinguishedname property must be loaded and non-null, since the child path is built
        /// from it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveValToClassStore(DirectoryEntry domainPolicyDE, string classStoreName, string attribute, string value)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(classStoreName, attribute);
            string path = "LDAP://CN=" + classStoreName + "," + domainPolicyDE.Properties["distinguishedname"].Value.ToString();
            if (Constants.isDebugEnabled) Tracer.Log("Path:  {0}", path);
            DirectoryEntry classStore = null;
            if (DirectoryEntry.Exists(path))
            {
                classStore = new DirectoryEntry(path);
                classStore.Properties[attribute].Value = value;
                classStore.CommitChanges();
                domainPolicyDE.CommitChanges();
                // Only an existing store goes through RemoveLastUpdateAccessRule. A store created
                // in the branch below is committed without that step.
                RemoveLastUpdateAccessRule(classStore);
                classStore.Dispose();
            }
            else
            {
                // The new store is added and the parent committed first. The child, with its
                // attribute value, is written to the directory by the classStore.CommitChanges
                // that follows.
                classStore = domainPolicyDE.Children.Add("CN=" + classStoreName, Constants.UserEnrollmentStoreClass);
                classStore.Properties[attribute].Value = value;
                domainPolicyDE.CommitChanges();
                classStore.CommitChanges();
                classStore.Dispose();
            }
            if (Constants.isDebugEnabled) Tracer.Log("Saving Data To Active Directory is Successfull");
        }
        #endregion

        #region Loading data from AD or File
        /// <summary>
        /// Reports whether the given user entry has enrollment data. In directory mode that means a
        /// child store of the enrollment class exists under the entry. In file mode it means
        /// enrollmentDataLocation\{store ID}\{entry GUID}.xml exists. It returns false when the
        /// settings can't be read or any lookup throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckEnrolledUser(DirectoryEntry entry)
        {

            bool retValue = false;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Error reading data store settings.");
                return retValue;
            }
            try
            {
                if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                {
                    try
                    {
                        // Children.Find throws when no child with that name and class exists. The
                        // catch turns that into "not enrolled", and the found entry itself is not
                        // used.
                        DirectoryEntry classStore = entry.Children.Find("CN=" + Constants.UserEnrollDataID,
                                Constants.UserEnrollmentStoreClass);
                        retValue = true;
                    }
                    catch
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("No enrollment Exist for specified user");
                    }
                }
                else
                {
                    string fileName = System.IO.Path.Combine(dataStoreSettings.enrollmentDataLocation, Constants.UserEnrollDataID);
                    string tmpFileName = System.IO.Path.Combine(fileName, entry.Guid.ToString() + ".xml");
                    if (File.Exists(tmpFileName))
                        retValue = true;
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }


        /// <summary>
        /// Lists every file in path with ".xml" removed from its name. For the enrollment folder
        /// these are user GUID strings, because files there are named by user GUID. Every file in
        /// the folder is included whatever its extension. Replace removes every ".xml" in the name,
        /// not only the suffix, so "a.xml.xml" gives "a". A missing folder yields an empty list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetEnrolledUsersForFileSystemMode(string path)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(path);
            List<string> users = new List<string>();
            if (Directory.Exists(path))
            {
                if (Constants.isDebugEnabled) Tracer.Log("Directory exists");
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo fi in di.GetFiles())
                {
                    if (Constants.isDebugEnabled) Tracer.Log("Reading xml file name " + fi.Name);
                    string str = fi.Name.Replace(".xml", string.Empty);
                    users.Add(str);
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return users;
        }

        /// <summary>
        /// Returns the settings value stored under classStoreName and attribute for the given mode.
        /// In directory mode it scans the children of the Default Domain Policy entry for a
        /// case-insensitive CN match and returns that child's attribute as text. In file mode it
        /// reads settingsLocation\classStoreName\attribute.xml. Any exception, including a missing
        /// attribute on the matching child, is traced and yields an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string LoadDataFromActiveDirectory(string classStoreName, string attribute, DataStoreSettings dataStoreSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(classStoreName, attribute);
            string retValue = string.Empty;
            try
            {
                if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                {
                    if (Constants.isDebugEnabled) Tracer.Log("Storage mode ==> AD");
                    DirectoryEntry de = new DirectoryEntry("LDAP://CN=Default Domain Policy,CN=policies,CN=System," + dataStoreSettings.settingsLocation);
                    if (de != null)
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("Path:   {0}", de.Path);
                        // The children are scanned one by one instead of bound by path, and the
                        // first CN match wins.
                        foreach (DirectoryEntry child in de.Children)
                            if (classStoreName.Equals(child.Properties["CN"][0].ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                retValue = child.Properties[attribute].Value.ToString();
                                break;
                            }
                    }
                    de.Dispose();
                }
                else
                {
                    if (Constants.isDebugEnabled) Tracer.Log("Storage mode ==> XmlFile");
                    // The file name is attribute plus ".xml", which matches how
                    // SaveDataToActiveDirectory and SaveGroupNameInAD name the file. A missing
                    // file makes LoadDataFromXmlFile return null, so this overload can return null
                    // as well as an empty string.
                    attribute += ".xml";
                    retValue = LoadDataFromXmlFile(dataStoreSettings.settingsLocation, classStoreName, attribute);
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Reads the current data store settings and delegates to the private overload, returning
        /// an empty string when the settings can't be read. The scope argument is only accepted,
        /// never read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string LoadDataFromActiveDirectory(string scope, string classStoreName, string attribute)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(classStoreName, attribute);
            string retValue = string.Empty;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Error reading data store settings.");
                return retValue;
            }
            retValue = LoadDataFromActiveDirectory(classStoreName, attribute, dataStoreSettings);
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Deletes the folder settingsLocation\settingFolder together with everything in it. It
        /// returns true when the folder was removed or never existed. On failure it returns false
        /// and passes the exception out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool DeleteXmlFileSettings(DataStoreSettings dataStoreSettings, string settingFolder, out Exception exception)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(settingFolder);
            bool retValue = false;
            exception = null;
            try
            {
                //delete from directory
                string tmpFilePath = System.IO.Path.Combine(dataStoreSettings.settingsLocation, settingFolder);
                if (Constants.isDebugEnabled) Tracer.Log(tmpFilePath);
                if (Directory.Exists(tmpFilePath))
                {
                    if (Constants.isDebugEnabled) Tracer.Log("Deleting User File");
                    // A recursive delete: every settings file saved under this store name is
                    // removed in one step.
                    Directory.Delete(tmpFilePath, true);
                    retValue = true;
                }
                else
                    retValue = true;
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
                exception = ex;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Loads dataStorePath\settingFolder\settingFile and returns its root element as XML text.
        /// settingFile must already carry its extension. It returns null when the file is absent or
        /// when loading throws, for example on malformed XML or an access error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string LoadDataFromXmlFile(string dataStorePath, string settingFolder, string settingFile)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            if (Constants.isDebugEnabled) Tracer.Log(dataStorePath, settingFile, settingFolder);
            string retValue = null;
            try
            {
                string tmpFilePath = System.IO.Path.Combine(dataStorePath, settingFolder);
                tmpFilePath = System.IO.Path.Combine(tmpFilePath, settingFile);
                if (File.Exists(tmpFilePath))
                {
                    XElement elt = XElement.Load(tmpFilePath);
                    if (elt != null)
                    {
                       // For the two policy store folders, the file holds the policyelt wrapper
                       // written by SaveToFile, so the stored policy text is unwrapped before it
                       // is returned.
                       retValue = elt.ToString();
                       //get proper value
                       if (settingFolder.Equals(Constants.SelfServicePolicyClassStoreName) || settingFolder.Equals(Constants.SelfUpdateClassStoreName))
                           retValue = GetPolicyEltFromXElement(retValue);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Deletes the store named classStoreName that lies anywhere beneath domainEntry, found by
        /// a subtree search on its class and CN. In file mode it deletes the settings folder of
        /// that name instead. If the settings can't be read, it returns false with a
        /// FileNotFoundException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool DeleteDataFromActiveDirectory(DirectoryEntry domainEntry, string classStoreName, out Exception exception)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(domainEntry.Name, classStoreName);
            bool retVal = true;
            exception = null;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings != null)
                if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                {
                    // Example filter for classStoreName "X": "(&(objectClass=top)(objectClass=" +
                    // store class + ")(cn=X))". The name is inserted without escaping.
                    string filter = "(&(objectClass=top)(objectClass=" + Constants.UserEnrollmentStoreClass + ")(cn=" + classStoreName + "))";
                    DirectorySearcher directorySearcher = new DirectorySearcher(domainEntry, filter);
                    try
                    {
                        // FindOne returns null when nothing matches, so a missing store ends in a
                        // NullReferenceException.
                        DirectoryEntry classStore = directorySearcher.FindOne().GetDirectoryEntry();
                        classStore.DeleteTree();
                        classStore.Dispose();
                    }
                    catch (NullReferenceException ex)
                    {
                        // When the store is absent, retVal stays true but the exception is still
                        // handed back. Callers can therefore see success together with a non-null
                        // exception.
                        if (Constants.isDebugEnabled) Tracer.LogException(ex);
                        exception = ex;
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled) Tracer.LogException(ex);
                        exception = ex;
                        retVal = false;
                    }
                    finally
                    {
                        directorySearcher.Dispose();
                    }
                }
                else
                {
                    if (Constants.isDebugEnabled) Tracer.Log("XmlFile storage mode");
                    // File mode ignores domainEntry and removes the folder named classStoreName
                    // under settingsLocation.
                    retVal = DeleteXmlFileSettings(dataStoreSettings, classStoreName, out exception);
                }
            else
            {
                exception = new FileNotFoundException("Error occured reading data store settings");
                if (Constants.isDebugEnabled) Tracer.Log("settings file does nont exist. Delete Failed");
                retVal = false;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);
            return retVal;
        }

        /// <summary>
        /// Deletes a settings store by name under the Default Domain Policy entry in directory
        /// mode, or removes its folder in file mode. It returns true on success, and message
        /// carries the error text on failure. When the settings can't be read, it returns false
        /// with a fixed message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool DeleteDataFromActiveDirectory(string classStoreName, out string message)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(classStoreName);
            bool retVal = false;
            message = string.Empty;
            Exception exception = null;
            DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
            if (dataStoreSettings == null)
            {
                if (Constants.isDebugEnabled) Tracer.LogExit("Error reading data store settings.");
                message = "The stored data could not found";
                return false;
            }
            try
            {
                if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                {
                    if (Constants.isDebugEnabled) Tracer.Log("ADES storage mode");
                    string path = "LDAP://CN=Default Domain Policy,CN=policies,CN=System," + dataStoreSettings.settingsLocation;
                    if (DirectoryEntry.Exists(path))
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("Path Exists");
                        DirectoryEntry domainPolicyDE = new DirectoryEntry(path);

                        DirectoryEntry classStore = null;
                        try
                        {
                            // Find throws when no store of that name and class exists, and the
                            // catch sets retVal to true.
                            classStore = domainPolicyDE.Children.Find("CN=" + classStoreName, Constants.UserEnrollmentStoreClass);
                        }
                        catch
                        {
                            retVal = true;
                        }
                        if (classStore != null)
                        {
                            classStore.DeleteTree();
                            classStore.Dispose();
                        }
                        domainPolicyDE.Dispose();
                        retVal = true;
                    }
                }
                else
                {
                    if (Constants.isDebugEnabled) Tracer.Log("File Storage Mode");
                    // In file mode a missing folder counts as success; only a real delete error
                    // fills message.
                    retVal = DeleteXmlFileSettings(dataStoreSettings,  classStoreName, out exception);
                    if (exception != null)
                        message = exception.Message;
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
                // message is filled only while retVal is still false. A failure after retVal has
                // been set true is traced, and the call returns true with an empty message.
                if (!retVal)
                    message = ex.Message;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);
            return retVal;
        }
        #endregion

        #region Misc functions
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLogOnAsAService(string domainName, string userName)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(domainName, userName);
            LsaUtility luStore = new LsaUtility();
            luStore.SetRight(domainName + "\\" + userName, "SeServiceLogonRight");
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Binds ldapPath and returns the attribute's value as text. Nothing is caught, so a bad
        /// path or a missing attribute throws to the caller, and the entry is then not disposed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetAttributeValue(string ldapPath, string attributeName)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ldapPath, attributeName);
            string retValue = string.Empty;
            DirectoryEntry de = new DirectoryEntry(ldapPath);
            retValue = de.Properties[attributeName].Value.ToString();
            de.Dispose();
            if (Constants.isDebugEnabled) Tracer.LogExit(retValue);
            return retValue;
        }

        /// <summary>
        /// Searches from the default naming root for the first object whose distinguished name
        /// matches the filter. It returns that name and its ADsPath, or empty strings for both when
        /// nothing is found.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void FindUserContainer(out string name, out string path)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            name = string.Empty;
            path = string.Empty;
            DirectorySearcher ds = new DirectorySearcher("distinguishedName=CN=Users*", new string[] { "DistinguishedName" });
            SearchResult result = ds.FindOne();
            if (result != null)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Users container found.");
                name = result.Properties["DistinguishedName"][0].ToString();
                path = result.Path;
            }
            ds.Dispose();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Reads the administrators' group from the general settings store. It returns the group's
        /// sAMAccountName and the stored group GUID, or empty strings for both when nothing is
        /// stored or any step fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetAlreadyManagedGroup(DataStoreSettings dataStoreSettings, out string groupName, out string groupguid)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            groupName = string.Empty;
            groupguid = string.Empty;
            string className = LoadDataFromActiveDirectory(Constants.GeneralSettingClassStoreName, Constants.ClassStoreAttribute, dataStoreSettings);
            if (!string.IsNullOrEmpty(className))
            {
                try
                {
                    XElement elt = XElement.Parse(className);
                    // The stored XML must hold a generalsettings child element. If it doesn't,
                    // Element returns null, the ToString call throws, and the catch clears both
                    // outputs.
                    GeneralSettings setting = GeneralSettings.GetClassFromXElement(elt.Element("generalsettings").ToString());
                    // The group is bound by its GUID, so renames or moves of the group don't
                    // affect the lookup. A GUID that no longer exists throws and clears both
                    // outputs.
                    using (DirectoryEntry de = new DirectoryEntry("LDAP://<GUID=" + setting.adminGroupGuid + ">"))
                    {
                        groupName = de.Properties["sAMAccountName"][0].ToString();
                    }
                    groupguid = setting.adminGroupGuid;
                }
                catch(Exception ex)
                {
                    if (Constants.isDebugEnabled) Tracer.LogException(ex);
                    groupName = string.Empty;
                    groupguid = string.Empty;
                }
            }
            if (Constants.isDebugEnabled) Tracer.Log("group Name = {0}", groupName);
            if (Constants.isDebugEnabled) Tracer.Log("group Guid = {0}", groupguid);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }


        /// <summary>
        /// Reads objectGUID as raw bytes and formats it with Guid.ToString(). This is the same "D"
        /// text form that DirectoryEntry.Guid.ToString() gives, which the file names here use. The
        /// Guid constructor throws unless there are exactly 16 bytes, and nothing is caught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetGUID(string ldapPath)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ldapPath);
            string retVal = string.Empty;
            DirectoryEntry de = new DirectoryEntry(ldapPath);
            byte[] guidBytes = de.Properties["objectGUID"].Value as byte[];
            Guid guid = new Guid(guidBytes);
            retVal = guid.ToString();
            de.Dispose();
            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);
            return retVal;
        }

        /// <summary>
        /// Searches the domain that contains rootPath for an account with the given sAMAccountName.
        /// It returns false only when the search completes and finds nothing. Because retVal starts
        /// true and the catch leaves it untouched, any exception, such as an unparsable path, makes
        /// the method return true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsUserExist(string userName, string rootPath)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(userName, rootPath);
            bool retVal = true;
            try
            {
                string rootDN = ActiveDirectoryUtility.GetDNFromLDAPPath(rootPath);
                string domainDN = ActiveDirectoryUtility.GetDomainDNFromThisDN(rootDN);
                DirectoryEntry de = new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(domainDN));
                // The name is escaped before it goes into the filter, so characters such as "*" or
                // ")" match literally instead of changing the query.
                string filter = "(&(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";
                DirectorySearcher ds = new DirectorySearcher(de, filter, new string[] { "sAMAccountName" });
                SearchResult result = ds.FindOne();
                if (result == null)
                    retVal = false;
                ds.Dispose();
                de.Dispose();
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(retVal);
            return retVal;
        }

        /// <summary>
        /// Escapes the characters that are special in an LDAP search filter value, each as a
        /// backslash followed by two hex digits, as in RFC 4515. For example, "a*b(c)" becomes
        /// "a\2ab\28c\29". Null or empty input is returned as it is.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // The backslash is escaped as well, so existing backslashes in the input can't
                    // be read back as the start of an escape sequence.
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }
           
        /// <summary>
        /// Finds this machine's computer object in the current domain and returns its objectSid as
        /// text through DirectoryEntryUtility. The search needs both an SPN and a DNS host name
        /// that start with the machine name followed by a dot. If no match is found, FindOne
        /// returns null and the next line throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetComputerSid()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string machineName = Environment.MachineName;
            DirectoryEntry rootEntry = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().GetDirectoryEntry();
            // Example for machine "WS01":
            // "(&(serviceprincipalname=HOST/WS01.*)(dnshostname=WS01.*))". The trailing wildcard
            // lets any DNS suffix match.
            string filter = "(&(serviceprincipalname=HOST/" + machineName + ".*)(dnshostname=" + machineName + ".*))";
            DirectorySearcher searcher = new DirectorySearcher(rootEntry, filter);
            SearchResult result = searcher.FindOne();
            DirectoryEntry machineEntry = result.GetDirectoryEntry();
            string sid = DirectoryEntryUtility.GetActiveDirectoryValueAsString(CommonSchemaSettings.ObjectSid, machineEntry.Properties[CommonSchemaSettings.ObjectSid].Value);
            machineEntry.Dispose();
            searcher.Dispose();
            rootEntry.Dispose();
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return sid;
        }

        /// <summary>
        /// Encrypts the computer SID and the date text, joined by ';' as the readers of the
        /// decrypted value split it, using EncryptDecryptKey: for example "S-1-5-21-…;date". The
        /// method makes a directory query through GetComputerSid on every call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string EncryptInstalledDate(string installedDate)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            EncryptDecrypt encDenObj = new EncryptDecrypt();

            string computerSid = GetComputerSid();
            string val = string.Format("{0};{1}", computerSid, installedDate);
            string encyVal = encDenObj.Encrypt(val,EncryptDecryptKey);
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return encyVal;
        }

        /// <summary>
        /// Records the administrators' group, the feature code and the install mode in the general
        /// settings store, creating the settings when none exist and updating them otherwise.
        /// Exceptions are traced and swallowed, so a failed save leaves the caller unaware. The
        /// Tracer calls here are not gated on isDebugEnabled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveGroupNameInAD(string groupName, string groupGuid, int featuresCode, InstallationMode installMode, DataStoreSettings dataStoreSettings)
        {
            Tracer.LogEntrace(groupGuid, groupName, featuresCode.ToString());
            try
            {

                string existValue = LoadDataFromActiveDirectory(Constants.GeneralSettingClassStoreName, Constants.ClassStoreAttribute, dataStoreSettings);
                Tracer.Log(existValue);
                XElement elt = null;
                string valToWrite = string.Empty;
                // The encrypted date is computed on every call but is only written into brand-new
                // settings. The update branch keeps whatever installation date GeneralSettings
                // carried over.
                string installedDate = EncryptInstalledDate(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                if (string.IsNullOrEmpty(existValue))
                {
                    // Fresh settings take the shape savesettings containing a single
                    // generalsettings element. GetAlreadyManagedGroup and the update branch below
                    // expect exactly that shape.
                    elt = new XElement("savesettings");
                    XElement setting = new XElement("generalsettings");
                    setting.Add(new XAttribute("ProtectedUserGroupName", groupName));
                    setting.Add(new XAttribute("ProtectedUserGroupGuid", groupGuid));
                    setting.Add(new XAttribute("featurescode", featuresCode));
                    setting.Add(new XAttribute("installationdate", installedDate));
                    setting.Add(new XAttribute("installmode", installMode));
                    elt.Add(setting);
                    valToWrite = elt.ToString();
                    Tracer.Log("Now have only 1 String instance {0}", valToWrite);
                }
                else
                {
                    // Only the generalsettings child is replaced. Any other children of the stored
                    // root are kept, and the replacement is appended after them.
                    elt = XElement.Parse(existValue);
                    string tmpVal = elt.Element("generalsettings").ToString();
                    GeneralSettings gs = GeneralSettings.GetClassFromXElement(tmpVal);
                    gs.adminGroup = groupName;
                    gs.adminGroupGuid = groupGuid;
                    gs.InstalledFeaturesCode = featuresCode;
                    gs.installationMode = installMode;
                    tmpVal = GeneralSettings.GetXElemetFromClass(gs);
                    elt.Element("generalsettings").Remove();
                    elt.Add(XElement.Parse(tmpVal));
                    Tracer.Log("Now 2 instance exist. 1 from file {0}", valToWrite);
                }
                if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                {
                    Tracer.Log("ADES Storage Mode");
                    string path = "LDAP://CN=Default Domain Policy,CN=policies,CN=System," + dataStoreSettings.settingsLocation;

                    Tracer.Log(path);
                    if (DirectoryEntry.Exists(path))
                    {
                        Tracer.Log("Path Exists");
                        DirectoryEntry domainPolicyDE = new DirectoryEntry(path);
                        SaveValToClassStore(domainPolicyDE, Constants.GeneralSettingClassStoreName, Constants.ClassStoreAttribute, elt.ToString());
                        domainPolicyDE.Dispose();
                        Tracer.Log("Saving Setttings To Active Directory is Successfull");
                    }
                }
                else
                {
                    Tracer.Log("File Storage mode");
                    string dirPath = System.IO.Path.Combine(dataStoreSettings.settingsLocation, Constants.GeneralSettingClassStoreName);
                    Tracer.Log("DIR path " + dirPath);
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                        Tracer.Log("Created directory, saving file");
                    }
                    string filePath = System.IO.Path.Combine(dirPath, Constants.ClassStoreAttribute + ".xml");
                    Tracer.Log(filePath);
                    elt.Save(filePath);
                    Tracer.Log("Created file, saving contents");
                }
            }
            catch (Exception ex)
            {
                Tracer.LogException(ex);
            }
            Tracer.LogExit();
        }

        /// <summary>
        /// Writes general settings that hold only the group name and GUID to the active store. It
        /// always builds a new element, so any other general settings already stored are replaced.
        /// Failures are traced and swallowed, and unreadable data store settings make it do
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveGroupNameInAD(string groupName, string groupGuid)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(groupName, groupGuid);
            try
            {
                XElement elt = new XElement("savesettings");
                XElement setting = new XElement("generalsettings");
                setting.Add(new XAttribute("ProtectedUserGroupName", groupName));
                setting.Add(new XAttribute("ProtectedUserGroupGuid", groupGuid));
                elt.Add(setting);
                DataStoreSettings dataStoreSettings = DataStoreSettings.GetClass();
                if (dataStoreSettings != null)
                {
                    string path = "LDAP://CN=Default Domain Policy,CN=policies,CN=System," + dataStoreSettings.settingsLocation;
                    if (dataStoreSettings.storageMode == StorageMode.ActiveDirectory)
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("Storage mode is : AD");
                        if (Constants.isDebugEnabled) Tracer.Log(path);
                        if (DirectoryEntry.Exists(path))
                        {
                            if (Constants.isDebugEnabled) Tracer.Log("Path Exists");
                            DirectoryEntry domainPolicyDE = new DirectoryEntry(path);
                            SaveValToClassStore(domainPolicyDE, Constants.GeneralSettingClassStoreName, Constants.ClassStoreAttribute, elt.ToString());
                            domainPolicyDE.Dispose();
                        }
                    }
                    else
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("Storage mode is : XMLFile");
                        string dirPath = System.IO.Path.Combine(dataStoreSettings.settingsLocation, Constants.GeneralSettingClassStoreName);
                        if (Constants.isDebugEnabled) Tracer.Log("DIR path " + dirPath);
                        if (!Directory.Exists(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                            if (Constants.isDebugEnabled) Tracer.Log("Created directory, saving file");
                        }
                        string filePath = System.IO.Path.Combine(dirPath, Constants.ClassStoreAttribute + ".xml");
                        if (Constants.isDebugEnabled) Tracer.Log(filePath);
                        elt.Save(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
       
        /// <summary>
        /// Returns the first port, starting at 80, that is not in use in the system.
        /// If a port is in use it increments the port by 1 and rechecks
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetPortInUse()
        {
            bool isportInUse = true;
            int availablePort = 80;

            // The loop stops at the first port that WebConfigIIS reports as free. With 80 and 81
            // in use it returns 82. There is no upper bound, so it keeps counting until a free
            // port is reported.
            while (isportInUse)
            {
                isportInUse = WebConfigIIS.IsPortInUse(availablePort);

                if (isportInUse)
                    availablePort++;                
            }
            return availablePort; 
        }
        
        /// <summary>
        /// Returns true when WebConfigIIS reports the given port as in use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetPortInUse(int port)
        {
            return WebConfigIIS.IsPortInUse(port);
        }

        /// <summary>
        /// Expands the selected GUIDs into distinct distinguished names. Each selected object
        /// contributes its own DN, and an OU or container also contributes the DN of every object
        /// under it that the user class matches. For example, an OU holding users A and B gives
        /// [OU, A, B], and selecting A again adds nothing. Errors on one GUID skip that GUID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetAllUserOUDnsFromSelectedObjGuids(List<string> selectedGuids)
        {
            List<string> objDns = new List<string>();
            foreach(string data in selectedGuids)
            {
                try
                {
                    DirectoryEntry entry = new DirectoryEntry(string.Format("LDAP://<GUID={0}>", data));

                    string objDn = entry.Properties[CommonSchemaSettings.DistinguishedName][0].ToString();
                    if (!objDns.Contains(objDn))
                        objDns.Add(objDn);
                    
                    // The class name is compared in lower case, so only organizational units and
                    // plain containers are expanded. Any other class, such as a group, contributes
                    // only its own DN.
                    if (entry.SchemaClassName.ToLower().Equals("organizationalunit") || entry.SchemaClassName.ToLower().Equals("container"))
                    {
                        DirectoryEntry rootEntry = new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(objDn));

                        // The search runs over the whole subtree, the DirectorySearcher default.
                        // objectClass=User also matches computer objects, because the computer
                        // class derives from user.
                        DirectorySearcher ds = new DirectorySearcher(rootEntry, "objectClass=User", new string[] { "distinguishedName" });
                        // A non-zero PageSize turns on paged results, so the search is not cut off
                        // at the server's per-query size limit. Turning off CacheResults keeps the
                        // results out of the client-side cache.
                        ds.PageSize = 10000;
                        ds.CacheResults = false;
                        SearchResultCollection results = ds.FindAll();
                        foreach (SearchResult result in results)
                        {
                            objDn = result.Properties["distinguishedName"][0].ToString();
                            if (!objDns.Contains(objDn))
                                objDns.Add(objDn);
                        }
                        results.Dispose();
                        rootEntry.Dispose();
                        ds.Dispose();
                    }
                    entry.Dispose();
                }
                catch
                {
                }
            }
            return objDns;
        }

        /// <summary>
        /// Counts the user accounts that the selected objects cover. A single object counts as one,
        /// and an OU or container counts every person user beneath it. Unlike
        /// GetAllUserOUDnsFromSelectedObjGuids, the count is not de-duplicated. For example, an OU
        /// holding 5 users plus one of those users selected separately gives 6. A GUID that fails
        /// to bind is skipped and adds nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetAppliedUsersCount(List<string> selectedGuids)
        {
            int success = 0;
            foreach (string data in selectedGuids)
            {
                try
                {
                    DirectoryEntry entry = new DirectoryEntry(string.Format("LDAP://<GUID={0}>", data));
                    string objDn = entry.Properties[CommonSchemaSettings.DistinguishedName][0].ToString();

                    if (entry.SchemaClassName.ToLower().Equals("organizationalunit") || entry.SchemaClassName.ToLower().Equals("container"))
                    {
                        DirectoryEntry rootEntry = new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(objDn));

                        // objectCategory=person together with objectClass=user leaves out computer
                        // objects, which also carry the user class.
                        string filter = "(&(objectClass=user)(objectCategory=person))";
                        DirectorySearcher ds = new DirectorySearcher(rootEntry, filter, new string[] { "samaccountname" });
                        ds.PageSize = 10000;
                        ds.CacheResults = false;
                        SearchResultCollection results = ds.FindAll();
                        // results.Count enumerates the whole paged result set to get the number.
                        success += results.Count;
                        results.Dispose();
                        rootEntry.Dispose();
                        ds.Dispose();
                    }
                    else
                        success++;
                    entry.Dispose();
                }
                catch
                {
                }
            }
            return success;
        }

        #endregion
    }
}
