/*
 * Converts a scope policy, a map from scope kind to a list of names, to and from an XML string. It
 * also wraps one Windows account that can be known either by name and domain or by security
 * identifier. GetXElementFromClass writes one container element for each scope present in
 * dicPolicy. GetClassFromXElementString reads the same four containers back through
 * LoadDictionaryFromXElement. UserInfo keeps the identity it was built with and resolves the other
 * side lazily, caching the result in its fields; lookup failures are swallowed, so getters return
 * null or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Security.Principal;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Security.AccessControl;

namespace UserPasswordSelfServiceCommon
{
    [Serializable]
    public class Policy
    {
        /// <summary>
        /// Writing and reading share these names, so renaming one makes policies saved under the
        /// old name unreadable.
        /// </summary>
        private static readonly string titleElt = "policy";
        private static readonly string usersAttribute="users";
        private static readonly string groupsAttribute="groups";
        private static readonly string ousAttribute="ous";
        private static readonly string domainAttribute= "domain";

        /// <summary>
        /// A scope absent from the dictionary writes no container and reads back absent, while an
        /// empty list writes an empty container that reads back as an empty list.
        /// </summary>
        public Dictionary<ScopeType, List<string>> dicPolicy = new Dictionary<ScopeType, List<string>>();

        /// <summary>
        /// Adds one container per entry in dictionary enumeration order and returns the serialized
        /// text. Example: {User: [a, b], OU: [x]} gives
        /// &lt;policy&gt;&lt;users&gt;&lt;User&gt;a&lt;/User&gt;&lt;User&gt;b&lt;/User&gt;&lt;/users&gt;&lt;ous&gt;&lt;OU&gt;x&lt;/OU&gt;&lt;/ous&gt;&lt;/policy&gt;.
        /// A ScopeType other than the four cases adds nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        
        public string GetXElementFromClass()
        {

if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}


            XElement xElement = new XElement(titleElt);
            foreach (KeyValuePair<ScopeType, List<string>> pair in dicPolicy)
            {
                XElement xScopeElement;
                switch (pair.Key)
                {
                    case ScopeType.User:
                        xScopeElement = new XElement(usersAttribute);
                    
                        // The child name is the enum name, such as <User>; reading ignores child
                        // names and takes every child's text.
                        GetXelementFromList(xScopeElement, pair.Value,pair.Key.ToString());
                        xElement.Add(xScopeElement);
                        break;

                    case ScopeType.Group:
                        xScopeElement = new XElement(groupsAttribute);
                        GetXelementFromList(xScopeElement, pair.Value, pair.Key.ToString());
                        xElement.Add(xScopeElement);
                        break;

                    case ScopeType.OU:
                        xScopeElement = new XElement(ousAttribute);
                    
                        GetXelementFromList(xScopeElement, pair.Value, pair.Key.ToString());
                        xElement.Add(xScopeElement);
                        break;
                    
                    case ScopeType.Domain:
                        xScopeElement = new XElement(domainAttribute);
                        GetXelementFromList(xScopeElement, pair.Value, pair.Key.ToString());
                        xElement.Add(xScopeElement);
                        break;
                }
            }

if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit(xElement.ToString()); }
            return xElement.ToString();
        }

        /// <summary>
        /// Appends one child per entry in list order; an empty list leaves the container empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void GetXelementFromList(XElement xElement, List<string> list, string objType)
        {

    if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace(list.Count,objType);}

            foreach (string str in list)
            {
                xElement.Add(new XElement(objType,str));
            }

            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}
        }

        /// <summary>
        /// A null or empty string yields a policy with no scopes, and malformed XML makes
        /// XElement.Parse throw. Only the four containers directly under the root are read, each
        /// once into a fresh dictionary, so no key is added twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public static  Policy GetClassFromXElementString(string xmlString)
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace(xmlString);}

            Policy policy = new Policy();

            if (!string.IsNullOrEmpty(xmlString))
            {
                XElement xElement = XElement.Parse(xmlString);
                
    

                XElement userXElement=null;
                 XElement groupXElement = null;
                XElement ouXElement = null;
                XElement domainXElement = null;

                try
                {
                    userXElement = xElement.Element(usersAttribute);
                }
                catch
                {
                }
                try
                {
                    groupXElement=xElement.Element(groupsAttribute);
                }
                catch
                {
                }
                try
                {
                    ouXElement = xElement.Element(ousAttribute);
                }

                catch
                {
                }
                try
                {
                    domainXElement = xElement.Element(domainAttribute);
                }
                catch
                {
                }

                // A missing container is null here and is skipped, leaving that scope out of the
                // dictionary.
                LoadDictionaryFromXElement(policy.dicPolicy, userXElement, ScopeType.User);
                LoadDictionaryFromXElement(policy.dicPolicy, groupXElement, ScopeType.Group);
                LoadDictionaryFromXElement(policy.dicPolicy, ouXElement, ScopeType.OU);
                LoadDictionaryFromXElement(policy.dicPolicy, domainXElement, ScopeType.Domain);
            }
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}

            return policy;
        }

            /// <summary>
            /// Keeps document order and duplicates and does not check child names. Dictionary.Add
            /// throws if scope is already present, so each scope may be loaded only once per
            /// dictionary.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void LoadDictionaryFromXElement(Dictionary<ScopeType, List<string>> dicPolicy, XElement xElement, ScopeType scope)
        {
            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogEntrace();}

            
            if (xElement != null)
            {
                List<string> list = new List<string>();
                foreach (XElement elt in xElement.Elements())
                {
                    list.Add(elt.Value);
                }
                dicPolicy.Add(scope, list);
            }

            if (Constants.isDebugEnabled) 	{ ElreVan.Utilities.Tracer.LogExit();}
        }



    }

    /// <summary>
    /// Built from names, it holds an NTAccount; built from a SID string, it holds the string and,
    /// if it parses, a SecurityIdentifier.
    /// </summary>
    public class UserInfo
    {
        string userName;
        string domainName;
        string sid;

        SecurityIdentifier sIdentifier;
        NTAccount ntAccount;

        /// <summary>
        /// With the SID constructor the first read resolves both names from sid and caches them; if
        /// that throws, null is returned and the lookup runs again on the next read.
        /// </summary>
        public string UserName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (userName == null)
                {
                    try
                    {
                        ElreVan.Utilities.DomainUtility.getUserNameAndDomainFromSid(sid, out userName, out domainName);
                    }
                    catch
                    {
                    }
                    
                }
                return userName;
            }
        }
        /// <summary>
        /// Same lookup as UserName; whichever getter runs first fills both fields.
        /// </summary>
        public string DomainName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (domainName == null)
                {
                    try
                    {
                        ElreVan.Utilities.DomainUtility.getUserNameAndDomainFromSid(sid, out userName, out domainName);
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled) { ElreVan.Utilities.Tracer.LogException(ex); }
                    }
                }
                return domainName;
            }
        }
        /// <summary>
        /// Returns the stored SID string even if it failed to parse. Otherwise it reads the field,
        /// not SIdentifier, so it gives an empty string until SIdentifier has been read
        /// successfully.
        /// </summary>
        public string SID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (sid == null)
                {
                    if (sIdentifier != null) return sIdentifier.ToString();
                    else return "";
                }
                else return sid;
            }
        }


        /// <summary>
        /// From names, the first read translates ntAccount and caches the result. From a SID
        /// string, it is the parsed value, or null if parsing failed. A failed translation is
        /// caught and returns null.
        /// </summary>
        public SecurityIdentifier SIdentifier
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (sIdentifier == null)
                {
                    try
                    {
                        sIdentifier = (SecurityIdentifier)ntAccount.Translate(typeof(SecurityIdentifier));
                    }
                    catch (Exception ex)
                    {
                        if (Constants.isDebugEnabled) { ElreVan.Utilities.Tracer.LogException(ex); }
                    }
                }
                return sIdentifier;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public UserInfo(string userName, string domainName)
        {
            this.userName = userName;
            this.domainName = domainName;
            ntAccount = new NTAccount(domainName, userName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public UserInfo(string sid)
        {
            this.sid = sid;
            // An invalid SID string throws here; it is caught, so the object keeps sid with
            // sIdentifier null.
            try
            {
                sIdentifier = new SecurityIdentifier(sid);

            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) { ElreVan.Utilities.Tracer.LogException(ex); }
            }
            
        }
        /// <summary>
        /// May trigger the lazy lookup; if no name results it falls back to the raw SID string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override string ToString()
        {
            if (UserName != null) return UserName;
            else return sid;
        }
    }


}
