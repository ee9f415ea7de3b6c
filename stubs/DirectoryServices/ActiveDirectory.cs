/*
 * Stand-in for System.DirectoryServices.ActiveDirectory written for this project: no Active Directory
 * can be had here. Domains, the forest, domain controllers and the schema, read from the shared
 * directory file of DirectoryStore.cs: a domain is an entry of class domainDNS (the first one is the
 * current domain), its controllers are the computers under OU=Domain Controllers, and an attribute
 * is in the schema when the file's <schema> list names it or when any entry holds it.
 */
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace System.DirectoryServices.ActiveDirectory
{
    public class ActiveDirectoryObjectNotFoundException : Exception
    {
        public ActiveDirectoryObjectNotFoundException(string message, Type type, string name) : base(message)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; private set; }
        public string Name { get; private set; }
    }

    public class ActiveDirectoryOperationException : Exception
    {
        public ActiveDirectoryOperationException(string message) : base(message) { }
    }

    public class Domain : IDisposable
    {
        readonly string dn;

        internal Domain(Entry entry)
        {
            dn = entry.Dn;
            Name = DirectoryData.DnsName(entry);
        }

        /// <summary>The DNS name, e.g. example.local.</summary>
        public string Name { get; private set; }

        /// <summary>Throws when the directory holds no domain, as on a machine that is in none.</summary>
        public static Domain GetCurrentDomain()
        {
            var entry = DirectoryStore.Read().CurrentDomain;
            if (entry == null) throw new ActiveDirectoryOperationException("Current security context is not associated with an Active Directory domain or forest.");
            return new Domain(entry);
        }

        public DomainControllerCollection DomainControllers
        {
            get
            {
                var d = DirectoryStore.Read();
                var entry = d.Find(dn) ?? throw new ActiveDirectoryOperationException("The domain " + Name + " no longer exists.");
                return new DomainControllerCollection(d.DomainControllers(entry).Select(c => new DomainController(c, this)).ToArray());
            }
        }

        public DirectoryEntry GetDirectoryEntry() { return new DirectoryEntry("LDAP://" + LdapPath.Escape(dn)); }
        public override string ToString() { return Name; }
        public void Dispose() { }
    }

    public class DomainController : IDisposable
    {
        internal DomainController(Entry entry, Domain domain)
        {
            Name = (entry.First("dNSHostName") ?? entry.First("cn")) as string;
            Domain = domain;
        }

        /// <summary>The DNS host name (dNSHostName of the computer object).</summary>
        public string Name { get; private set; }
        public Domain Domain { get; private set; }
        public override string ToString() { return Name; }
        public void Dispose() { }
    }

    public class DomainControllerCollection : ReadOnlyCollectionBase
    {
        internal DomainControllerCollection(DomainController[] controllers) { InnerList.AddRange(controllers); }
        public DomainController this[int index] { get { return (DomainController)InnerList[index]; } }
    }

    public class DomainCollection : ReadOnlyCollectionBase
    {
        internal DomainCollection(Domain[] domains) { InnerList.AddRange(domains); }
        public Domain this[int index] { get { return (Domain)InnerList[index]; } }
    }

    public class Forest : IDisposable
    {
        Forest(string name) { Name = name; }

        /// <summary>The DNS name of the forest root domain (the first domain).</summary>
        public string Name { get; private set; }

        public static Forest GetCurrentForest() { return new Forest(Domain.GetCurrentDomain().Name); }

        public DomainCollection Domains
        {
            get { return new DomainCollection(DirectoryStore.Read().Domains.Select(e => new Domain(e)).ToArray()); }
        }

        public override string ToString() { return Name; }
        public void Dispose() { }
    }

    public class ActiveDirectorySchema : IDisposable
    {
        public static ActiveDirectorySchema GetCurrentSchema()
        {
            Domain.GetCurrentDomain();
            return new ActiveDirectorySchema();
        }

        /// <summary>Throws ActiveDirectoryObjectNotFoundException when the attribute is not in the schema.</summary>
        public ActiveDirectorySchemaProperty FindProperty(string ldapDisplayName)
        {
            bool? single = DirectoryStore.Read().SingleValued(ldapDisplayName);
            if (single == null)
                throw new ActiveDirectoryObjectNotFoundException("The property " + ldapDisplayName + " does not exist in the schema.", typeof(ActiveDirectorySchemaProperty), ldapDisplayName);
            return new ActiveDirectorySchemaProperty(ldapDisplayName, single.Value);
        }

        public void Dispose() { }
    }

    public class ActiveDirectorySchemaProperty : IDisposable
    {
        internal ActiveDirectorySchemaProperty(string name, bool singleValued)
        {
            Name = name;
            IsSingleValued = singleValued;
            // A stable schemaIDGUID made from the name, so every process gives the same one.
            using (var md5 = MD5.Create()) SchemaGuid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
        }

        public string Name { get; private set; }
        public bool IsSingleValued { get; private set; }
        public Guid SchemaGuid { get; private set; }
        public override string ToString() { return Name; }
        public void Dispose() { }
    }
}
