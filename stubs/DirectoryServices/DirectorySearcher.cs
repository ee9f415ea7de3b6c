/*
 * Stand-in for System.DirectoryServices written for this project: no Active Directory can be had here.
 * DirectorySearcher over the shared directory file of DirectoryStore.cs, with an RFC 4515 filter
 * parser: & | !, equality, presence (=*), substrings (*), >=, <=, ~=, escapes (\2a), the bitwise
 * matching rules 1.2.840.113556.1.4.803 (AND) and .804 (OR) and the in-chain rule .1941, and
 * objectCategory given by class name (objectCategory=user finds Person objects). Attribute names
 * and string values compare without regard to case.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.DirectoryServices
{
    public enum SearchScope { Base = 0, OneLevel = 1, Subtree = 2 }

    public class DirectorySearcher : IDisposable
    {
        public DirectorySearcher() : this(null, null, null) { }
        public DirectorySearcher(DirectoryEntry searchRoot) : this(searchRoot, null, null) { }
        public DirectorySearcher(DirectoryEntry searchRoot, string filter) : this(searchRoot, filter, null) { }
        public DirectorySearcher(string filter, string[] propertiesToLoad) : this(null, filter, propertiesToLoad) { }

        public DirectorySearcher(DirectoryEntry searchRoot, string filter, string[] propertiesToLoad)
        {
            SearchRoot = searchRoot;
            if (filter != null) Filter = filter;
            if (propertiesToLoad != null) PropertiesToLoad.AddRange(propertiesToLoad);
        }

        public DirectoryEntry SearchRoot { get; set; }
        public string Filter { get; set; } = "(objectClass=*)";
        public SearchScope SearchScope { get; set; } = SearchScope.Subtree;
        public StringCollection PropertiesToLoad { get; } = new StringCollection();
        /// <summary>Accepted; every match comes back in one page.</summary>
        public int PageSize { get; set; }
        public int SizeLimit { get; set; }
        /// <summary>
        /// CacheResults is stored but never read, so results are built the same way whatever it
        /// holds. In the framework it sets the ADSI client-side result caching preference.
        /// </summary>
        public bool CacheResults { get; set; } = true;

        public SearchResult FindOne()
        {
            var all = Find(1);
            return all.Count > 0 ? all[0] : null;
        }

        /// <summary>
        /// With SizeLimit 0 every match in the snapshot comes back. Without PageSize, a real domain
        /// controller stops a search at its MaxPageSize, which is 1000 by default.
        /// </summary>
        public SearchResultCollection FindAll() { return Find(SizeLimit); }

        SearchResultCollection Find(int limit)
        {
            var root = SearchRoot ?? new DirectoryEntry();
            string baseDn = root.Bind().Dn;
            var d = DirectoryStore.Read();
            var filter = LdapFilter.Parse(Filter);
            string prefix = LdapPath.Parse(root.Path).Prefix;
            var found = new List<SearchResult>();
            foreach (var e in d.Entries)
            {
                bool inScope = SearchScope == SearchScope.Base ? Dn.Key(e.Dn) == Dn.Key(baseDn)
                    : SearchScope == SearchScope.OneLevel ? Dn.Key(Dn.Parent(e.Dn)) == Dn.Key(baseDn)
                    : Dn.IsUnder(e.Dn, baseDn);
                if (!inScope || !filter.Match(e, d)) continue;
                found.Add(new SearchResult(prefix + LdapPath.Escape(e.Dn), e, PropertiesToLoad.Cast<string>().ToList(), root));
                if (limit > 0 && found.Count >= limit) break;
            }
            return new SearchResultCollection(found);
        }

        public void Dispose() { }
    }

    public class SearchResult
    {
        readonly DirectoryEntry root;

        internal SearchResult(string path, Entry e, List<string> load, DirectoryEntry root)
        {
            Path = path;
            this.root = root;
            Properties = new ResultPropertyCollection();
            foreach (var kv in e.Attrs)
                if (load.Count == 0 || load.Any(n => DirectoryData.Eq(n, kv.Key)))
                    Properties.Set(kv.Key, kv.Value.Select(Entry.CloneValue));
            Properties.Set("adspath", new object[] { path });
        }

        public string Path { get; private set; }
        public ResultPropertyCollection Properties { get; private set; }
        public DirectoryEntry GetDirectoryEntry() { return new DirectoryEntry(Path, root.Username, root.Password, root.AuthenticationType); }
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        readonly List<SearchResult> results;
        internal SearchResultCollection(List<SearchResult> results) { this.results = results; }
        public int Count { get { return results.Count; } }
        public SearchResult this[int index] { get { return results[index]; } }
        public IEnumerator GetEnumerator() { return results.GetEnumerator(); }
        public void Dispose() { }
    }

    /// <summary>Attributes of a search result, by case-insensitive name; names come back in lower case.</summary>
    public class ResultPropertyCollection
    {
        readonly Dictionary<string, ResultPropertyValueCollection> values = new Dictionary<string, ResultPropertyValueCollection>(StringComparer.OrdinalIgnoreCase);
        internal void Set(string name, IEnumerable<object> v) { values[name.ToLowerInvariant()] = new ResultPropertyValueCollection(v.ToList()); }

        /// <summary>An attribute that was not returned gives an empty collection.</summary>
        public ResultPropertyValueCollection this[string name]
        {
            get { ResultPropertyValueCollection v; return values.TryGetValue(name, out v) ? v : new ResultPropertyValueCollection(new List<object>()); }
        }

        public bool Contains(string propertyName) { return values.ContainsKey(propertyName); }
        public int Count { get { return values.Count; } }
        public ICollection PropertyNames { get { return values.Keys.ToList(); } }
    }

    public class ResultPropertyValueCollection : IEnumerable
    {
        readonly List<object> values;
        internal ResultPropertyValueCollection(List<object> values) { this.values = values; }
        public object this[int index] { get { return values[index]; } }
        public int Count { get { return values.Count; } }
        public IEnumerator GetEnumerator() { return values.GetEnumerator(); }
    }

    /// <summary>A parsed LDAP search filter.</summary>
    internal sealed class LdapFilter
    {
        char op;                  // & | ! or = > < ~ (~ is treated as =), p presence, s substrings, x extensible
        readonly List<LdapFilter> kids = new List<LdapFilter>();
        string attr, rule;
        byte[] value;
        List<string> parts;       // substrings: initial, any..., final ("" when absent at either end)

        public static LdapFilter Parse(string text)
        {
            string s = (text ?? "").Trim();
            if (!s.StartsWith("(", StringComparison.Ordinal)) s = "(" + s + ")";
            int i = 0;
            var f = ParseFilter(s, ref i);
            if (i != s.Length) throw new ArgumentException("The (" + text + ") search filter is invalid.");
            return f;
        }

        static LdapFilter ParseFilter(string s, ref int i)
        {
            Expect(s, ref i, '(');
            var f = new LdapFilter();
            char c = i < s.Length ? s[i] : ')';
            if (c == '&' || c == '|')
            {
                f.op = c;
                i++;
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                while (i < s.Length && s[i] == '(') { f.kids.Add(ParseFilter(s, ref i)); while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            }
            else if (c == '!')
            {
                f.op = '!';
                i++;
                f.kids.Add(i < s.Length && s[i] == '(' ? ParseFilter(s, ref i) : ParseItem(s, ref i));
            }
            else f = ParseItem(s, ref i);
            Expect(s, ref i, ')');
            return f;
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new ArgumentException("The (" + s + ") search filter is invalid.");
            i++;
        }

        static LdapFilter ParseItem(string s, ref int i)
        {
            int end = s.IndexOf(')', i);
            if (end < 0) end = s.Length;
            string item = s.Substring(i, end - i);
            i = end;
            int eq = item.IndexOf('=');
            if (eq <= 0) throw new ArgumentException("The (" + s + ") search filter is invalid.");
            var f = new LdapFilter { op = '=' };
            string left = item.Substring(0, eq), raw = item.Substring(eq + 1);
            char last = left[left.Length - 1];
            if (last == '>' || last == '<' || last == '~' || last == ':') { f.op = last == ':' ? 'x' : last; left = left.Substring(0, left.Length - 1); }
            if (f.op == 'x')
            {
                var bits = left.Split(':');
                left = bits[0];
                f.rule = bits.Length > 1 ? bits[bits.Length - 1] : "";
            }
            f.attr = left.Trim();
            if (f.op == '=' && raw == "*") f.op = 'p';
            else if (f.op == '=' && raw.Contains("*"))
            {
                f.op = 's';
                f.parts = raw.Split('*').Select(p => Encoding.UTF8.GetString(Unescape(p)).ToLowerInvariant()).ToList();
            }
            else f.value = Unescape(raw);
            return f;
        }

        /// <summary>RFC 4515 value: \XX is one byte, the rest is UTF-8 text.</summary>
        static byte[] Unescape(string raw)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < raw.Length; i++)
            {
                byte b;
                if (raw[i] == '\\' && i + 2 < raw.Length
                    && byte.TryParse(raw.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                { bytes.Add(b); i += 2; continue; }
                bytes.AddRange(Encoding.UTF8.GetBytes(raw[i].ToString()));
            }
            return bytes.ToArray();
        }

        static string Text(object v)
        {
            if (v is DateTime d) return d.ToUniversalTime().ToString("yyyyMMddHHmmss.0Z", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public bool Match(Entry e, DirectoryData d)
        {
            switch (op)
            {
                case '&': return kids.All(k => k.Match(e, d));
                case '|': return kids.Any(k => k.Match(e, d));
                case '!': return !kids[0].Match(e, d);
            }
            var values = e.Get(attr);
            if (op == 'p') return values.Count > 0;
            if (op == 'x' && rule == "1.2.840.113556.1.4.1941") return InChain(e, d);
            string wanted = value == null ? null : Encoding.UTF8.GetString(value);
            return values.Any(v => MatchValue(v, wanted));
        }

        bool MatchValue(object v, string wanted)
        {
            if (op == 's')
            {
                string t = Text(v).ToLowerInvariant();
                if (!t.StartsWith(parts[0], StringComparison.Ordinal)) return false;
                int at = parts[0].Length;
                for (int k = 1; k < parts.Count - 1; k++)
                {
                    int found = t.IndexOf(parts[k], at, StringComparison.Ordinal);
                    if (found < 0) return false;
                    at = found + parts[k].Length;
                }
                string final = parts[parts.Count - 1];
                return t.Length - at >= final.Length && t.EndsWith(final, StringComparison.Ordinal);
            }
            if (v is byte[] b) return op == '=' || op == '~' ? b.SequenceEqual(value) : false;
            long have, want = 0;
            bool numbers = long.TryParse(Text(v), NumberStyles.Integer, CultureInfo.InvariantCulture, out have)
                && long.TryParse(wanted, NumberStyles.Integer, CultureInfo.InvariantCulture, out want);
            switch (op)
            {
                case '>': return numbers ? have >= want : string.Compare(Text(v), wanted, StringComparison.OrdinalIgnoreCase) >= 0;
                case '<': return numbers ? have <= want : string.Compare(Text(v), wanted, StringComparison.OrdinalIgnoreCase) <= 0;
                case 'x':
                    if (!numbers) return false;
                    if (rule == "1.2.840.113556.1.4.803") return (have & want) == want;
                    if (rule == "1.2.840.113556.1.4.804") return (have & want) != 0;
                    return false;
            }
            if (DirectoryData.Eq(Text(v), wanted)) return true;
            if (!DirectoryData.Eq(attr, "objectCategory")) return false;
            // objectCategory holds a DN (CN=Person,CN=Schema,...); a filter may name the class instead.
            string category = Dn.RdnValue(Text(v)).Replace("-", "");
            return DirectoryData.Eq(category, wanted.Replace("-", "")) || (DirectoryData.Eq(wanted, "user") && DirectoryData.Eq(category, "Person"));
        }

        /// <summary>attr:1.2.840.113556.1.4.1941:=DN, following attr's DN values transitively (e.g. nested memberOf).</summary>
        bool InChain(Entry e, DirectoryData d)
        {
            string target = Dn.Key(Encoding.UTF8.GetString(value));
            var seen = new HashSet<string>();
            var queue = new Queue<Entry>(new[] { e });
            while (queue.Count > 0)
                foreach (var v in queue.Dequeue().Get(attr))
                {
                    string key = Dn.Key(v as string ?? "");
                    if (key == target) return true;
                    var next = seen.Add(key) ? d.Find(key) : null;
                    if (next != null) queue.Enqueue(next);
                }
            return false;
        }
    }
}
