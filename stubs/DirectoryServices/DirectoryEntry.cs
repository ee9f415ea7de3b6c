/*
 * Stand-in for System.DirectoryServices written for this project: no Active Directory can be had here.
 * DirectoryEntry, its Children and Properties, over the shared directory file of DirectoryStore.cs.
 * As in ADSI, an entry binds (checks its credentials and finds its object) on first use, keeps a
 * local copy of the attributes, and writes the changed ones on CommitChanges.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace System.DirectoryServices
{
    [Flags]
    public enum AuthenticationTypes
    {
        None = 0, Secure = 1, Encryption = 2, SecureSocketsLayer = 2, ReadonlyServer = 4, Anonymous = 16,
        FastBind = 32, Signing = 64, Sealing = 128, Delegation = 256, ServerBind = 512
    }

    /// <summary>The error a directory operation raises (same name and base class as the framework's).</summary>
    [Serializable]
    public class DirectoryServicesCOMException : COMException
    {
        public DirectoryServicesCOMException() { }
        public DirectoryServicesCOMException(string message) : base(message) { }

        internal DirectoryServicesCOMException(string message, int hresult, int extendedError, string extendedErrorMessage)
            : base(message, hresult)
        {
            ExtendedError = extendedError;
            ExtendedErrorMessage = extendedErrorMessage;
        }

        protected DirectoryServicesCOMException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ExtendedError = info.GetInt32("ExtendedError");
            ExtendedErrorMessage = info.GetString("ExtendedErrorMessage");
        }

        public int ExtendedError { get; private set; }
        public string ExtendedErrorMessage { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ExtendedError", ExtendedError);
            info.AddValue("ExtendedErrorMessage", ExtendedErrorMessage);
        }
    }

    public class DirectoryEntry : IDisposable
    {
        string path;
        Entry data;
        bool bound, isNew;
        string schemaClass;
        readonly HashSet<string> changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        PropertyCollection properties;
        ActiveDirectorySecurity security;

        public DirectoryEntry() { }
        public DirectoryEntry(string path) { this.path = path; }
        public DirectoryEntry(string path, string username, string password) : this(path, username, password, AuthenticationTypes.Secure) { }

        public DirectoryEntry(string path, string username, string password, AuthenticationTypes authenticationType)
        {
            this.path = path;
            Username = username;
            Password = password;
            AuthenticationType = authenticationType;
        }

        /// <summary>A child made by Children.Add: it exists once CommitChanges runs.</summary>
        internal DirectoryEntry(DirectoryEntry parent, string dn, string schemaClass)
            : this(parent.PathOf(dn), parent.Username, parent.Password, parent.AuthenticationType)
        {
            isNew = true;
            this.schemaClass = schemaClass;
            data = new Entry { Dn = dn };
            data.Set("objectClass", DirectoryData.ClassChain(schemaClass));
        }

        public string Path
        {
            get { return path ?? ""; }
            set { path = value; bound = false; changed.Clear(); security = null; }
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public AuthenticationTypes AuthenticationType { get; set; } = AuthenticationTypes.Secure;

        /// <summary>Checks the credentials and finds the object, once; what ADSI does on first use.</summary>
        internal Entry Bind()
        {
            if (bound) return data;
            // With no Username set, no credential check is made at all and the object is read
            // straight from the directory file. ADSI would instead bind with the credentials of
            // the running process.
            if (Username != null) DirectoryStore.Authenticate(Username, Password);
            if (!isNew)
            {
                var e = DirectoryStore.Read().Resolve(LdapPath.Parse(path));
                if (e == null) throw Errors.NoSuchObject();
                data = e.Clone();
            }
            properties = new PropertyCollection(this);
            bound = true;
            return data;
        }

        internal Entry Data { get { return Bind(); } }
        internal void MarkChanged(string name) { changed.Add(name); }
        internal string PathOf(string dn) { return LdapPath.Parse(path).Prefix + LdapPath.Escape(dn); }
        internal DirectoryEntry Open(string dn) { return new DirectoryEntry(PathOf(dn), Username, Password, AuthenticationType); }

        public string Name { get { var e = Bind(); return Dn.Rdn(e.Dn); } }
        public string SchemaClassName { get { return Bind().LastClass; } }
        public Guid Guid { get { var b = Bind().First("objectGUID") as byte[]; return b == null ? Guid.Empty : new Guid(b); } }
        public string NativeGuid { get { var b = Bind().First("objectGUID") as byte[]; return b == null ? null : string.Concat(b.Select(x => x.ToString("x2"))); } }
        /// <summary>
        /// This returns the DirectoryEntry itself. In the framework, NativeObject returns the
        /// underlying ADSI COM object (an IADs interface), so casting it to an ADSI interface fails
        /// here.
        /// </summary>
        public object NativeObject { get { Bind(); return this; } }
        public PropertyCollection Properties { get { Bind(); return properties; } }
        public DirectoryEntries Children { get { return new DirectoryEntries(this); } }
        public DirectoryEntry Parent { get { return Open(Dn.Parent(Bind().Dn)); } }

        public ActiveDirectorySecurity ObjectSecurity
        {
            get
            {
                var e = Bind();
                if (security == null)
                    security = new ActiveDirectorySecurity(e.Acl.Select(a => a.Clone()), DirectoryStore.Read().InheritedAces(e.Dn));
                return security;
            }
            set { Bind(); security = value; value.Modified = true; }
        }

        public void CommitChanges()
        {
            var local = Bind();
            var names = changed.ToList();
            var acl = security != null && security.Modified ? security.Explicit : null;
            if (isNew)
            {
                DirectoryStore.Change(d => d.Create(local, schemaClass, names, acl));
                isNew = false;
            }
            else if (names.Count > 0 || acl != null)
            {
                DirectoryStore.Change(d =>
                {
                    var e = d.Find(local.Dn) ?? throw Errors.NoSuchObject();
                    d.Modify(e, local, names);
                    if (acl != null) e.Acl = acl.Select(a => a.Clone()).ToList();
                });
            }
            else return;
            changed.Clear();
            security = null;
            data = (DirectoryStore.Read().Find(local.Dn) ?? local).Clone();
        }

        public void RefreshCache()
        {
            var local = Bind();
            if (isNew) return;
            data = (DirectoryStore.Read().Find(local.Dn) ?? throw Errors.NoSuchObject()).Clone();
            changed.Clear();
            security = null;
        }

        /// <summary>Reloads the named attributes; tokenGroups is computed here, as the directory constructs it on request.</summary>
        public void RefreshCache(string[] propertyNames)
        {
            var local = Bind();
            if (isNew) return;
            var d = DirectoryStore.Read();
            var e = d.Find(local.Dn) ?? throw Errors.NoSuchObject();
            foreach (string n in propertyNames)
            {
                var values = DirectoryData.Eq(n, "tokenGroups") ? d.TokenGroups(e) : e.Get(n).Select(Entry.CloneValue).ToList();
                local.Set(n, values.ToArray());
                changed.Remove(n);
            }
        }

        public void DeleteTree()
        {
            var e = Bind();
            DirectoryStore.Change(d => d.Delete(e.Dn, true));
        }

        /// <summary>ADSI methods: SetPassword(new), ChangePassword(old, new), and on groups Add(path), Remove(path).
        /// As the framework does, a failure comes as a TargetInvocationException around the COMException.</summary>
        public object Invoke(string methodName, params object[] args)
        {
            var local = Bind();
            try
            {
                switch ((methodName ?? "").ToLowerInvariant())
                {
                    case "setpassword":
                        DirectoryStore.Change(d => d.SetPassword(d.Find(local.Dn) ?? throw Errors.NoSuchObject(), (string)args[0], true));
                        return null;
                    case "changepassword":
                        DirectoryStore.Change(d =>
                        {
                            var e = d.Find(local.Dn) ?? throw Errors.NoSuchObject();
                            if (!DirectoryData.Verify(e.Password, (string)args[0])) throw Errors.WrongPassword();
                            d.SetPassword(e, (string)args[1], true);
                        });
                        return null;
                    case "add":
                    case "remove":
                        bool add = methodName.Equals("add", StringComparison.OrdinalIgnoreCase);
                        DirectoryStore.Change(d =>
                        {
                            var g = d.Find(local.Dn) ?? throw Errors.NoSuchObject();
                            var m = d.Resolve(LdapPath.Parse((string)args[0])) ?? throw Errors.NoSuchObject();
                            var before = g.Get("member");
                            var after = before.Where(v => Dn.Key((string)v) != Dn.Key(m.Dn)).ToList();
                            // Adding a DN that is already a member succeeds silently, because the
                            // old value is dropped and the DN added again. ADSI's IADsGroup.Add
                            // raises an "object already exists" error in that case.
                            if (add) after.Add(m.Dn);
                            g.Set("member", after.ToArray());
                            d.Link(g, "member", before);
                        });
                        return null;
                    default:
                        throw Errors.UnknownName();
                }
            }
            catch (COMException e)
            {
                throw new TargetInvocationException(e);
            }
        }

        public static bool Exists(string path)
        {
            return DirectoryStore.Read().Resolve(LdapPath.Parse(path)) != null;
        }

        public void Close() { bound = false; }
        public void Dispose() { Close(); }
    }

    public class DirectoryEntries : IEnumerable
    {
        readonly DirectoryEntry parent;
        internal DirectoryEntries(DirectoryEntry parent) { this.parent = parent; }

        public DirectoryEntry Add(string name, string schemaClassName)
        {
            return new DirectoryEntry(parent, Dn.Canon(name + "," + parent.Bind().Dn), schemaClassName);
        }

        public DirectoryEntry Find(string name) { return Find(name, null); }

        /// <summary>The direct child of that RDN (and schema class); throws when there is none, as the framework does.</summary>
        public DirectoryEntry Find(string name, string schemaClassName)
        {
            var e = DirectoryStore.Read().Find(name + "," + parent.Bind().Dn);
            if (e == null || (schemaClassName != null && !DirectoryData.Eq(e.LastClass, schemaClassName))) throw Errors.NoSuchObject();
            return parent.Open(e.Dn);
        }

        public void Remove(DirectoryEntry entry)
        {
            var e = entry.Bind();
            // The entry is deleted by its own DN whether or not it is a child of this collection's
            // parent. The framework deletes the child of that name and class from this container.
            DirectoryStore.Change(d => d.Delete(e.Dn, false));
        }

        public IEnumerator GetEnumerator()
        {
            string dn = parent.Bind().Dn;
            return DirectoryStore.Read().ChildrenOf(dn).Select(e => parent.Open(e.Dn)).ToList().GetEnumerator();
        }
    }

    /// <summary>The attributes of an entry, by case-insensitive name.</summary>
    public class PropertyCollection
    {
        readonly DirectoryEntry owner;
        readonly Dictionary<string, PropertyValueCollection> values = new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);
        internal PropertyCollection(DirectoryEntry owner) { this.owner = owner; }

        public PropertyValueCollection this[string propertyName]
        {
            get
            {
                PropertyValueCollection v;
                if (!values.TryGetValue(propertyName, out v)) values[propertyName] = v = new PropertyValueCollection(owner, propertyName);
                return v;
            }
        }

        public bool Contains(string propertyName) { return owner.Data.Get(propertyName).Count > 0; }
        public int Count { get { return Names.Count; } }
        public ICollection PropertyNames { get { return Names; } }
        List<string> Names { get { return owner.Data.Attrs.Where(kv => kv.Value.Count > 0).Select(kv => kv.Key).ToList(); } }
    }

    /// <summary>The values of one attribute; changes stay local until the entry's CommitChanges.</summary>
    public class PropertyValueCollection : IEnumerable
    {
        readonly DirectoryEntry owner;

        internal PropertyValueCollection(DirectoryEntry owner, string propertyName)
        {
            this.owner = owner;
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
        List<object> Current { get { return owner.Data.Get(PropertyName); } }

        List<object> Writable()
        {
            owner.MarkChanged(PropertyName);
            List<object> l;
            if (!owner.Data.Attrs.TryGetValue(PropertyName, out l)) owner.Data.Attrs[PropertyName] = l = new List<object>();
            return l;
        }

        /// <summary>null when empty, the value when single, object[] when several; setting an object[] sets several.</summary>
        public object Value
        {
            get { var l = Current; return l.Count == 0 ? null : l.Count == 1 ? l[0] : l.ToArray(); }
            set
            {
                var l = Writable();
                l.Clear();
                if (value is object[] many) l.AddRange(many);
                else if (value != null) l.Add(value);
            }
        }

        public int Count { get { return Current.Count; } }
        public object this[int index] { get { return Current[index]; } set { Writable()[index] = value; } }
        public int Add(object value) { var l = Writable(); l.Add(value); return l.Count - 1; }
        public void AddRange(object[] value) { Writable().AddRange(value); }
        public void Clear() { Writable().Clear(); }
        public bool Contains(object value) { return IndexOf(value) >= 0; }
        public int IndexOf(object value) { return Current.FindIndex(v => DirectoryData.Same(v, value)); }

        public void Remove(object value)
        {
            var l = Writable();
            int i = l.FindIndex(v => DirectoryData.Same(v, value));
            if (i >= 0) l.RemoveAt(i);
        }

        public IEnumerator GetEnumerator() { return Current.ToList().GetEnumerator(); }
    }
}
