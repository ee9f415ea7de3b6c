/*
 * Reads, writes, lists and deletes a per-user enrollment record kept in the directory as a child
 * object named by Constants.UserEnrollDataID beneath the user's own object. Each method binds the
 * user through an LDAP "<SID=...>" path and derives the record's path from the user's
 * distinguished name. The XML document is stored as text in the attribute
 * Constants.EnrollmentDataAttribute. SetDataAsClassStoreInAD writes it and GetClassStoreDataFromAD
 * parses it back. Exceptions raised inside each try block are logged and swallowed, so callers see
 * null, an empty list or no effect rather than an error.
 */
using ElreVan.Utilities;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceCommon
{
    public class ClassStoreManagement
    {
        /// <summary>
        /// Fetches enrolled user data from AD
        /// </summary>
        /// <param name="userSid">user's SID</param>
        /// <returns>enrolled data stored in xelement format</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static XElement GetClassStoreDataFromAD(string userSid)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(userSid);
            XElement xElement = null;
            try
            {
                // The SID string goes into the path unchanged, and the object is not contacted
                // until a property is read on the next line.
                DirectoryEntry userEntry = new DirectoryEntry("LDAP://<SID=" + userSid + ">");
                String userEnrollDataLDAPObject = "LDAP://CN=" + Constants.UserEnrollDataID + "," + userEntry.Properties["distinguishedName"].Value.ToString();
                // Existence is checked first, so a user who never enrolled gets null without an
                // exception being logged.
                if (userEntry != null && DirectoryEntry.Exists(userEnrollDataLDAPObject))
                {
                    DirectoryEntry userEnrollEntry = new DirectoryEntry(userEnrollDataLDAPObject);
                    // The attribute holds the XML as text, so malformed text makes Parse throw,
                    // which is caught and also yields null.
                    xElement = XElement.Parse(userEnrollEntry.Properties[Constants.EnrollmentDataAttribute].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
                Tracer.Log(ex.Message);
                Tracer.Log(ex.StackTrace);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(xElement != null ? xElement.ToString() : null);
            // Null covers a user who is not enrolled, an unresolved SID and unparseable data
            // alike, so callers cannot tell these cases apart.
            return xElement;
        }

        /// <summary>
        /// set's enrolled data in AD in ClassStore    
        /// </summary>
        /// <param name="xElement">user's enroll data</param>
        /// <param name="sid">user's sid</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetDataAsClassStoreInAD(XElement xElement, string sid)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(xElement.ToString());
            // These two statements run before the try block, so a SID that cannot be bound throws
            // to the caller instead of being logged.
            DirectoryEntry userEntry = new DirectoryEntry("LDAP://<SID=" + sid + ">");
            String userEnrollDataLDAPObject = "LDAP://CN=" + Constants.UserEnrollDataID + "," + userEntry.Properties["distinguishedName"].Value.ToString();
            try
            {
                if (userEntry != null)
                {
                    // An existing record is overwritten in place, otherwise a new one is created,
                    // so repeated calls keep a single record per user.
                    if (DirectoryEntry.Exists(userEnrollDataLDAPObject))
                    {
                        DirectoryEntry userEnrollEntry = new DirectoryEntry(userEnrollDataLDAPObject);
                        userEnrollEntry.Properties[Constants.EnrollmentDataAttribute].Value = xElement.ToString();
                        userEnrollEntry.CommitChanges();
                    }
                    else
                    {
                        DirectoryEntry dnetpassword = new DirectoryEntry();
                        // The record is created directly under the user's own object.
                        String enrolledContainerLDAPPath = "LDAP://" + userEntry.Properties["distinguishedName"].Value.ToString();
                        DirectoryEntry enrolledContainer = new DirectoryEntry(enrolledContainerLDAPPath);
                        // Children.Add creates the child with schema class
                        // Constants.UserEnrollmentStoreClass, and the child is written to the
                        // directory when its own CommitChanges runs below.
                        dnetpassword = enrolledContainer.Children.Add("CN=" + Constants.UserEnrollDataID, Constants.UserEnrollmentStoreClass);
                        dnetpassword.Properties[Constants.EnrollmentDataAttribute].Value = xElement.ToString();
                        enrolledContainer.CommitChanges();
                        dnetpassword.CommitChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
                Tracer.Log(ex.Message);
                Tracer.Log(ex.StackTrace);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// returns list of enrolled users
        /// </summary>
        /// <returns>list of enrolled users</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> GetEnrolledUserList()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            List<String> Sids = new List<String>();
            try
            {
                // Every domain of the current forest is searched from its root, so enrollments in
                // any domain are collected.
                foreach (Domain domain in Forest.GetCurrentForest().Domains)
                {
                    DirectoryEntry DomainDE = domain.GetDirectoryEntry();
                    DirectorySearcher searcher = new DirectorySearcher(DomainDE);
                    // SetDataAsClassStoreInAD creates objects of Constants.UserEnrollmentStoreClass.
                    searcher.Filter = "(&(objectclass=" + Constants.UserEnrollmentStoreClass + ")(cn=" + Constants.UserEnrollDataID + "))";
                    SearchResultCollection results = searcher.FindAll();
                    foreach (SearchResult result in results)
                    {
                        var property = result.GetDirectoryEntry().Parent.Properties["objectSid"].Value;
                        // Only a value that is a byte array is converted, and any other value is
                        // skipped without adding an entry.
                        byte[] arrSid = property as byte[];
                        if (arrSid != null)
                        {
                            // The binary SID is read from offset 0 and stored in its string form,
                            // the form the other methods take as input.
                            var sid = new SecurityIdentifier(arrSid, 0);
                            Sids.Add(sid.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in any domain ends the whole scan, and the SIDs gathered before it
                // are still returned.
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
                Tracer.Log(ex.Message);
                Tracer.Log(ex.StackTrace);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Sids.Count);
            return Sids;
        }

        /// <summary>
        /// Remove's ClassStore from AD
        /// </summary>
        /// <param name="sid">user's sid</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RemoveClassStore(string sid)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(sid);
            DirectoryEntry userEntry = new DirectoryEntry("LDAP://<SID=" + sid + ">");
            try
            {
                if (userEntry != null)
                {
                    // Only the user's direct children are enumerated and compared by cn against
                    // Constants.UserEnrollDataID.
                    foreach (DirectoryEntry entry in userEntry.Children)
                    {
                        if (entry.Properties["cn"].Value.ToString() == Constants.UserEnrollDataID)
                        {
                            // DeleteTree removes the matched object together with everything
                            // beneath it, and the break stops the scan after the first match.
                            entry.DeleteTree();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
                Tracer.Log(ex.Message);
                Tracer.Log(ex.StackTrace);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
    }
}
