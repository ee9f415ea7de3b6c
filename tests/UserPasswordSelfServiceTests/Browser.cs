using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// Walks the site's pages as a browser does: keeps the cookies, posts a page's form back with
    /// its hidden fields and the current values of its inputs, and sends the Referer header.
    /// </summary>
    public sealed class Browser : IDisposable
    {
        private readonly HttpClient client;
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly string site;

        /// <summary>False to send no Referer header, as a browser with a privacy setting does.</summary>
        public bool SendsReferrer { get; set; } = true;

        /// <summary>The address and the text of the page last loaded.</summary>
        public Uri Address { get; private set; }
        public string Page { get; private set; }

        public Browser(string site, string userAgent = null, string acceptLanguage = null)
        {
            this.site = site;
            client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { Timeout = TimeSpan.FromMinutes(3) };
            if (userAgent != null)
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
            if (acceptLanguage != null)
                client.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Language", acceptLanguage);
        }

        /// <summary>Opens a page; a path is taken under the application (e.g. "Admin/Login.aspx").</summary>
        public string Open(string path)
        {
            Uri address = path.StartsWith("http", StringComparison.Ordinal) ? new Uri(path) : new Uri(new Uri(site), path);
            var request = new HttpRequestMessage(HttpMethod.Get, address);
            if (Address != null)
                request.Headers.Referrer = Address;
            return Send(request);
        }

        /// <summary>The form's fields as a browser would post them: hidden fields, text boxes, checked boxes, selected options.</summary>
        public Dictionary<string, string> Fields()
        {
            var form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Page, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
            {
                string type = (Attribute(input.Value, "type") ?? "text").ToLowerInvariant(), name = Attribute(input.Value, "name");
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file" || Attribute(input.Value, "disabled") != null)
                    continue;
                if ((type == "checkbox" || type == "radio") && Attribute(input.Value, "checked") == null)
                    continue;
                form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "");
            }
            foreach (Match select in Regex.Matches(Page, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string name = Attribute(select.Groups[1].Value, "name");
                MatchCollection options = Regex.Matches(select.Groups[2].Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
                Match chosen = options.Cast<Match>().FirstOrDefault(o => Attribute(o.Value, "selected") != null) ?? options.Cast<Match>().FirstOrDefault();
                if (name != null && chosen != null)
                    form[name] = Attribute(chosen.Value, "value") ?? "";
            }
            foreach (Match area in Regex.Matches(Page, "<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string name = Attribute(area.Groups[1].Value, "name");
                if (name != null)
                    form[name] = WebUtility.HtmlDecode(area.Groups[2].Value);
            }
            return form;
        }

        /// <summary>
        /// Posts the page's form back with the given values over its own; a key that is a control's
        /// ID ending a posted name (e.g. "tbUserName" for "ctl00$Main$tbUserName") is taken for that name.
        /// Give a button's name and text to click it, a null value to leave a field out (a cleared check box).
        /// </summary>
        public string Submit(IDictionary<string, string> values)
        {
            Dictionary<string, string> form = Fields();
            foreach (KeyValuePair<string, string> value in values)
                if (value.Value == null)
                    form.Remove(FieldName(value.Key));
                else
                    form[FieldName(value.Key)] = value.Value;
            Match action = Regex.Match(Page, "<form\\b[^>]*>", RegexOptions.IgnoreCase);
            string target = WebUtility.HtmlDecode(Attribute(action.Value, "action") ?? Address.AbsolutePath);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Address, target)) { Content = new FormUrlEncodedContent(form) };
            request.Headers.Referrer = Address;
            return Send(request);
        }

        /// <summary>Posts the page's form back as multipart/form-data, with a file in the file field of the given ID.</summary>
        public string SubmitFile(string fileField, string fileName, byte[] content, IDictionary<string, string> values)
        {
            var form = new MultipartFormDataContent();
            Dictionary<string, string> fields = Fields();
            foreach (KeyValuePair<string, string> value in values)
                fields[FieldName(value.Key)] = value.Value;
            foreach (KeyValuePair<string, string> field in fields)
                form.Add(new StringContent(field.Value), field.Key);
            Match file = Regex.Match(Page, "<input\\b[^>]*type=\"file\"[^>]*name=\"([^\"]*" + Regex.Escape(fileField) + ")\"", RegexOptions.IgnoreCase);
            form.Add(new ByteArrayContent(content), file.Groups[1].Value, fileName);
            Match action = Regex.Match(Page, "<form\\b[^>]*>", RegexOptions.IgnoreCase);
            string target = WebUtility.HtmlDecode(Attribute(action.Value, "action") ?? Address.AbsolutePath);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Address, target)) { Content = form };
            request.Headers.Referrer = Address;
            return Send(request);
        }

        /// <summary>Clicks a button: its ID (or name), with the other values to post.</summary>
        public string Click(string button, IDictionary<string, string> values = null)
        {
            var all = new Dictionary<string, string>(values ?? new Dictionary<string, string>());
            Match input = Regex.Match(Page, "<input\\b[^>]*name=\"([^\"]*" + Regex.Escape(button) + ")\"[^>]*>", RegexOptions.IgnoreCase);
            if (!input.Success)
                throw new InvalidOperationException("No button " + button + " on " + Address);
            all[input.Groups[1].Value] = Attribute(input.Value, "value") ?? "";
            return Submit(all);
        }

        /// <summary>Raises a postback event of a control (a link button, an auto-postback list): __doPostBack(target, argument).</summary>
        public string PostBack(string target, string argument = "", IDictionary<string, string> values = null)
        {
            var all = new Dictionary<string, string>(values ?? new Dictionary<string, string>());
            all["__EVENTTARGET"] = FieldName(target);
            all["__EVENTARGUMENT"] = argument;
            return Submit(all);
        }

        /// <summary>The page shown now, to come back to (Return) after a pop-up window.</summary>
        public KeyValuePair<Uri, string> Current { get { return new KeyValuePair<Uri, string>(Address, Page); } }

        /// <summary>Comes back to a page kept with Current, as the main window after a pop-up.</summary>
        public void Return(KeyValuePair<Uri, string> page)
        {
            Address = page.Key;
            Page = page.Value;
        }

        /// <summary>A client callback of a control (ICallbackEventHandler) from the page; returns its answer and keeps the page.</summary>
        public string Callback(string control, string argument)
        {
            KeyValuePair<Uri, string> page = Current;
            string answer = Submit(new Dictionary<string, string> { { "__CALLBACKID", control }, { "__CALLBACKPARAM", argument } });
            Return(page);
            return answer;
        }

        /// <summary>
        /// Raises a postback event of a control with the form posted as multipart/form-data, a file
        /// chosen in the given file input (its ID or name).
        /// </summary>
        public string Upload(string fileInput, string fileName, byte[] content, string target, string argument = "")
        {
            Dictionary<string, string> form = Fields();
            form["__EVENTTARGET"] = FieldName(target);
            form["__EVENTARGUMENT"] = argument;
            var body = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in form)
                body.Add(new StringContent(field.Value), "\"" + field.Key + "\"");
            body.Add(new ByteArrayContent(content), "\"" + FieldName(fileInput) + "\"", "\"" + fileName + "\"");
            Match action = Regex.Match(Page, "<form\\b[^>]*>", RegexOptions.IgnoreCase);
            string formTarget = WebUtility.HtmlDecode(Attribute(action.Value, "action") ?? Address.AbsolutePath);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Address, formTarget)) { Content = body };
            request.Headers.Referrer = Address;
            return Send(request);
        }

        /// <summary>The posted name of a control whose name is the given one or ends with "$" + it.</summary>
        public string FieldName(string id)
        {
            if (id.StartsWith("__", StringComparison.Ordinal) || id.Contains("$"))
                return id;
            Match named = Regex.Match(Page, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            return named.Success ? named.Groups[1].Value : id;
        }

        /// <summary>The status and Location of the last answer when redirects are not followed.</summary>
        public HttpStatusCode Status { get; private set; }
        public Uri Location { get; private set; }

        private string Send(HttpRequestMessage request)
        {
            if (!SendsReferrer)
            {
                request.Headers.Referrer = null;
                using (var once = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }))
                {
                    HttpResponseMessage first = once.SendAsync(request).Result;
                    Status = first.StatusCode;
                    Location = first.Headers.Location;
                    Address = request.RequestUri;
                    Page = first.Content.ReadAsStringAsync().Result;
                    return Page;
                }
            }
            HttpResponseMessage response = client.SendAsync(request).Result;
            Address = response.RequestMessage.RequestUri;
            Page = response.Content.ReadAsStringAsync().Result;
            return Page;
        }

        /// <summary>The raw answer to a GET, for a download: its content type and bytes.</summary>
        public KeyValuePair<string, byte[]> Download(string path)
        {
            HttpResponseMessage response = client.GetAsync(new Uri(Address ?? new Uri(site), path)).Result;
            return new KeyValuePair<string, byte[]>(Convert.ToString(response.Content.Headers.ContentType), response.Content.ReadAsByteArrayAsync().Result);
        }

        private static string Attribute(string tag, string name)
        {
            Match value = Regex.Match(tag, "\\s" + name + "(?:=\"([^\"]*)\"|=([^\\s>]*)|(?=[\\s/>]))", RegexOptions.IgnoreCase);
            if (!value.Success)
                return null;
            return WebUtility.HtmlDecode(value.Groups[1].Success ? value.Groups[1].Value : value.Groups[2].Value);
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
