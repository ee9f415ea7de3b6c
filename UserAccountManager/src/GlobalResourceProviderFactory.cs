/*
 * The global resources of the pages. Web.cs names some global resource classes by a computed string
 * that Mono's App_GlobalResources compiler refuses as a file name (it holds a backslash, which Mono
 * also reads as a path separator). Such a class is read from App_Data/GlobalResources/<class>.resx,
 * the class name as the code computes it with each character that a file name cannot hold written
 * as %XXXX (its code in hex). Every other class, and the pages' local resources, are served as
 * ASP.NET serves them. Web.config names this factory (globalization resourceProviderFactoryType).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.Compilation;

namespace UserAccountManager
{
    public sealed class GlobalResourceProviderFactory : ResourceProviderFactory
    {
        private static readonly ResourceProviderFactory standard = (ResourceProviderFactory)Activator.CreateInstance(
            typeof(ResourceProviderFactory).Assembly.GetType("System.Web.Compilation.DefaultResourceProviderFactory", true), true);

        public override IResourceProvider CreateGlobalResourceProvider(string classKey)
        {
            // Mono hands the class key on with the namespace of the compiled classes in front.
            string name = classKey.StartsWith("Resources.", StringComparison.Ordinal) ? classKey.Substring("Resources.".Length) : classKey;
            string file = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "GlobalResources", FileName(name) + ".resx");
            return File.Exists(file) ? new ResXFileProvider(file) : standard.CreateGlobalResourceProvider(classKey);
        }

        public override IResourceProvider CreateLocalResourceProvider(string virtualPath)
        {
            return standard.CreateLocalResourceProvider(virtualPath);
        }

        private static string FileName(string classKey)
        {
            StringBuilder name = new StringBuilder();
            foreach (char c in classKey)
            {
                if (c < ' ' || c == '%' || c == '\\' || c == '/' || char.IsSurrogate(c))
                    name.AppendFormat("%{0:X4}", (int)c);
                else
                    name.Append(c);
            }
            return name.ToString();
        }

        private sealed class ResXFileProvider : IResourceProvider
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();
            private readonly string file;

            public ResXFileProvider(string file)
            {
                this.file = file;
                using (ResXResourceReader reader = new ResXResourceReader(file))
                    foreach (DictionaryEntry entry in reader)
                        values[(string)entry.Key] = entry.Value;
            }

            public object GetObject(string resourceKey, CultureInfo culture)
            {
                object value;
                values.TryGetValue(resourceKey, out value);
                return value;
            }

            public IResourceReader ResourceReader
            {
                get { return new ResXResourceReader(file); }
            }
        }
    }
}
