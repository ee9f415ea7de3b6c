/*
 * Stand-in for System.DirectoryServices written for this project: no Active Directory can be had here.
 * Access rules of directory objects (DirectoryEntry.ObjectSecurity), built on the access-rule base
 * types of System.Security.AccessControl. The explicit rules of an object are kept with it in the
 * directory file; inherited rules are the inheritable rules of its ancestors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace System.DirectoryServices
{
    [Flags]
    public enum ActiveDirectoryRights
    {
        CreateChild = 1, DeleteChild = 2, ListChildren = 4, Self = 8, ReadProperty = 16, WriteProperty = 32,
        DeleteTree = 64, ListObject = 128, ExtendedRight = 256, Delete = 65536, ReadControl = 131072,
        GenericExecute = 131076, GenericWrite = 131112, GenericRead = 131220, WriteDacl = 262144,
        WriteOwner = 524288, GenericAll = 983551, Synchronize = 1048576, AccessSystemSecurity = 16777216
    }

    public enum ActiveDirectorySecurityInheritance { None = 0, All = 1, Descendents = 2, SelfAndChildren = 3, Children = 4 }

    public enum PropertyAccess { Read = 0, Write = 1 }

    public class ActiveDirectoryAccessRule : ObjectAccessRule
    {
        public ActiveDirectoryAccessRule(IdentityReference identity, ActiveDirectoryRights adRights, AccessControlType type)
            : this(identity, adRights, type, Guid.Empty, ActiveDirectorySecurityInheritance.None) { }

        public ActiveDirectoryAccessRule(IdentityReference identity, ActiveDirectoryRights adRights, AccessControlType type, Guid objectType, ActiveDirectorySecurityInheritance inheritanceType)
            : this(identity, (int)adRights, type, objectType, inheritanceType, false) { }

        internal ActiveDirectoryAccessRule(IdentityReference identity, int mask, AccessControlType type, Guid objectType, ActiveDirectorySecurityInheritance inheritance, bool isInherited)
            : base(identity, mask, isInherited,
                  inheritance == ActiveDirectorySecurityInheritance.None ? InheritanceFlags.None : InheritanceFlags.ContainerInherit,
                  Propagation(inheritance), objectType, Guid.Empty, type)
        {
            InheritanceType = inheritance;
        }

        static PropagationFlags Propagation(ActiveDirectorySecurityInheritance i)
        {
            switch (i)
            {
                case ActiveDirectorySecurityInheritance.Descendents: return PropagationFlags.InheritOnly;
                case ActiveDirectorySecurityInheritance.SelfAndChildren: return PropagationFlags.NoPropagateInherit;
                case ActiveDirectorySecurityInheritance.Children: return PropagationFlags.InheritOnly | PropagationFlags.NoPropagateInherit;
                default: return PropagationFlags.None;
            }
        }

        public ActiveDirectoryRights ActiveDirectoryRights { get { return (ActiveDirectoryRights)AccessMask; } }
        public ActiveDirectorySecurityInheritance InheritanceType { get; private set; }
    }

    /// <summary>Read or write access to one attribute, named by its schemaIDGUID.</summary>
    public sealed class PropertyAccessRule : ActiveDirectoryAccessRule
    {
        public PropertyAccessRule(IdentityReference identity, AccessControlType type, PropertyAccess access, Guid propertyType)
            : base(identity, access == PropertyAccess.Read ? ActiveDirectoryRights.ReadProperty : ActiveDirectoryRights.WriteProperty,
                  type, propertyType, ActiveDirectorySecurityInheritance.None) { }
    }

    /// <summary>The access rules of one directory object; changes are written by the entry's CommitChanges.</summary>
    public class ActiveDirectorySecurity
    {
        readonly List<Ace> explicitAces;
        readonly List<Ace> inherited;

        public ActiveDirectorySecurity() : this(Enumerable.Empty<Ace>(), new List<Ace>()) { }

        internal ActiveDirectorySecurity(IEnumerable<Ace> explicitAces, List<Ace> inherited)
        {
            this.explicitAces = explicitAces.ToList();
            this.inherited = inherited;
        }

        internal bool Modified;
        internal List<Ace> Explicit { get { return explicitAces; } }

        public void AddAccessRule(ActiveDirectoryAccessRule rule)
        {
            // Appends a separate entry each time; the library instead merges a rule into an
            // existing entry of the same identity, type and flags.
            explicitAces.Add(ToAce(rule));
            Modified = true;
        }

        /// <summary>Takes the rule's rights away from the explicit rules of the same identity, type, object type and inheritance.</summary>
        public bool RemoveAccessRule(ActiveDirectoryAccessRule rule)
        {
            var a = ToAce(rule);
            bool removed = false;
            foreach (var x in explicitAces.Where(x => x.Sid == a.Sid && x.Type == a.Type && x.ObjectType == a.ObjectType
                && x.Inherit == a.Inherit && (x.Mask & a.Mask) != 0).ToList())
            {
                x.Mask &= ~a.Mask;
                if (x.Mask == 0) explicitAces.Remove(x);
                removed = true;
            }
            Modified |= removed;
            return removed;
        }

        /// <summary>Rules with their identities as SecurityIdentifier, or as NTAccount (DOMAIN\name) when asked and known to the directory.</summary>
        public AuthorizationRuleCollection GetAccessRules(bool includeExplicit, bool includeInherited, Type targetType)
        {
            var rules = new AuthorizationRuleCollection();
            var d = DirectoryStore.Read();
            var all = new List<KeyValuePair<Ace, bool>>();
            if (includeExplicit) all.AddRange(explicitAces.Select(a => new KeyValuePair<Ace, bool>(a, false)));
            if (includeInherited) all.AddRange(inherited.Select(a => new KeyValuePair<Ace, bool>(a, true)));
            foreach (var r in all)
            {
                IdentityReference id = new SecurityIdentifier(r.Key.Sid);
                var owner = targetType == typeof(NTAccount) ? d.FindBySid(r.Key.Sid) : null;
                var dom = owner == null ? null : d.DomainOf(owner.Dn);
                if (dom != null) id = new NTAccount(DirectoryData.NetBiosName(dom), (string)owner.First("sAMAccountName"));
                rules.AddRule(new ActiveDirectoryAccessRule(id, r.Key.Mask, r.Key.Type, r.Key.ObjectType, (ActiveDirectorySecurityInheritance)r.Key.Inherit, r.Value));
            }
            return rules;
        }

        static Ace ToAce(ActiveDirectoryAccessRule rule)
        {
            string sid;
            var account = rule.IdentityReference as NTAccount;
            // Account names are looked up in this project's directory data, not by a Windows
            // account lookup; names not found there, and other identity types, fall back to
            // Translate.
            var e = account == null ? null : DirectoryStore.Read().FindAccount(account.Value, true);
            if (e != null) sid = DirectoryData.SidString((byte[])e.First("objectSid"));
            else sid = rule.IdentityReference.Translate(typeof(SecurityIdentifier)).Value;
            return new Ace
            {
                Sid = sid, Mask = (int)rule.ActiveDirectoryRights, Type = rule.AccessControlType,
                ObjectType = rule.ObjectType, Inherit = (int)rule.InheritanceType
            };
        }
    }
}
