/*
 * Stand-in for System.DirectoryServices written for this project: no Active Directory can be had here.
 * This file holds the directory itself; DirectoryEntry.cs, DirectorySearcher.cs, Security.cs and
 * ActiveDirectory.cs give the System.DirectoryServices(.ActiveDirectory) types the project calls.
 *
 * Setting: the whole directory lives in ONE XML file, shared by every process of the program (web
 * application and service). Its path is read from the environment variable DIRECTORY_STANDIN_FILE or,
 * when that is absent, from the appSettings key "DirectoryStandInFile" of the running program's config
 * (System.Configuration.ConfigurationManager.AppSettings); a relative path is taken from the program's
 * base directory. Start the file as a copy of seed/directory.xml (the copy is rewritten as it is used).
 *
 * File format:
 *   <directory nextRid="1200">
 *     <schema><attribute name="mail" singleValued="true"/>...</schema>   attributes known to the schema
 *     <entry dn="CN=Jane Doe,OU=Sales,DC=example,DC=local" password="sha256:salt:hash">
 *       <a n="objectClass">top</a><a n="objectClass">user</a>   one element per value; t gives the type:
 *       <a n="userAccountControl" t="i">512</a>                  i Int32, l Int64, b base64 bytes,
 *       <ace sid="S-1-5-..." mask="48" type="Allow" objectType="guid" inherit="1"/>   d DateTime, t Boolean
 *     </entry>
 *   </directory>
 * Seed conveniences, settled on first load and written back: class="user" stands for the objectClass
 * chain; missing objectGUID, distinguishedName, name, naming attribute (cn/ou/dc), objectCategory,
 * account defaults and the other half of a member/memberOf pair are filled in; a domain (objectClass
 * domainDNS) without objectSid gets a new domain SID; a user, group or computer without objectSid gets
 * the domain SID plus its rid="..." or the next free RID; initialPassword="..." is replaced by its
 * salted SHA-256 hash (pwdLastSet becomes now unless the entry gives it). The machine this runs on
 * stands for a domain member: its computer object (CN=<machine name>,CN=Computers,<domain>) is added
 * when missing, as joining the domain would.
 *
 * Sharing: a reader re-reads the file when its time stamp or length changed. Every change takes a
 * cross-process lock (<file>.lock, opened with FileShare.None and locked with FileStream.Lock, retried),
 * re-reads the file, applies the change, writes a temporary file and renames it over the directory file.
 * Large integers (pwdLastSet, lockoutTime, ...) are Int64 file times, not IADsLargeInteger objects.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace System.DirectoryServices
{
    internal sealed class Ace
    {
        public string Sid;
        public int Mask;
        public AccessControlType Type;
        public Guid ObjectType;
        public int Inherit;
        public Ace Clone() { return (Ace)MemberwiseClone(); }
    }

    /// <summary>One directory object: its DN, attributes (case-insensitive names), password hash and ACL.</summary>
    internal sealed class Entry
    {
        public string Dn;
        public string Password;
        public Dictionary<string, List<object>> Attrs = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
        public List<Ace> Acl = new List<Ace>();

        public List<object> Get(string name) { List<object> v; return Attrs.TryGetValue(name, out v) ? v : new List<object>(); }
        public object First(string name) { var v = Get(name); return v.Count > 0 ? v[0] : null; }
        public long Long(string name) { var v = First(name); return v == null ? 0 : Convert.ToInt64(v, CultureInfo.InvariantCulture); }
        public bool Is(string objectClass) { return Get("objectClass").Any(c => DirectoryData.Eq(c as string, objectClass)); }
        public string LastClass { get { var l = Get("objectClass"); return l.Count == 0 ? "" : (string)l[l.Count - 1]; } }

        public void Set(string name, params object[] values)
        {
            if (values == null || values.Length == 0) Attrs.Remove(name);
            else Attrs[name] = values.ToList();
        }

        public static object CloneValue(object v) { var b = v as byte[]; return b != null ? b.Clone() : v; }

        public Entry Clone()
        {
            var e = new Entry { Dn = Dn, Password = Password, Acl = Acl.Select(a => a.Clone()).ToList() };
            foreach (var kv in Attrs) e.Attrs[kv.Key] = kv.Value.Select(CloneValue).ToList();
            return e;
        }
    }

    /// <summary>Distinguished-name helpers (RFC 4514 escapes are kept inside an RDN).</summary>
    internal static class Dn
    {
        public static List<string> Split(string dn)
        {
            var parts = new List<string>();
            if (string.IsNullOrWhiteSpace(dn)) return parts;
            var sb = new StringBuilder();
            for (int i = 0; i < dn.Length; i++)
            {
                char c = dn[i];
                if (c == '\\' && i + 1 < dn.Length) { sb.Append(c).Append(dn[++i]); continue; }
                if (c == ',' || c == ';') { parts.Add(Clean(sb.ToString())); sb.Clear(); continue; }
                sb.Append(c);
            }
            parts.Add(Clean(sb.ToString()));
            return parts;
        }

        static string Clean(string rdn)
        {
            int eq = rdn.IndexOf('=');
            return eq < 0 ? rdn.Trim() : rdn.Substring(0, eq).Trim() + "=" + rdn.Substring(eq + 1).Trim();
        }

        public static string Canon(string dn) { return string.Join(",", Split(dn)); }
        public static string Key(string dn) { return Canon(dn).ToLowerInvariant(); }
        public static string Parent(string dn) { return string.Join(",", Split(dn).Skip(1)); }
        public static string Rdn(string dn) { return Split(dn).FirstOrDefault() ?? ""; }
        public static string RdnType(string dn) { var r = Rdn(dn); int eq = r.IndexOf('='); return eq < 0 ? "cn" : r.Substring(0, eq); }

        public static string RdnValue(string dn)
        {
            var r = Rdn(dn);
            string v = r.Substring(r.IndexOf('=') + 1);
            var sb = new StringBuilder();
            for (int i = 0; i < v.Length; i++)
            {
                if (v[i] != '\\' || i + 1 >= v.Length) { sb.Append(v[i]); continue; }
                int hex;
                if (i + 2 < v.Length && int.TryParse(v.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex))
                { sb.Append((char)hex); i += 2; }
                else sb.Append(v[++i]);
            }
            return sb.ToString();
        }

        public static bool IsUnder(string dn, string baseDn)
        {
            string k = Key(dn), b = Key(baseDn);
            return b.Length == 0 || k == b || k.EndsWith("," + b, StringComparison.Ordinal);
        }
    }

    /// <summary>An ADsPath split up: LDAP://[server/](DN | &lt;GUID=..&gt; | &lt;SID=..&gt; | RootDSE).</summary>
    internal sealed class LdapPath
    {
        public string Server, DnText = "", Guid, Sid;
        public bool RootDse;

        public static LdapPath Parse(string path)
        {
            var p = new LdapPath();
            string s = path ?? "";
            int scheme = s.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) s = s.Substring(scheme + 3);
            else if (s.EndsWith(":", StringComparison.Ordinal)) s = "";
            int slash = s.IndexOf('/'), eq = s.IndexOf('='), lt = s.IndexOf('<');
            if (slash >= 0 && (eq < 0 || slash < eq) && (lt < 0 || slash < lt))
            { p.Server = s.Substring(0, slash); s = s.Substring(slash + 1); }
            else if (s.Length > 0 && eq < 0 && lt < 0 && !DirectoryData.Eq(s, "RootDSE"))
            { p.Server = s; s = ""; }
            s = s.Replace("\\/", "/");
            if (DirectoryData.Eq(s, "RootDSE")) p.RootDse = true;
            else if (s.StartsWith("<GUID=", StringComparison.OrdinalIgnoreCase)) p.Guid = s.Substring(6).TrimEnd('>');
            else if (s.StartsWith("<SID=", StringComparison.OrdinalIgnoreCase)) p.Sid = s.Substring(5).TrimEnd('>');
            else p.DnText = s;
            return p;
        }

        public string Prefix { get { return "LDAP://" + (Server != null ? Server + "/" : ""); } }
        public static string Escape(string dn) { return dn.Replace("/", "\\/"); }
    }

    internal static class Errors
    {
        static DirectoryServicesCOMException Make(string message, uint hr, int ext, string extMessage)
        {
            return new DirectoryServicesCOMException(message, unchecked((int)hr), ext, extMessage);
        }
        public static Exception NoSuchObject() { return Make("There is no such object on the server.", 0x80072030, 0x208D, "0000208D: NameErr: DSID-03100213, problem 2001 (NO_OBJECT), data 0"); }
        public static Exception AlreadyExists() { return Make("The object already exists.", 0x80071392, 0x2071, "00002071: UpdErr: DSID-031A11D8, problem 6005 (ENTRY_EXISTS), data 0"); }
        public static Exception NotLeaf() { return Make("The directory service can perform the requested operation only on a leaf object.", 0x80072015, 0x2015, "00002015: UpdErr: DSID-031A0D6E, problem 6003 (CANT_ON_NON_LEAF), data 0"); }
        public static Exception ServerDown() { return Make("The server is not operational.", 0x8007203A, 0, ""); }
        public static Exception UnknownName() { return new COMException("Unknown name.", unchecked((int)0x80020006)); }
        public static Exception WrongPassword() { return Make("The specified network password is not correct.", 0x80070056, 0x56, ""); }
        public static Exception PasswordPolicy()
        {
            return Make("The password does not meet the password policy requirements. Check the minimum password length, password complexity and password history requirements.",
                0x800708C5, 0x8C5, "0000052D: Constr: DSID-03191083, problem 1005 (CONSTRAINT_ATT_TYPE), data 0");
        }

        /// <summary>A failed bind; code is the AD sub-code (52e bad credentials, 775 locked, 533 disabled, 532 expired, 773 must change).</summary>
        public static Exception Logon(string code)
        {
            string message;
            switch (code)
            {
                case "775": message = "The referenced account is currently locked out and may not be logged on to."; break;
                case "533": message = "Logon failure: account currently disabled."; break;
                case "532": message = "The password for this account has expired."; break;
                case "773": message = "The user's password must be changed before logging on the first time."; break;
                default: message = "The user name or password is incorrect."; break;
            }
            int win32 = int.Parse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Make(message, 0x80070000u | (uint)win32, win32,
                "8009030C: LdapErr: DSID-0C0906B5, comment: AcceptSecurityContext error, data " + code + ", v4563");
        }
    }

    /// <summary>One snapshot of the whole directory, with the rules that keep it consistent.</summary>
    internal sealed class DirectoryData
    {
        public readonly List<Entry> Entries = new List<Entry>();
        readonly Dictionary<string, Entry> byDn = new Dictionary<string, Entry>();
        public readonly Dictionary<string, bool> Schema = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        public int NextRid = 1100;

        public static bool Eq(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static long Now { get { return DateTime.UtcNow.ToFileTimeUtc(); } }

        public Entry Find(string dn) { Entry e; return dn != null && byDn.TryGetValue(Dn.Key(dn), out e) ? e : null; }
        public void Add(Entry e) { Entries.Add(e); byDn[Dn.Key(e.Dn)] = e; }
        public Entry FindByGuid(Guid g) { return Entries.FirstOrDefault(e => e.First("objectGUID") is byte[] b && b.Length == 16 && new Guid(b) == g); }
        public Entry FindBySid(string sid) { return Entries.FirstOrDefault(e => e.First("objectSid") is byte[] b && Eq(SidString(b), sid)); }
        public IEnumerable<Entry> Domains { get { return Entries.Where(e => e.Is("domainDNS")); } }
        public Entry CurrentDomain { get { return Domains.FirstOrDefault(); } }
        public Entry DomainOf(string dn) { return Domains.Where(d => Dn.IsUnder(dn, d.Dn)).OrderByDescending(d => d.Dn.Length).FirstOrDefault(); }
        public IEnumerable<Entry> ChildrenOf(string dn) { string k = Dn.Key(dn); return Entries.Where(e => e.Dn.Length > 0 && Dn.Key(Dn.Parent(e.Dn)) == k); }

        public static string DnsName(Entry domain) { return string.Join(".", Dn.Split(domain.Dn).Select(Dn.RdnValue)); }
        public static string NetBiosName(Entry domain) { return (domain.First("nETBIOSName") as string) ?? Dn.RdnValue(domain.Dn).ToUpperInvariant(); }
        public static byte[] SidBytes(string sid) { var s = new SecurityIdentifier(sid); var b = new byte[s.BinaryLength]; s.GetBinaryForm(b, 0); return b; }
        public static string SidString(byte[] b) { return new SecurityIdentifier(b, 0).Value; }
        static bool IsPrincipal(Entry e) { return e.Is("user") || e.Is("group"); }

        public IEnumerable<Entry> DomainControllers(Entry domain)
        {
            return Entries.Where(e => e.Is("computer") && Dn.IsUnder(e.Dn, "OU=Domain Controllers," + domain.Dn));
        }

        public static bool Same(object a, object b)
        {
            if (a is byte[] x && b is byte[] y) return x.SequenceEqual(y);
            if (a is string || b is string) return Eq(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
            return Equals(a, b);
        }

        /// <summary>Resolves an ADsPath to its entry (RootDSE is built on the fly); null when there is no such object.</summary>
        public Entry Resolve(LdapPath p)
        {
            if (p.Server != null && !KnownServer(p.Server)) throw Errors.ServerDown();
            if (p.RootDse) return RootDse();
            if (p.Guid != null)
            {
                Guid g;
                if (p.Guid.Length == 32 && p.Guid.IndexOf('-') < 0) return FindByGuid(new Guid(Hex(p.Guid)));
                return Guid.TryParse(p.Guid, out g) ? FindByGuid(g) : null;
            }
            if (p.Sid != null)
            {
                try { return FindBySid(p.Sid.StartsWith("S-", StringComparison.OrdinalIgnoreCase) ? p.Sid : SidString(Hex(p.Sid))); }
                catch (ArgumentException) { return null; }
            }
            return p.DnText.Length == 0 ? CurrentDomain : Find(p.DnText);
        }

        static byte[] Hex(string s)
        {
            var b = new byte[s.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = byte.Parse(s.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return b;
        }

        /// <summary>A server part names this directory when it is a domain's name, a domain controller or this machine.</summary>
        bool KnownServer(string server)
        {
            string host = server.Split(':')[0];
            if (Eq(host, "localhost") || host == "127.0.0.1" || host == "::1" || Eq(host, Environment.MachineName)) return true;
            return Domains.Any(d => Eq(host, DnsName(d)) || Eq(host, NetBiosName(d)) || DomainControllers(d).Any(c =>
                Eq(host, c.First("dNSHostName") as string) || Eq(host, c.First("cn") as string)));
        }

        Entry RootDse()
        {
            var e = new Entry { Dn = "" };
            var dom = CurrentDomain;
            e.Set("objectClass", "top");
            if (dom == null) return e;
            e.Set("defaultNamingContext", dom.Dn);
            e.Set("rootDomainNamingContext", dom.Dn);
            e.Set("configurationNamingContext", "CN=Configuration," + dom.Dn);
            e.Set("schemaNamingContext", "CN=Schema,CN=Configuration," + dom.Dn);
            e.Set("namingContexts", Domains.Select(d => (object)d.Dn).ToArray());
            var dc = DomainControllers(dom).FirstOrDefault();
            if (dc != null) e.Set("dnsHostName", dc.First("dNSHostName"));
            return e;
        }

        /// <summary>The account a bind (or an NTAccount) names: a DN, DOMAIN\sam, a user principal name, sam@dns-domain or a bare sAMAccountName.</summary>
        public Entry FindAccount(string user, bool groupsToo = false)
        {
            if (string.IsNullOrEmpty(user)) return null;
            var accounts = Entries.Where(e => e.Is("user") || (groupsToo && e.Is("group")));
            if (user.Contains("=")) { var e = Find(user); return e != null && accounts.Contains(e) ? e : null; }
            string sam = user, domain = null;
            int bs = user.IndexOf('\\'), at = user.LastIndexOf('@');
            if (bs >= 0) { domain = user.Substring(0, bs); sam = user.Substring(bs + 1); }
            else if (at >= 0)
            {
                var byUpn = accounts.FirstOrDefault(e => Eq(e.First("userPrincipalName") as string, user));
                if (byUpn != null) return byUpn;
                domain = user.Substring(at + 1); sam = user.Substring(0, at);
            }
            Entry dom = domain == null ? null : Domains.FirstOrDefault(d => Eq(NetBiosName(d), domain) || Eq(DnsName(d), domain));
            if (domain != null && dom == null) return null;
            return accounts.FirstOrDefault(e => (dom == null || Dn.IsUnder(e.Dn, dom.Dn)) && Eq(e.First("sAMAccountName") as string, sam));
        }

        /// <summary>SIDs of the security groups the entry belongs to, nested and primary group included.</summary>
        public List<object> TokenGroups(Entry e)
        {
            var result = new List<object>();
            var seen = new HashSet<string>();
            var queue = new Queue<Entry>();
            var dom = DomainOf(e.Dn);
            if (e.First("primaryGroupID") != null && dom != null && dom.First("objectSid") is byte[] ds)
            {
                var pg = FindBySid(SidString(ds) + "-" + e.Long("primaryGroupID"));
                if (pg != null) queue.Enqueue(pg);
            }
            foreach (var g in e.Get("memberOf")) { var ge = Find(g as string); if (ge != null) queue.Enqueue(ge); }
            while (queue.Count > 0)
            {
                var g = queue.Dequeue();
                if (!seen.Add(Dn.Key(g.Dn))) continue;
                if ((g.Long("groupType") & 0x80000000L) != 0 && g.First("objectSid") is byte[] sid) result.Add(sid.Clone());
                foreach (var p in g.Get("memberOf")) { var pe = Find(p as string); if (pe != null) queue.Enqueue(pe); }
            }
            return result;
        }

        /// <summary>Keeps member and memberOf mirrored after e's attribute changed from before to its present values.</summary>
        public void Link(Entry e, string attr, List<object> before)
        {
            // Writes to memberOf are mirrored into the groups' member attribute here. In Active
            // Directory, memberOf is a back-link that cannot be written; membership changes only
            // through member.
            string back = Eq(attr, "member") ? "memberOf" : Eq(attr, "memberOf") ? "member" : null;
            if (back == null) return;
            var now = new List<object>();
            foreach (var v in e.Get(attr))
            {
                var t = Find(v as string) ?? throw Errors.NoSuchObject();
                if (!now.Any(n => Dn.Key((string)n) == Dn.Key(t.Dn))) now.Add(t.Dn);
            }
            e.Set(attr, now.ToArray());
            var oldKeys = new HashSet<string>(before.Select(v => Dn.Key((string)v)));
            var newKeys = new HashSet<string>(now.Select(v => Dn.Key((string)v)));
            string self = Dn.Key(e.Dn);
            foreach (var key in oldKeys.Where(k => !newKeys.Contains(k)))
            {
                var t = Find(key);
                if (t != null) t.Set(back, t.Get(back).Where(x => Dn.Key((string)x) != self).ToArray());
            }
            foreach (var key in newKeys.Where(k => !oldKeys.Contains(k)))
            {
                var t = Find(key);
                if (!t.Get(back).Any(x => Dn.Key((string)x) == self)) t.Set(back, t.Get(back).Concat(new object[] { e.Dn }).ToArray());
            }
        }

        /// <summary>Writes the changed attributes of a local copy into e, with the directory's own side effects.</summary>
        public void Modify(Entry e, Entry local, IEnumerable<string> changed)
        {
            foreach (string name in changed)
            {
                var values = local.Get(name).Select(Entry.CloneValue).ToArray();
                if (Eq(name, "tokenGroups")) continue;
                if (Eq(name, "unicodePwd"))
                {
                    // The new password is taken over any connection. Active Directory accepts a
                    // unicodePwd write only over an encrypted connection (SSL/TLS or 128-bit
                    // sealing).
                    if (values.FirstOrDefault() is byte[] b) SetPassword(e, Encoding.Unicode.GetString(b).Trim('"'), true);
                    continue;
                }
                var before = e.Get(name);
                // Any attribute name is stored as given. Active Directory refuses an attribute
                // that the schema does not allow on the object's class.
                e.Set(name, values);
                Link(e, name, before);
                if (Eq(name, "lockoutTime") && e.Long("lockoutTime") == 0) e.Set("badPwdCount", 0);
                // Other values of pwdLastSet and lockoutTime are stored as written. Active
                // Directory accepts only 0 and -1 for pwdLastSet, and only 0 for lockoutTime.
                if (Eq(name, "pwdLastSet") && e.Long("pwdLastSet") == -1) e.Set("pwdLastSet", Now);
            }
            e.Set("whenChanged", DateTime.UtcNow);
        }

        public static object[] ClassChain(string schemaClass)
        {
            string c = schemaClass ?? "top";
            if (Eq(c, "user")) return new object[] { "top", "person", "organizationalPerson", "user" };
            if (Eq(c, "computer")) return new object[] { "top", "person", "organizationalPerson", "user", "computer" };
            if (Eq(c, "organizationalUnit")) return new object[] { "top", "organizationalUnit" };
            if (Eq(c, "domainDNS")) return new object[] { "top", "domain", "domainDNS" };
            return Eq(c, "top") ? new object[] { "top" } : new object[] { "top", c };
        }

        static string CategoryName(string cls)
        {
            switch ((cls ?? "").ToLowerInvariant())
            {
                case "user": return "Person";
                case "organizationalunit": return "Organizational-Unit";
                case "domaindns": return "Domain-DNS";
                default: return cls.Length > 0 ? char.ToUpperInvariant(cls[0]) + cls.Substring(1) : cls;
            }
        }

        /// <summary>Fills what the directory itself gives an object; returns whether anything was missing.</summary>
        bool ApplyDefaults(Entry e)
        {
            bool set = false;
            Action<string, object> def = (n, v) => { if (e.First(n) == null && v != null) { e.Set(n, v); set = true; } };
            var dom = DomainOf(e.Dn);
            def("objectGUID", Guid.NewGuid().ToByteArray());
            def("distinguishedName", e.Dn);
            def(Dn.RdnType(e.Dn).ToLowerInvariant(), Dn.RdnValue(e.Dn));
            def("name", Dn.RdnValue(e.Dn));
            if (dom != null) def("objectCategory", "CN=" + CategoryName(e.LastClass) + ",CN=Schema,CN=Configuration," + dom.Dn);
            def("whenCreated", DateTime.UtcNow);
            def("whenChanged", DateTime.UtcNow);
            if (e.Is("domainDNS"))
            {
                var r = new Random();
                def("objectSid", SidBytes("S-1-5-21-" + r.Next() + "-" + r.Next() + "-" + r.Next()));
            }
            if (e.Is("group")) def("groupType", unchecked((int)0x80000002));
            if (e.Is("user"))
            {
                bool computer = e.Is("computer");
                def("userAccountControl", computer ? 0x1000 : 0x222);
                def("primaryGroupID", computer ? 515 : 513);
                def("pwdLastSet", 0L);
                def("badPwdCount", 0);
            }
            return set;
        }

        void GiveSid(Entry e, int rid)
        {
            var dom = DomainOf(e.Dn);
            if (!IsPrincipal(e) || e.First("objectSid") != null || dom == null || !(dom.First("objectSid") is byte[] ds)) return;
            e.Set("objectSid", SidBytes(SidString(ds) + "-" + (rid > 0 ? rid : NextRid++)));
        }

        /// <summary>Creates a new object from a local copy (Children.Add + CommitChanges).</summary>
        public Entry Create(Entry local, string schemaClass, IEnumerable<string> changed, List<Ace> acl)
        {
            string dn = Dn.Canon(local.Dn);
            if (Find(Dn.Parent(dn)) == null) throw Errors.NoSuchObject();
            if (Find(dn) != null) throw Errors.AlreadyExists();
            var e = new Entry { Dn = dn };
            e.Set("objectClass", ClassChain(schemaClass));
            Add(e);
            ApplyDefaults(e);
            GiveSid(e, 0);
            Modify(e, local, changed.Where(n => !Eq(n, "objectClass")));
            if (acl != null) e.Acl = acl.Select(a => a.Clone()).ToList();
            return e;
        }

        /// <summary>Deletes an object (and, for a tree, everything under it) and drops it from every membership.</summary>
        public void Delete(string dn, bool tree)
        {
            if (Find(dn) == null) throw Errors.NoSuchObject();
            var victims = Entries.Where(x => Dn.IsUnder(x.Dn, dn)).ToList();
            if (!tree && victims.Count > 1) throw Errors.NotLeaf();
            var keys = new HashSet<string>(victims.Select(v => Dn.Key(v.Dn)));
            // Deleted objects are removed outright. Active Directory keeps a tombstone (or a
            // recycled object) for each deleted object until its lifetime ends.
            foreach (var v in victims) { Entries.Remove(v); byDn.Remove(Dn.Key(v.Dn)); }
            foreach (var e in Entries)
                foreach (var attr in new[] { "member", "memberOf" })
                    if (e.Get(attr).Any(x => keys.Contains(Dn.Key((string)x))))
                        e.Set(attr, e.Get(attr).Where(x => !keys.Contains(Dn.Key((string)x))).ToArray());
        }

        /// <summary>Inherited ACEs of an object: the inheritable ACEs of its ancestors.</summary>
        public List<Ace> InheritedAces(string dn)
        {
            var result = new List<Ace>();
            string p = Dn.Parent(dn);
            for (int depth = 1; p.Length > 0; depth++, p = Dn.Parent(p))
            {
                var a = Find(p);
                if (a == null) continue;
                // ActiveDirectorySecurityInheritance: 1 All, 2 Descendents, 3 SelfAndChildren, 4 Children.
                result.AddRange(a.Acl.Where(x => x.Inherit == 1 || x.Inherit == 2 || (depth == 1 && (x.Inherit == 3 || x.Inherit == 4))));
            }
            return result;
        }

        /// <summary>Whether an attribute is single-valued: from the schema list, else from the values held; null when unknown.</summary>
        public bool? SingleValued(string name)
        {
            bool single;
            if (Schema.TryGetValue(name, out single)) return single;
            var holders = Entries.Where(e => e.Get(name).Count > 0).ToList();
            return holders.Count == 0 ? (bool?)null : holders.All(e => e.Get(name).Count == 1);
        }

        // ---- passwords and binds ----

        public static string Hash(string password)
        {
            var salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
            return "sha256:" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Digest(salt, password));
        }

        static byte[] Digest(byte[] salt, string password)
        {
            using (var sha = SHA256.Create()) return sha.ComputeHash(salt.Concat(Encoding.UTF8.GetBytes(password)).ToArray());
        }

        public static bool Verify(string stored, string password)
        {
            var p = (stored ?? "").Split(':');
            if (p.Length != 3 || password == null) return false;
            return Digest(Convert.FromBase64String(p[1]), password).SequenceEqual(Convert.FromBase64String(p[2]));
        }

        /// <summary>Sets a password; with checkPolicy, the domain's minPwdLength and complexity (pwdProperties bit 1) apply.</summary>
        public void SetPassword(Entry e, string password, bool checkPolicy)
        {
            var dom = DomainOf(e.Dn);
            if (checkPolicy && dom != null)
            {
                // Only minimum length and the complexity rule are checked. Active Directory also
                // enforces password history and minimum password age on a password change. Its
                // complexity rule also rejects parts of the user's full name, not only the
                // sAMAccountName.
                bool ok = password.Length >= dom.Long("minPwdLength");
                if (ok && (dom.Long("pwdProperties") & 1) != 0)
                {
                    int kinds = (password.Any(char.IsUpper) ? 1 : 0) + (password.Any(char.IsLower) ? 1 : 0)
                        + (password.Any(char.IsDigit) ? 1 : 0) + (password.Any(c => !char.IsLetterOrDigit(c)) ? 1 : 0);
                    string sam = e.First("sAMAccountName") as string;
                    ok = kinds >= 3 && (sam == null || sam.Length < 3 || password.IndexOf(sam, StringComparison.OrdinalIgnoreCase) < 0);
                }
                if (!ok) throw Errors.PasswordPolicy();
            }
            e.Password = Hash(password);
            e.Set("pwdLastSet", Now);
        }

        /// <summary>
        /// Checks a bind as account e and applies its effects on e (bad-password count and lockout,
        /// lockout expiry, last logon). code is null on success, else the AD sub-code. Returns whether e changed.
        /// </summary>
        public bool CheckBind(Entry e, string password, out string code)
        {
            code = null;
            var dom = DomainOf(e.Dn);
            long now = Now, lockedAt = e.Long("lockoutTime");
            long duration = dom == null ? 0 : Math.Abs(dom.Long("lockoutDuration"));
            bool locked = lockedAt > 0 && (duration == 0 || now < lockedAt + duration);
            bool changed = false;
            if (lockedAt > 0 && !locked) { e.Set("lockoutTime", 0L); e.Set("badPwdCount", 0); changed = true; }
            if (locked) { code = "775"; return changed; }
            if (!Verify(e.Password, password))
            {
                code = "52e";
                long window = dom == null ? 0 : Math.Abs(dom.Long("lockOutObservationWindow"));
                // Every wrong password counts toward lockout here. Active Directory does not raise
                // badPwdCount for a password that matches one of the account's two previous
                // passwords.
                long bad = window > 0 && now - e.Long("badPasswordTime") > window ? 1 : e.Long("badPwdCount") + 1;
                e.Set("badPwdCount", (int)bad);
                e.Set("badPasswordTime", now);
                long threshold = dom == null ? 0 : dom.Long("lockoutThreshold");
                if (threshold > 0 && bad >= threshold) e.Set("lockoutTime", now);
                return true;
            }
            long uac = e.Long("userAccountControl"), pwdLastSet = e.Long("pwdLastSet");
            long maxAge = dom == null ? 0 : Math.Abs(dom.Long("maxPwdAge"));
            if ((uac & 0x2) != 0) code = "533";
            else if (pwdLastSet == 0) code = "773";
            else if ((uac & 0x10000) == 0 && maxAge > 0 && now - pwdLastSet > maxAge) code = "532";
            if (e.Long("badPwdCount") != 0) { e.Set("badPwdCount", 0); changed = true; }
            // lastLogonTimestamp is rewritten once it is more than a day old. Active Directory
            // waits out msDS-LogonTimeSyncInterval instead: 14 days by default, less a random part
            // of up to five days.
            if (code == null && now - e.Long("lastLogonTimestamp") > TimeSpan.TicksPerDay)
            { e.Set("lastLogonTimestamp", now); changed = true; }
            return changed;
        }

        // ---- load and save ----

        static object Decode(string t, string s)
        {
            switch (t)
            {
                case "i": return int.Parse(s, CultureInfo.InvariantCulture);
                case "l": return long.Parse(s, CultureInfo.InvariantCulture);
                case "b": return Convert.FromBase64String(s);
                case "d": return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                case "t": return bool.Parse(s);
                default: return s;
            }
        }

        static XElement Encode(string name, object v)
        {
            var a = new XElement("a", new XAttribute("n", name));
            switch (v)
            {
                case int i: a.Add(new XAttribute("t", "i"), i.ToString(CultureInfo.InvariantCulture)); break;
                case long l: a.Add(new XAttribute("t", "l"), l.ToString(CultureInfo.InvariantCulture)); break;
                case byte[] b: a.Add(new XAttribute("t", "b"), Convert.ToBase64String(b)); break;
                case DateTime d: a.Add(new XAttribute("t", "d"), d.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture)); break;
                case bool f: a.Add(new XAttribute("t", "t"), f ? "true" : "false"); break;
                default: a.Add(Convert.ToString(v, CultureInfo.InvariantCulture)); break;
            }
            return a;
        }

        /// <summary>Reads the file; dirty tells that seed conveniences were settled and the file should be rewritten.</summary>
        public static DirectoryData Load(XDocument doc, out bool dirty)
        {
            var d = new DirectoryData();
            var root = doc.Root;
            d.NextRid = (int?)root.Attribute("nextRid") ?? 1100;
            foreach (var a in root.Elements("schema").Elements("attribute"))
                d.Schema[(string)a.Attribute("name")] = (bool?)a.Attribute("singleValued") ?? true;
            var rids = new Dictionary<Entry, int>();
            var initial = new Dictionary<Entry, string>();
            foreach (var x in root.Elements("entry"))
            {
                var e = new Entry { Dn = Dn.Canon((string)x.Attribute("dn")), Password = (string)x.Attribute("password") };
                foreach (var a in x.Elements("a"))
                {
                    string n = (string)a.Attribute("n");
                    List<object> l;
                    if (!e.Attrs.TryGetValue(n, out l)) e.Attrs[n] = l = new List<object>();
                    l.Add(Decode((string)a.Attribute("t"), a.Value));
                }
                foreach (var a in x.Elements("ace"))
                    e.Acl.Add(new Ace
                    {
                        Sid = (string)a.Attribute("sid"),
                        Mask = (int)a.Attribute("mask"),
                        Type = (string)a.Attribute("type") == "Deny" ? AccessControlType.Deny : AccessControlType.Allow,
                        ObjectType = a.Attribute("objectType") == null ? Guid.Empty : new Guid((string)a.Attribute("objectType")),
                        Inherit = (int?)a.Attribute("inherit") ?? 0
                    });
                if (x.Attribute("class") != null && e.First("objectClass") == null) e.Set("objectClass", ClassChain((string)x.Attribute("class")));
                if (x.Attribute("rid") != null) rids[e] = (int)x.Attribute("rid");
                if (x.Attribute("initialPassword") != null)
                {
                    e.Password = Hash((string)x.Attribute("initialPassword"));
                    if (e.First("pwdLastSet") == null) e.Set("pwdLastSet", Now);
                    initial[e] = e.Password;
                }
                d.Add(e);
            }
            dirty = rids.Count > 0 || initial.Count > 0 || root.Elements("entry").Any(x => x.Attribute("class") != null);
            foreach (var e in d.Entries.OrderBy(e => e.Is("domainDNS") ? 0 : 1).ToList())
                dirty |= d.ApplyDefaults(e);
            foreach (var e in d.Entries.Where(e => IsPrincipal(e) && e.First("objectSid") == null).ToList())
            {
                int rid;
                rids.TryGetValue(e, out rid);
                d.GiveSid(e, rid);
                dirty = true;
            }
            foreach (var e in d.Entries)
                foreach (var attr in new[] { "member", "memberOf" })
                    foreach (var t in e.Get(attr).Select(v => d.Find(v as string)).Where(t => t != null))
                    {
                        string back = attr == "member" ? "memberOf" : "member";
                        if (t.Get(back).Any(x => Dn.Key((string)x) == Dn.Key(e.Dn))) continue;
                        t.Set(back, t.Get(back).Concat(new object[] { e.Dn }).ToArray());
                        dirty = true;
                    }
            dirty |= d.JoinThisMachine();
            return d;
        }

        bool JoinThisMachine()
        {
            var dom = CurrentDomain;
            string m = Environment.MachineName;
            if (dom == null || Entries.Any(e => e.Is("computer") && Eq(e.First("sAMAccountName") as string, m + "$"))) return false;
            string dns = m.ToLowerInvariant() + "." + DnsName(dom);
            string parent = Find("CN=Computers," + dom.Dn) != null ? "CN=Computers," + dom.Dn : dom.Dn;
            var local = new Entry { Dn = "CN=" + m + "," + parent };
            local.Set("sAMAccountName", m + "$");
            local.Set("dNSHostName", dns);
            local.Set("servicePrincipalName", "HOST/" + dns, "HOST/" + m);
            Create(local, "computer", local.Attrs.Keys.ToList(), null);
            return true;
        }

        public XDocument ToXml()
        {
            var root = new XElement("directory", new XAttribute("nextRid", NextRid));
            if (Schema.Count > 0)
                root.Add(new XElement("schema", Schema.Select(s => new XElement("attribute",
                    new XAttribute("name", s.Key), new XAttribute("singleValued", s.Value ? "true" : "false")))));
            foreach (var e in Entries)
            {
                var x = new XElement("entry", new XAttribute("dn", e.Dn));
                if (e.Password != null) x.Add(new XAttribute("password", e.Password));
                foreach (var kv in e.Attrs) foreach (var v in kv.Value) x.Add(Encode(kv.Key, v));
                foreach (var a in e.Acl)
                {
                    var ace = new XElement("ace", new XAttribute("sid", a.Sid), new XAttribute("mask", a.Mask), new XAttribute("type", a.Type.ToString()));
                    if (a.ObjectType != Guid.Empty) ace.Add(new XAttribute("objectType", a.ObjectType));
                    if (a.Inherit != 0) ace.Add(new XAttribute("inherit", a.Inherit));
                    x.Add(ace);
                }
                root.Add(x);
            }
            return new XDocument(root);
        }
    }

    /// <summary>The file every process shares: cached reads, locked atomic read-modify-write.</summary>
    internal static class DirectoryStore
    {
        static readonly object sync = new object();
        static DirectoryData cache;
        static string cachePath;
        static DateTime cacheStamp;
        static long cacheLength;

        public static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("DIRECTORY_STANDIN_FILE");
                if (string.IsNullOrEmpty(p)) p = ConfigurationManager.AppSettings["DirectoryStandInFile"];
                if (string.IsNullOrEmpty(p))
                    throw new InvalidOperationException("The directory stand-in file is not set: set DIRECTORY_STANDIN_FILE or the appSetting DirectoryStandInFile.");
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p));
            }
        }

        /// <summary>The current snapshot. Callers must not change it: copy entries, or go through Update.</summary>
        public static DirectoryData Read()
        {
            string path = FilePath;
            lock (sync)
            {
                var fi = new FileInfo(path);
                if (!fi.Exists) throw new FileNotFoundException("The directory stand-in file does not exist.", path);
                if (cache != null && cachePath == path && fi.LastWriteTimeUtc == cacheStamp && fi.Length == cacheLength) return cache;
                bool dirty;
                var d = DirectoryData.Load(LoadXml(path), out dirty);
                if (!dirty) { Remember(path, d, fi.LastWriteTimeUtc, fi.Length); return d; }
            }
            Update(d => 0);
            lock (sync) return cache;
        }

        public static void Change(Action<DirectoryData> change) { Update(d => { change(d); return 0; }); }

        /// <summary>Applies a change to a fresh read of the file under the cross-process lock and writes it back atomically.</summary>
        public static T Update<T>(Func<DirectoryData, T> change)
        {
            string path = FilePath;
            lock (sync)
                using (AcquireLock(path))
                {
                    bool dirty;
                    var d = DirectoryData.Load(LoadXml(path), out dirty);
                    T result = change(d);
                    string tmp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
                    d.ToXml().Save(tmp);
                    Retry(() => File.Replace(tmp, path, null));
                    var fi = new FileInfo(path);
                    Remember(path, d, fi.LastWriteTimeUtc, fi.Length);
                    return result;
                }
        }

        /// <summary>Binds as an account (DN, DOMAIN\user, UPN or sAMAccountName); throws DirectoryServicesCOMException when refused.</summary>
        public static void Authenticate(string user, string password)
        {
            var d = Read();
            var account = d.FindAccount(user);
            if (account == null) throw Errors.Logon("52e");
            string code;
            if (d.CheckBind(account.Clone(), password, out code))
                Update(fresh =>
                {
                    var e = fresh.FindAccount(user);
                    if (e != null) fresh.CheckBind(e, password, out code);
                    return 0;
                });
            if (code != null) throw Errors.Logon(code);
        }

        static void Remember(string path, DirectoryData d, DateTime stamp, long length)
        {
            cache = d; cachePath = path; cacheStamp = stamp; cacheLength = length;
        }

        static XDocument LoadXml(string path)
        {
            XDocument doc = null;
            Retry(() =>
            {
                using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    doc = XDocument.Load(s);
            });
            return doc;
        }

        static void Retry(Action action)
        {
            for (int i = 0; ; i++)
            {
                try { action(); return; }
                catch (IOException) when (i < 50) { Thread.Sleep(20); }
            }
        }

        static FileStream AcquireLock(string path)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    fs.Lock(0, 1);
                    return fs;
                }
                catch (IOException)
                {
                    if (fs != null) fs.Dispose();
                    if (DateTime.UtcNow > until) throw;
                    Thread.Sleep(20);
                }
            }
        }
    }
}
