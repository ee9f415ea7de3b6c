// Stand-in for the outside library Telerik.Web.UI, written for this project: not the vendor's code,
// only the members the project calls. This file: input controls built on TextBox (numeric, text,
// date, HTML editor), RadBinaryImage on Image, RadAsyncUpload on a file input (uploaded files are
// kept in a temporary folder until the page takes them), and RadCaptcha, a validator that checks the
// typed text against the one it showed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class NumberFormatSettings
    {
        public int DecimalDigits { get; set; } = -1;
        public string DecimalSeparator { get; set; }
        public string GroupSeparator { get; set; }
        public bool AllowRounding { get; set; }
        public bool KeepNotRoundedValue { get; set; }
    }
    public class InputStyleSettings : Style { }

    /// <summary>A text box that takes a number within MinValue..MaxValue; other input is cleared.</summary>
    public class RadNumericTextBox : TextBox
    {
        public RadNumericTextBox() { MinValue = -70368744177664; MaxValue = 70368744177664; NumberFormat = new NumberFormatSettings(); }
        public double MinValue { get { return (double)ViewState["Min"]; } set { ViewState["Min"] = value; } }
        public double MaxValue { get { return (double)ViewState["Max"]; } set { ViewState["Max"] = value; } }
        public NumberFormatSettings NumberFormat { get; private set; }
        public InputType Type { get; set; }
        public bool ShowSpinButtons { get; set; }
        public double IncrementSettingsStep { get; set; }
        public string EmptyMessage { get; set; }
        public string Skin { get; set; }
        public string Label { get; set; }
        public InputStyleSettings EnabledStyle { get; } = new InputStyleSettings();
        public ClientEventSettings ClientEvents { get; } = new ClientEventSettings();
        public Unit LabelWidth { get; set; }

        public double? Value
        {
            get
            {
                double d;
                return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    || double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : (double?)null;
            }
            set { Text = value.HasValue ? Format(value.Value) : ""; }
        }
        public decimal? DbValue { get { var v = Value; return v.HasValue ? (decimal)v.Value : (decimal?)null; } set { Value = value.HasValue ? (double)value.Value : (double?)null; } }

        string Format(double d)
        {
            int digits = NumberFormat.DecimalDigits >= 0 ? NumberFormat.DecimalDigits : (Type == InputType.Number && d == Math.Floor(d) ? 0 : 2);
            return d.ToString("F" + digits, CultureInfo.InvariantCulture);
        }

        protected override bool LoadPostData(string key, NameValueCollection post)
        {
            bool changed = base.LoadPostData(key, post);
            if (Text.Trim().Length == 0) { Text = ""; return changed; }
            var v = Value;
            if (!v.HasValue) Text = "";
            else Text = Format(Math.Max(MinValue, Math.Min(MaxValue, v.Value)));
            return changed;
        }
        protected override void OnPreRender(EventArgs e) { base.OnPreRender(e); ClientScript.Register(this, "__rs.input('" + ClientID + "');"); }
        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(EmptyMessage)) w.AddAttribute("placeholder", EmptyMessage);
            base.AddAttributesToRender(w);
        }
    }

    public class RadTextBox : TextBox
    {
        public string EmptyMessage { get; set; }
        public string Skin { get; set; }
        public string Label { get; set; }
        public Unit LabelWidth { get; set; }
        public bool SelectionOnFocus { get; set; }
        public ClientEventSettings ClientEvents { get; } = new ClientEventSettings();
        protected override void OnPreRender(EventArgs e) { base.OnPreRender(e); ClientScript.Register(this, "__rs.input('" + ClientID + "');"); }
        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(EmptyMessage)) w.AddAttribute("placeholder", EmptyMessage);
            base.AddAttributesToRender(w);
        }
    }

    public class DateInputSettings
    {
        public string DateFormat { get; set; }
        public string DisplayDateFormat { get; set; }
        public bool ReadOnly { get; set; }
        public string EmptyMessage { get; set; }
    }

    /// <summary>A date box (yyyy-MM-dd); SelectedDate is parsed from the text and kept within MinDate..MaxDate.</summary>
    public class RadDatePicker : TextBox
    {
        const string Fmt = "yyyy-MM-dd";
        /// <summary>
        /// This stub renders only a plain text box with a yyyy-MM-dd placeholder. Telerik's
        /// RadDatePicker also shows a calendar popup and formats the date by its DateInput
        /// settings. ShowPopupOnFocus, EnableTyping and the DateInput formats are stored here but
        /// have no effect.
        /// </summary>
        public RadDatePicker() { DateInput = new DateInputSettings(); MinDate = new DateTime(1980, 1, 1); MaxDate = new DateTime(2099, 12, 31); }
        public DateInputSettings DateInput { get; private set; }
        public DateTime MinDate { get { return (DateTime)ViewState["Min"]; } set { ViewState["Min"] = value; } }
        public DateTime MaxDate { get { return (DateTime)ViewState["Max"]; } set { ViewState["Max"] = value; } }
        public string Skin { get; set; }
        public bool ShowPopupOnFocus { get; set; }
        public bool EnableTyping { get; set; }
        public ClientEventSettings ClientEvents { get; } = new ClientEventSettings();
        public event EventHandler SelectedDateChanged;

        public DateTime? SelectedDate
        {
            get
            {
                DateTime d;
                if (DateTime.TryParseExact(Text, Fmt, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return d.Date;
                return null;
            }
            set { Text = value.HasValue ? value.Value.ToString(Fmt, CultureInfo.InvariantCulture) : ""; }
        }
        /// <summary>The date as an object: a DateTime, or null; a string set here is parsed.</summary>
        public object DbSelectedDate
        {
            get { var d = SelectedDate; return d.HasValue ? (object)d.Value : null; }
            set
            {
                if (value == null || value is DBNull) SelectedDate = null;
                else if (value is DateTime) SelectedDate = (DateTime)value;
                else { DateTime d; SelectedDate = DateTime.TryParse(value.ToString(), out d) ? d : (DateTime?)null; }
            }
        }
        public void Clear() { SelectedDate = null; }

        protected override bool LoadPostData(string key, NameValueCollection post)
        {
            bool changed = base.LoadPostData(key, post);
            var d = SelectedDate;
            if (d.HasValue && (d < MinDate || d > MaxDate)) SelectedDate = d < MinDate ? MinDate : MaxDate;
            else if (!d.HasValue) Text = "";
            return changed;
        }
        protected override void RaisePostDataChangedEvent()
        {
            base.RaisePostDataChangedEvent();
            if (SelectedDateChanged != null) SelectedDateChanged(this, EventArgs.Empty);
        }
        protected override void OnPreRender(EventArgs e) { base.OnPreRender(e); ClientScript.Register(this, "__rs.input('" + ClientID + "');"); }
        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddAttribute("placeholder", Fmt);
            base.AddAttributesToRender(w);
        }
    }
    /// <summary>
    /// The time of day is lost in this stub: SelectedDate keeps only the date part and the text
    /// holds only yyyy-MM-dd. Telerik's RadDateTimePicker keeps the time and lets the user edit it.
    /// </summary>
    public class RadDateTimePicker : RadDatePicker { }

    /// <summary>An HTML editor: a text area whose Content is the HTML.</summary>
    public class RadEditor : TextBox
    {
        /// <summary>
        /// In this stub the editor is a plain multi-line text area with no formatting toolbar, and
        /// Content is its raw text. ToolsFile, EditModes and ContentFilters are stored but ignored,
        /// so no filter is applied to the HTML. Telerik's RadEditor is a rich HTML editor that uses
        /// these settings for its tools and content processing.
        /// </summary>
        public RadEditor() { TextMode = TextBoxMode.MultiLine; }
        public string Content { get { return Text; } set { Text = value; } }
        public string Skin { get; set; }
        public string ToolsFile { get; set; }
        public string EditModes { get; set; }
        public string ContentFilters { get; set; }
        public string NewLineMode { get; set; }
        public bool EnableResize { get; set; }
        public string Language { get; set; }
    }

    /// <summary>An image whose bytes are written into the page (a data: URL).</summary>
    public class RadBinaryImage : System.Web.UI.WebControls.Image
    {
        public byte[] DataValue { get; set; }
        /// <summary>
        /// ResizeMode is stored but ignored here: the bytes go into the page unchanged as a data
        /// URL. Telerik's RadBinaryImage can resize the image by this mode and the control's size.
        /// </summary>
        public BinaryImageResizeMode ResizeMode { get; set; }
        public string AlternateText2 { get; set; }
        public string SavedImageName { get; set; }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (DataValue != null && DataValue.Length > 0) ImageUrl = "data:" + Mime(DataValue) + ";base64," + Convert.ToBase64String(DataValue);
        }
        static string Mime(byte[] b)
        {
            if (b.Length > 3 && b[0] == 0x89 && b[1] == 'P') return "image/png";
            if (b.Length > 2 && b[0] == 'G' && b[1] == 'I') return "image/gif";
            if (b.Length > 1 && b[0] == 'B' && b[1] == 'M') return "image/bmp";
            if (b.Length > 4 && b[0] == '<') return "image/svg+xml";
            return "image/jpeg";
        }
    }

    // ----- uploads -----

    /// <summary>A file that came with a postback; kept in a temporary file until taken.</summary>
    public class UploadedFile
    {
        readonly string path;
        internal UploadedFile(string path, string fileName, string contentType) { this.path = path; FileName = fileName; ContentType = contentType; }
        public string FileName { get; private set; }
        public string ContentType { get; private set; }
        public long ContentLength { get { return new FileInfo(path).Length; } }
        public Stream InputStream { get { return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); } }
        public string GetName() { return Path.GetFileName(FileName); }
        public string GetExtension() { return Path.GetExtension(FileName); }
        public string GetNameWithoutExtension() { return Path.GetFileNameWithoutExtension(FileName); }
        public void SaveAs(string fileName) { SaveAs(fileName, true); }
        public void SaveAs(string fileName, bool overwrite) { File.Copy(path, fileName, overwrite); }
        internal string TempPath { get { return path; } }
    }
    public class UploadedFileCollection : Collection<UploadedFile>
    {
        protected override void ClearItems()
        {
            foreach (var f in this) try { File.Delete(f.TempPath); } catch (IOException) { }
            base.ClearItems();
        }
    }
    public class FileUploadedEventArgs : EventArgs
    {
        public FileUploadedEventArgs(UploadedFile file) { File = file; }
        public UploadedFile File { get; private set; }
        public bool IsValid { get; set; } = true;
    }
    public delegate void FileUploadedEventHandler(object sender, FileUploadedEventArgs e);

    /// <summary>A file input. Files that come with any postback are saved to a temporary folder and
    /// stay in UploadedFiles (through later postbacks) until the page clears them.</summary>
    public class RadAsyncUpload : WebControl, IPostBackDataHandler
    {
        readonly UploadedFileCollection files = new UploadedFileCollection();
        /// <summary>
        /// In this stub, files arrive only in the form data of the postback itself. Telerik's
        /// RadAsyncUpload sends each file in the background as soon as it is chosen, before the
        /// postback. MaxFileInputsCount, InputSize, HideFileInput, Localization and the client
        /// event names are stored but have no effect here.
        /// </summary>
        public RadAsyncUpload() : base(HtmlTextWriterTag.Div) { }
        public UploadedFileCollection UploadedFiles { get { return files; } }
        public event FileUploadedEventHandler FileUploaded;
        public int MaxFileInputsCount { get; set; }
        public string[] AllowedFileExtensions { get; set; }
        public long MaxFileSize { get; set; }
        public bool MultipleFileSelection { get; set; }
        public string TargetFolder { get; set; }
        public string TemporaryFolder { get; set; }
        public string OnClientFileUploaded { get; set; }
        public string OnClientFileSelected { get; set; }
        public string OnClientValidationFailed { get; set; }
        public string Skin { get; set; }
        public string InputSize { get; set; }
        public bool HideFileInput { get; set; }
        public string Localization { get; set; }

        string Folder
        {
            get
            {
                string f = Path.Combine(string.IsNullOrEmpty(TemporaryFolder) ? Path.GetTempPath() : Page.MapPath(TemporaryFolder), "RadUploadTemp");
                Directory.CreateDirectory(f);
                return f;
            }
        }

        protected override void OnInit(EventArgs e) { base.OnInit(e); Page.RegisterRequiresPostBack(this); }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            var kept = ViewState["files"] as string[];
            if (kept == null) return;
            for (int i = 0; i + 2 < kept.Length; i += 3)
                if (File.Exists(Path.Combine(Folder, kept[i]))) files.Add(new UploadedFile(Path.Combine(Folder, kept[i]), kept[i + 1], kept[i + 2]));
        }
        protected override object SaveViewState()
        {
            var kept = new List<string>();
            foreach (var f in files) { kept.Add(Path.GetFileName(f.TempPath)); kept.Add(f.FileName); kept.Add(f.ContentType); }
            ViewState["files"] = kept.ToArray();
            return base.SaveViewState();
        }

        readonly List<UploadedFile> fresh = new List<UploadedFile>();
        bool IPostBackDataHandler.LoadPostData(string key, NameValueCollection post)
        {
            var request = Page.Request;
            for (int i = 0; i < request.Files.Count; i++)
            {
                if (request.Files.AllKeys[i] != UniqueID) continue;
                HttpPostedFile pf = request.Files[i];
                if (pf == null || string.IsNullOrEmpty(pf.FileName)) continue;
                string ext = Path.GetExtension(pf.FileName);
                if (AllowedFileExtensions != null && AllowedFileExtensions.Length > 0
                    && Array.FindIndex(AllowedFileExtensions, x => string.Equals(x.TrimStart('.'), ext.TrimStart('.'), StringComparison.OrdinalIgnoreCase)) < 0) continue;
                if (MaxFileSize > 0 && pf.ContentLength > MaxFileSize) continue;
                string temp = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ext);
                pf.SaveAs(temp);
                var f = new UploadedFile(temp, Path.GetFileName(pf.FileName), pf.ContentType);
                files.Add(f);
                fresh.Add(f);
            }
            return fresh.Count > 0;
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            foreach (var f in fresh)
            {
                var args = new FileUploadedEventArgs(f);
                if (FileUploaded != null) FileUploaded(this, args);
                if (!args.IsValid) files.Remove(f);
                else if (!string.IsNullOrEmpty(TargetFolder)) f.SaveAs(Path.Combine(Page.MapPath(TargetFolder), f.FileName));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }
        protected override void RenderContents(HtmlTextWriter w)
        {
            w.Write("<input type=\"file\" id=\"" + ClientID + "_file\" name=\"" + UniqueID + "\"" + (MultipleFileSelection ? " multiple=\"multiple\"" : "")
                + (Enabled ? "" : " disabled=\"disabled\"") + " />");
            foreach (var f in files) w.Write("<span class=\"ruUploadSuccess\">" + HttpUtility.HtmlEncode(f.FileName) + "</span> ");
        }
    }
    public class RadUpload : RadAsyncUpload { }

    // ----- captcha -----
    public enum CaptchaFontWarpFactor { None, Low, Medium, High, Extreme }
    public enum CaptchaLineNoiseLevel { None, Low, Medium, High, Extreme }
    public enum CaptchaBackgroundNoiseLevel { None, Low, Medium, High, Extreme }

    public class CaptchaImageSettings
    {
        public int TextLength { get; set; } = 5;
        public string CharSet { get; set; } = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        public bool RenderImageOnly { get; set; }
        public bool EnableCaptchaAudio { get; set; }
        public CaptchaFontWarpFactor FontWarp { get; set; }
        public CaptchaLineNoiseLevel LineNoise { get; set; }
        public CaptchaBackgroundNoiseLevel BackgroundNoise { get; set; }
        public int ImageWidth { get; set; } = 180;
        public int ImageHeight { get; set; } = 50;
        public string ImageAlternativeText { get; set; }
        public bool UseRandomFont { get; set; }
        public string TextChars { get; set; }
    }

    /// <summary>A validator showing a random code as a picture; the text typed in ValidatedTextBoxID
    /// (or in its own box) must match the code shown last. It is counted in Page.IsValid.</summary>
    public class RadCaptcha : BaseValidator
    {
        public RadCaptcha() { EnableClientScript = false; CaptchaImage = new CaptchaImageSettings(); Display = ValidatorDisplay.Dynamic; }
        public CaptchaImageSettings CaptchaImage { get; private set; }
        public string ValidatedTextBoxID { get; set; }
        public string CaptchaTextBoxLabel { get; set; }
        public string CaptchaLinkButtonText { get; set; }
        public bool EnableRefreshImage { get; set; }
        public bool IgnoreCase { get; set; } = true;
        public string Skin { get; set; }

        string SessionKey { get { return "__captcha:" + Page.AppRelativeVirtualPath + ":" + UniqueID; } }

        protected override bool ControlPropertiesValid() { return true; }

        protected override bool EvaluateIsValid()
        {
            string expected = Page.Session[SessionKey] as string;
            string typed = TypedText();
            Page.Session.Remove(SessionKey);     // a code is good for one try
            if (string.IsNullOrEmpty(expected) || typed == null) return false;
            return string.Equals(typed.Trim(), expected, IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        string TypedText()
        {
            if (!string.IsNullOrEmpty(ValidatedTextBoxID))
            {
                var tb = NamingContainer.FindControl(ValidatedTextBoxID) as ITextControl;
                return tb == null ? null : tb.Text;
            }
            return Page.Request.Form[UniqueID + "$text"];
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var rnd = new Random(Guid.NewGuid().GetHashCode());
            string chars = string.IsNullOrEmpty(CaptchaImage.CharSet) ? "ABCDEFGHJKLMNPQRSTUVWXYZ23456789" : CaptchaImage.CharSet;
            var sb = new StringBuilder();
            for (int i = 0; i < Math.Max(1, CaptchaImage.TextLength); i++) sb.Append(chars[rnd.Next(chars.Length)]);
            code = sb.ToString();
            Page.Session[SessionKey] = code;
        }
        string code;

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            w.Write("<span id=\"" + ClientID + "\" class=\"RadCaptcha\">");
            if (code != null) w.Write("<img alt=\"" + ClientScript.Enc(CaptchaImage.ImageAlternativeText ?? "captcha") + "\" src=\"data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(Svg(code))) + "\" /><br/>");
            if (!CaptchaImage.RenderImageOnly && string.IsNullOrEmpty(ValidatedTextBoxID))
                w.Write((CaptchaTextBoxLabel ?? "") + "<input type=\"text\" name=\"" + UniqueID + "$text\" autocomplete=\"off\" /><br/>");
            if (!IsValid) w.Write("<span class=\"rcError\" style=\"color:red\">" + ErrorMessage + "</span>");
            w.Write("</span>");
        }

        /// <summary>
        /// The code is drawn as a simple SVG with grey lines and tilted monospace letters.
        /// BackgroundNoise, UseRandomFont, EnableCaptchaAudio and EnableRefreshImage have no effect
        /// in this stub. Telerik's RadCaptcha serves a generated picture and can also offer an
        /// audio code and a link that draws a new image.
        /// </summary>
        string Svg(string text)
        {
            int wdt = CaptchaImage.ImageWidth, hgt = CaptchaImage.ImageHeight;
            var rnd = new Random(text.GetHashCode());
            var sb = new StringBuilder("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + wdt + "\" height=\"" + hgt + "\"><rect width=\"100%\" height=\"100%\" fill=\"#eee\"/>");
            for (int i = 0; i < (int)CaptchaImage.LineNoise * 3; i++)
                sb.AppendFormat("<line x1=\"{0}\" y1=\"{1}\" x2=\"{2}\" y2=\"{3}\" stroke=\"#999\"/>", rnd.Next(wdt), rnd.Next(hgt), rnd.Next(wdt), rnd.Next(hgt));
            int step = wdt / (text.Length + 1);
            for (int i = 0; i < text.Length; i++)
                sb.AppendFormat("<text x=\"{0}\" y=\"{1}\" font-size=\"{2}\" font-family=\"monospace\" transform=\"rotate({3} {0} {1})\">{4}</text>",
                    step * (i + 1) - 6, hgt * 2 / 3, hgt / 2, rnd.Next(-15, 16) * (1 + (int)CaptchaImage.FontWarp) / 2, text[i]);
            return sb.Append("</svg>").ToString();
        }
    }
}
