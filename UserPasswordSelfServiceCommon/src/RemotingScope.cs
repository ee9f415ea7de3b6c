/*
 * Converts remote directory scope settings between XML text and a list of RemotingScopeDetails,
 * encrypting each service-account password on write and decrypting it on read. Every reader ends
 * in GetClassFromXElement: a settings file, a web.config connection string or a raw string is
 * turned into XML text and parsed there. The lookup methods parse the whole string again on each
 * call before searching it. GetXElementFromClass writes the same root-with-scope-children layout
 * that GetClassFromXElement reads, and the single-scope pair GetRemotingScopeStringFromClass and
 * GetRemotingScopeDetailsFromXElement does the same for one scope element. The name constants at
 * the end are shared by both directions, so renaming one changes the stored format for reading and
 * writing alike.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Runtime.CompilerServices;

using System.Configuration;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Xml.Linq;

using JiJi.Utilities;
using ElreVan.Utilities;
using ElreVan.ElreVanSystem.Security;
using JiJi.JiJiSystem.DirectoryServices;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Holds an ordered list of scope details and no other state, so a new instance is simply an
    /// empty list.
    /// </summary>
    public class RemotingScope
    {
        #region Construction

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemotingScope()
        {
        }

        #endregion

        #region Methods

        #region Encrypted String methods

        #region GetClassFromXml

        /// <summary>
        /// This method returns the class from given xml element string file path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScope GetClassFromXml(string filePath)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(filePath);

            // Starts with an empty scope so that a missing file yields an empty list rather than
            // null.
            RemotingScope scope = new RemotingScope();
            if (File.Exists(filePath))
            {
                // The file is loaded and turned back into a string only so that the one string
                // parser can be reused; a malformed file throws from Load.
                XElement element = XElement.Load(filePath);
                scope = RemotingScope.GetClassFromXElement(element.ToString());
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return scope;
        }

        #endregion

        #region GetClassFromXElement

        /// <summary>
        /// This method returns the class from given xml element string
        /// </summary>
        /// <param name="xElementStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScope GetClassFromXElement(string xElementStr)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(xElementStr);

            RemotingScope remotingScope = new RemotingScope();

            // Read from xml string if any
            if (!String.IsNullOrEmpty(xElementStr))
            {
                // Null or empty input skips this block and returns an empty list. Every child of
                // the root is taken as one scope whatever its element name, and the root's own
                // name is not checked.
                XElement element = XElement.Parse(xElementStr);

                foreach (XElement scope in element.Elements())
                {
                    // Collect the required infrmation from xml element
                    RemotingScopeDetails details = new RemotingScopeDetails();
                    // domain, displayName, value and url are required: when one is absent
                    // Attribute returns null and reading Value throws. That exception is not
                    // caught here, so one incomplete scope fails the whole parse.
                    details.domain = scope.Attribute(domainAttribute).Value;
                    details.scopeDisplayName = scope.Attribute(displayNameAttribute).Value;
                    details.scopeDn = scope.Attribute(valueAttribute).Value;

                    // A missing objectGuid is passed over silently, leaving the field at its
                    // default.
                    try
                    {
                        // set the objectguid
                        details.objectGuid = scope.Attribute(objectGuid).Value;
                    }
                    catch (Exception) { }                

                    // Added a try catch block for username attribute so that old UPSMR settings files could also be read                    
                    try
                    {
                        details.userName = scope.Attribute(userNameAttribute).Value;
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);

                        // A missing userName becomes an empty string rather than null.
                        details.userName = string.Empty;
                    }

                    // Added a try catch block for password attribute so that old UPSMR settings files could also be read                    
                    try
                    {
                        // Get password and decrypt them.
                        string encryptedPassword = scope.Attribute(passwordAttribute).Value;
                        // A missing password attribute or a failed decryption is only traced when
                        // debugging is on; the password field then keeps its initial value and the
                        // scope is still added.
                        EncryptDecrypt encryptDecrypt = new EncryptDecrypt();
                        string password = encryptDecrypt.Decrypt(encryptedPassword, EncryptDecrypt.EncryptDecryptKey);
                        details.password = SecureStringUtil.GetSecureStringFromPasswordString(password);
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled)
                            Tracer.LogException(ex);
                    }

                    // Get the url for the scope
                    details.url = scope.Attribute(urlAttribute).Value;

                    // Scopes are added in document order, which is why the lookup methods return
                    // the earliest match.
                    remotingScope.remotingScopeDetails.Add(details);
                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return remotingScope;
        }

        #endregion

        #region GetRemotingScopeDetailsFromScope

        /// <summary>
        /// This method returns the class which contains the details of the given scope from given xml element string
        /// </summary>
        /// <param name="scopeDn"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScopeDetails GetRemotingScopeDetailsFromScope(string scopeDn, string xElementStr)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(scopeDn, xElementStr);
            
            // Stays null when no scope matches, and that null is returned to the caller.
            RemotingScopeDetails details = null;

            // The string is parsed in full, decrypting every password, on each call, so every
            // lookup costs a complete parse.
            RemotingScope scope = RemotingScope.GetClassFromXElement(xElementStr);
            foreach (RemotingScopeDetails element in scope.remotingScopeDetails)
            {
                // Matching ignores case under the invariant culture and stops at the first hit, so
                // of "OU=Sales,DC=x" and "ou=sales,dc=x" the earlier one is returned.
                if (String.Equals(scopeDn, element.scopeDn, StringComparison.InvariantCultureIgnoreCase))
                {
                    details = element;
                    break;
                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return details;
        }

        #endregion

        #region GetRemotingScopeDetailsFromScopeDisplayName

        /// <summary>
        /// This methodreturns the class which contains the details of the given scope from given xml element string
        /// </summary>
        /// <param name="scopeDispName"></param>
        /// <param name="xElementStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScopeDetails GetRemotingScopeDetailsFromScopeDisplayName(string scopeDispName, string xElementStr)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(scopeDispName, xElementStr);
            
            RemotingScopeDetails details = null;

            RemotingScope scope = RemotingScope.GetClassFromXElement(xElementStr);
            foreach (RemotingScopeDetails element in scope.remotingScopeDetails)
            {
                // Same search as the DN lookup, but on the display name, again case-insensitive
                // and first match wins.
                if (String.Equals(scopeDispName, element.scopeDisplayName, StringComparison.InvariantCultureIgnoreCase))
                {
                    details = element;
                    break;
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();

            return details;
        }
        #endregion

        #region GetXElementFromClass

        /// <summary>
        /// This method returns the xml element string from this RemotingScope class
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetXElementFromClass()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The root element is remotingScope and each scope becomes a child scope element,
            // which is the layout GetClassFromXElement reads back.
            XElement element = new XElement(titleElt);
            foreach (RemotingScopeDetails scope in remotingScopeDetails)
            {
                // Get encrypted password                
                EncryptDecrypt encryptDecrypt = new EncryptDecrypt();
                // The SecureString is turned back into plain text only to be encrypted with the
                // shared EncryptDecryptKey, the same key the readers decrypt with.
                string encryptedPassword = encryptDecrypt.Encrypt(SecureStringUtil.GetPasswordStringFromSecureString(scope.password),
                                                                EncryptDecrypt.EncryptDecryptKey);

                // Collect the required infrmation inside xml element
                XElement scopeElt = new XElement(scopeAttribute);
                // Every field must be non-null, because an XAttribute built with a null value
                // throws ArgumentNullException; that includes objectGuid and userName, even though
                // reading treats them as optional.
                scopeElt.Add(new XAttribute(valueAttribute, scope.scopeDn));
                scopeElt.Add(new XAttribute(displayNameAttribute, scope.scopeDisplayName));
                scopeElt.Add(new XAttribute(userNameAttribute, scope.userName));
                scopeElt.Add(new XAttribute(urlAttribute, scope.url));
                scopeElt.Add(new XAttribute(passwordAttribute, encryptedPassword));
                scopeElt.Add(new XAttribute(domainAttribute, scope.domain));
                scopeElt.Add(new XAttribute(objectGuid, scope.objectGuid));

                // Add the above element to the outer most element
                element.Add(scopeElt);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return element.ToString();
        }

        #endregion

        #endregion

        #region SecureString methods
        
        #region GetRemotingScope
        
        /// <summary>
        /// This method gets the scope details from the web config.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScope GetRemotingScope()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Reads the configuration of the application that is currently hosted, at its own
            // virtual path.
            Configuration config = WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);
            ConnectionStringsSection section = config.ConnectionStrings;

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return RemotingScope.GetRemotingScopeFromConnectionStringsSection(section);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScope GetRemotingScope(string siteName, string virtualDirName)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(siteName, virtualDirName);

            // Opens another site's configuration by site name; the path is
            // Constants.INTERNAL_VIRTUALROOT followed by virtualDirName exactly as given, with
            // nothing inserted between them.
            Configuration config = WebConfigurationManager.OpenWebConfiguration(Constants.INTERNAL_VIRTUALROOT + virtualDirName, siteName);
            ConnectionStringsSection section = config.ConnectionStrings;

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return RemotingScope.GetRemotingScopeFromConnectionStringsSection(section);
        }

        #endregion

        #region GetRemotingScopeFromConnectionStringsSection

        /// <summary>
        /// This method gets the scope from connection strings section
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static RemotingScope GetRemotingScopeFromConnectionStringsSection(ConnectionStringsSection section)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The scope XML is stored as the ConnectionString text of the entry named by
            // Constants.RemotingScopeConnectionStringName; if that entry is absent the indexer
            // yields null and this line throws.
            string xElementStr = section.ConnectionStrings[Constants.RemotingScopeConnectionStringName].ConnectionString;

            if (Constants.isDebugEnabled) Tracer.LogExit();

            return RemotingScope.GetClassFromXElement(xElementStr);
        }

        #endregion

        #region GetRemotingScopeDetailsFromXElement

        /// <summary>
        /// This method returns the remoting scope class by reading from a xelement
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemotingScopeDetails GetRemotingScopeDetailsFromXElement(string remotingSCopeElt)
        {
            // Parses one scope element, as written by GetRemotingScopeStringFromClass, rather than
            // a root holding many. The attribute rules match GetClassFromXElement, including which
            // attributes are required, but nothing here is traced.
            XElement element = XElement.Parse(remotingSCopeElt);
            
            // Collect the required infrmation from xml element
            RemotingScopeDetails details = new RemotingScopeDetails();
            details.domain = element.Attribute(domainAttribute).Value;
            details.scopeDisplayName = element.Attribute(displayNameAttribute).Value;
            details.scopeDn = element.Attribute(valueAttribute).Value;

            try
            {
                // set the objectguid
                details.objectGuid = element.Attribute(objectGuid).Value;
            }
            catch (Exception) { }

            // Added a try catch block for username attribute so that old UPSMR settings files could also be read                    
            try
            {
                details.userName = element.Attribute(userNameAttribute).Value;
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);

                details.userName = string.Empty;
            }

            // Added a try catch block for password attribute so that old UPSMR settings files could also be read                    
            try
            {
                // Get password and decrypt them.
                string encryptedPassword = element.Attribute(passwordAttribute).Value;
                EncryptDecrypt encryptDecrypt = new EncryptDecrypt();
                string password = encryptDecrypt.Decrypt(encryptedPassword, EncryptDecrypt.EncryptDecryptKey);                
                details.password = SecureStringUtil.GetSecureStringFromPasswordString(password);
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
            }

            // Get the url for the scope
            details.url = element.Attribute(urlAttribute).Value;

            return details;
        }

        #endregion

        #region GetRemotingScopeStringFromClass

        /// <summary>
        /// This method returns the xml string from given RemotingScopeDetails class
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRemotingScopeStringFromClass(RemotingScopeDetails details)
        {
            // Get encrypted password
            EncryptDecrypt encryptDecrypt = new EncryptDecrypt();
            // Uses the same shared key as the readers, so strings from this method round-trip
            // through GetRemotingScopeDetailsFromXElement.
            string encryptedPassword = encryptDecrypt.Encrypt(SecureStringUtil.GetPasswordStringFromSecureString(details.password),
                                                            EncryptDecrypt.EncryptDecryptKey);

            // Collect the required infrmation inside xml element
            XElement scopeElt = new XElement(scopeAttribute);
            // The element is a bare scope element with no root around it; as in
            // GetXElementFromClass, any null field makes the XAttribute constructor throw.
            scopeElt.Add(new XAttribute(valueAttribute, details.scopeDn));
            scopeElt.Add(new XAttribute(displayNameAttribute, details.scopeDisplayName));
            scopeElt.Add(new XAttribute(userNameAttribute, details.userName));
            scopeElt.Add(new XAttribute(urlAttribute, details.url));
            scopeElt.Add(new XAttribute(passwordAttribute, encryptedPassword));
            scopeElt.Add(new XAttribute(domainAttribute, details.domain));
            scopeElt.Add(new XAttribute(objectGuid, details.objectGuid));

            return scopeElt.ToString();            
        }

        #endregion

        #endregion

        #endregion
        
        #region Constants
        
        /// <summary>
        /// Element and attribute names of the stored format; scopeAttribute is used as an element
        /// name, not as an attribute.
        /// </summary>
        private static readonly string titleElt = "remotingScope";
        private static readonly string scopeAttribute = "scope";
        private static readonly string valueAttribute = "value";
        private static readonly string displayNameAttribute = "displayName";
        private static readonly string userNameAttribute = "userName";
        private static readonly string urlAttribute = "url";
        private static readonly string passwordAttribute = "password";
        private static readonly string domainAttribute = "domain";
        private static readonly string objectGuid = "objectGuid";

        #endregion

        #region Public Members

        /// <summary>
        /// Public and mutable; GetXElementFromClass writes the scopes in list order.
        /// </summary>
        public List<RemotingScopeDetails> remotingScopeDetails = new List<RemotingScopeDetails>();

        #endregion
    }
}
