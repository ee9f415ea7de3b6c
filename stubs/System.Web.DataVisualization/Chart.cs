// Stand-in for the outside library System.Web.DataVisualization (the ASP.NET chart control), written
// for this project: not the vendor's code, only the members the project calls or its markup sets.
// A chart is written as a labelled HTML table of its series' points (value and percent); a click on
// a point or a legend entry posts back its PostBackValue and raises Click.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.DataVisualization.Charting
{
    public enum SeriesChartType { Point, FastPoint, Bubble, Line, Spline, StepLine, FastLine, Bar, StackedBar, StackedBar100, Column, StackedColumn, StackedColumn100, Area, SplineArea, StackedArea, StackedArea100, Pie, Doughnut, Stock, Candlestick, Range, SplineRange, RangeBar, RangeColumn, Radar, Polar, ErrorBar, BoxPlot, Renko, ThreeLineBreak, Kagi, PointAndFigure, Funnel, Pyramid }
    public enum ChartColorPalette { None, Bright, Grayscale, Excel, Light, Pastel, EarthTones, SemiTransparent, Berry, Chocolate, Fire, SeaGreen, BrightPastel }
    public enum Docking { Top, Right, Bottom, Left }

    public abstract class ChartNamedElement
    {
        public string Name { get; set; }
    }

    /// <summary>A list of named elements, also indexed by name (an unknown name throws).</summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        public T this[string name]
        {
            get
            {
                var e = this.FirstOrDefault(x => x.Name == name);
                if (e == null) throw new ArgumentException("No chart element named '" + name + "'.");
                return e;
            }
        }
        public T FindByName(string name) { return this.FirstOrDefault(x => x.Name == name); }
        public int IndexOf(string name) { for (int i = 0; i < Count; i++) if (this[i].Name == name) return i; return -1; }
    }

    public class DataPoint
    {
        public DataPoint() { YValues = new double[] { 0 }; }
        public DataPoint(double xValue, double yValue) { XValue = xValue; YValues = new[] { yValue }; }
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public string AxisLabel { get; set; }
        public string Label { get; set; }
        public string LegendText { get; set; }
        public string ToolTip { get; set; }
        public string LegendToolTip { get; set; }
        public string PostBackValue { get; set; }
        public string LegendPostBackValue { get; set; }
        public Color Color { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public bool IsEmpty { get; set; }
        public void SetValueY(params object[] y) { YValues = y.Select(v => Convert.ToDouble(v, CultureInfo.InvariantCulture)).ToArray(); }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>One point per x value; y values from the first (and further) enumerables.</summary>
        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
        {
            Clear();
            var xs = xValue.Cast<object>().ToList();
            var ys = yValues.Select(y => y.Cast<object>().ToList()).ToList();
            for (int i = 0; i < xs.Count; i++)
            {
                var p = new DataPoint { YValues = ys.Select(l => i < l.Count ? Convert.ToDouble(l[i], CultureInfo.InvariantCulture) : 0).ToArray() };
                double d;
                if (xs[i] is string || !double.TryParse(Convert.ToString(xs[i], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                { p.AxisLabel = Convert.ToString(xs[i]); p.XValue = i + 1; }
                else p.XValue = d;
                Add(p);
            }
        }
        public void DataBindY(params IEnumerable[] yValues) { DataBindXY(Enumerable.Range(1, yValues[0].Cast<object>().Count()).ToList(), yValues); }
        public int AddXY(object xValue, params object[] yValue)
        {
            var p = new DataPoint();
            p.SetValueY(yValue);
            if (xValue is string) { p.AxisLabel = (string)xValue; p.XValue = Count + 1; } else p.XValue = Convert.ToDouble(xValue, CultureInfo.InvariantCulture);
            Add(p);
            return Count - 1;
        }
        public int AddY(params object[] yValue) { return AddXY(Count + 1, yValue); }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class Series : ChartNamedElement
    {
        public Series() { Points = new DataPointCollection(); ChartType = SeriesChartType.Column; }
        public Series(string name) : this() { Name = name; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public DataPointCollection Points { get; private set; }
        public SeriesChartType ChartType { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public string LegendText { get; set; }
        public string Label { get; set; }
        public string ToolTip { get; set; }
        public string LegendToolTip { get; set; }
        public string PostBackValue { get; set; }
        public string LegendPostBackValue { get; set; }
        public string XValueMember { get; set; }
        public string YValueMembers { get; set; }
        public string CustomProperties { get; set; }
        public string LabelFormat { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public Color Color { get; set; }
        public Color LabelForeColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public string Palette { get; set; }
        public Font Font { get; set; }
        public int MarkerSize { get; set; }
        public string MarkerStyle { get; set; }
        public string ShadowOffset { get; set; }
        /// <summary>
        /// Custom properties are not kept in this stub: the getter always gives null and the setter
        /// drops the value, whereas the library stores them in CustomProperties.
        /// </summary>
        public string this[string customProperty] { get { return null; } set { } }
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea() { }
        public ChartArea(string name) { Name = name; }
        public Color BackColor { get; set; }
        public string BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public Area3DStyleSettings Area3DStyle { get; } = new Area3DStyleSettings();
        public AxisSettings AxisX { get; } = new AxisSettings();
        public AxisSettings AxisY { get; } = new AxisSettings();
    }
    public class Area3DStyleSettings { public bool Enable3D { get; set; } public int Inclination { get; set; } public int Rotation { get; set; } public int PointDepth { get; set; } }
    public class AxisSettings { public string Title { get; set; } public double Interval { get; set; } public bool IsLabelAutoFit { get; set; } public double Minimum { get; set; } public double Maximum { get; set; } }

    public class Legend : ChartNamedElement
    {
        public Legend() { Enabled = true; }
        public Legend(string name) : this() { Name = name; }
        public bool Enabled { get; set; }
        public Docking Docking { get; set; }
        public string Alignment { get; set; }
        public string Title { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public bool IsTextAutoFit { get; set; }
        public string LegendStyle { get; set; }
    }
    public class Title : ChartNamedElement
    {
        public Title() { }
        public Title(string text) { Text = text; }
        public string Text { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Docking Docking { get; set; }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series> { public Series Add(string name) { var s = new Series(name); Add(s); return s; } }
    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea> { public ChartArea Add(string name) { var a = new ChartArea(name); Add(a); return a; } }
    public class LegendCollection : ChartNamedElementCollection<Legend> { public Legend Add(string name) { var l = new Legend(name); Add(l); return l; } }
    public class TitleCollection : ChartNamedElementCollection<Title> { public Title Add(string text) { var t = new Title(text); Add(t); return t; } }

    /// <summary>The chart control: its series written as a table of points.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class Chart : DataBoundControl, IPostBackEventHandler
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SeriesCollection Series { get; } = new SeriesCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public LegendCollection Legends { get; } = new LegendCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TitleCollection Titles { get; } = new TitleCollection();
        public ChartColorPalette Palette { get; set; }
        public string ImageLocation { get; set; }
        public string ImageStorageMode { get; set; }
        public string ImageType { get; set; }
        public string RenderType { get; set; }
        public string BackGradientStyle { get; set; }
        public Color BackSecondaryColor { get; set; }
        public string BorderlineDashStyle { get; set; }
        public Color BorderlineColor { get; set; }
        public int BorderlineWidth { get; set; }
        public string BorderSkin { get; set; }
        public bool EnableViewState2 { get; set; }
        public event ImageMapEventHandler Click;

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Click != null) Click(this, new ImageMapEventArgs(eventArgument));
        }

        protected override void PerformDataBinding(IEnumerable data)
        {
            if (data == null) return;
            var rows = data.Cast<object>().ToList();
            foreach (var s in Series)
            {
                if (string.IsNullOrEmpty(s.XValueMember) || string.IsNullOrEmpty(s.YValueMembers)) continue;
                s.Points.DataBindXY(rows.Select(r => DataBinder.GetPropertyValue(r, s.XValueMember)).ToList(),
                    s.YValueMembers.Split(',').Select(m => (IEnumerable)rows.Select(r => DataBinder.GetPropertyValue(r, m.Trim())).ToList()).ToArray());
            }
        }

        /// <summary>
        /// Only the keywords in this pattern are replaced; others the library knows, such as #AVG,
        /// #MAX or #MIN, stay in the text as written.
        /// </summary>
        static string Keywords(string text, Series s, DataPoint p, int index, double total)
        {
            if (string.IsNullOrEmpty(text)) return text;
            double y = p.YValues.Length > 0 ? p.YValues[0] : 0;
            string legend = p.LegendText ?? s.LegendText ?? p.AxisLabel ?? p.XValue.ToString(CultureInfo.CurrentCulture);
            return Regex.Replace(text, @"#(PERCENT|VALY|VALX|LEGENDTEXT|INDEX|TOTAL|SERIESNAME|AXISLABEL|LABEL)(\{([^}]*)\})?", m =>
            {
                string fmt = m.Groups[3].Success ? m.Groups[3].Value : null;
                switch (m.Groups[1].Value)
                {
                    case "PERCENT": return (total == 0 ? 0 : y / total).ToString(fmt ?? "P2", CultureInfo.CurrentCulture);
                    case "VALY": return y.ToString(fmt ?? "G", CultureInfo.CurrentCulture);
                    case "VALX": return string.IsNullOrEmpty(p.AxisLabel) ? p.XValue.ToString(fmt ?? "G", CultureInfo.CurrentCulture) : p.AxisLabel;
                    case "LEGENDTEXT": return legend;
                    case "INDEX": return index.ToString(CultureInfo.InvariantCulture);
                    case "TOTAL": return total.ToString(fmt ?? "G", CultureInfo.CurrentCulture);
                    case "SERIESNAME": return s.Name;
                    case "AXISLABEL": return p.AxisLabel ?? "";
                    default: return p.Label ?? s.Label ?? "";
                }
            });
        }

        /// <summary>
        /// Writes the titles and each enabled series as HTML tables instead of drawing a chart
        /// image as the library does; chart areas, legends, palette, colours, fonts and 3D settings
        /// are stored but never used in the output.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            foreach (var t in Titles) w.Write("<div class=\"chartTitle\">" + HttpUtility.HtmlEncode(t.Text) + "</div>");
            foreach (var s in Series)
            {
                if (!s.Enabled) continue;
                double total = s.Points.Sum(p => p.YValues.Length > 0 ? p.YValues[0] : 0);
                w.Write("<table class=\"chartSeries\" data-series=\"" + HttpUtility.HtmlAttributeEncode(s.Name) + "\"><caption>" + HttpUtility.HtmlEncode(s.LegendText ?? s.Name) + "</caption>");
                for (int i = 0; i < s.Points.Count; i++)
                {
                    var p = s.Points[i];
                    double y = p.YValues.Length > 0 ? p.YValues[0] : 0;
                    string tip = Keywords(p.ToolTip ?? s.ToolTip, s, p, i, total);
                    string legendTip = Keywords(p.LegendToolTip ?? s.LegendToolTip, s, p, i, total);
                    string post = Keywords(p.PostBackValue ?? s.PostBackValue, s, p, i, total);
                    string legendPost = Keywords(p.LegendPostBackValue ?? s.LegendPostBackValue, s, p, i, total);
                    string legend = Keywords("#LEGENDTEXT", s, p, i, total);
                    w.Write("<tr>");
                    w.Write(Cell(HttpUtility.HtmlEncode(legend), legendTip, Click != null ? legendPost : null));
                    w.Write(Cell(HttpUtility.HtmlEncode(y.ToString("G", CultureInfo.CurrentCulture)), tip, Click != null ? post : null));
                    w.Write(Cell(HttpUtility.HtmlEncode((total == 0 ? 0 : y / total).ToString("P1", CultureInfo.CurrentCulture)), tip, null));
                    w.Write("</tr>");
                }
                w.Write("</table>");
            }
        }
        string Cell(string html, string tip, string post)
        {
            string attrs = string.IsNullOrEmpty(tip) ? "" : " title=\"" + HttpUtility.HtmlAttributeEncode(tip) + "\"";
            if (!string.IsNullOrEmpty(post))
                html = "<a href=\"#\" onclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, post)) + ";return false;\">" + html + "</a>";
            return "<td" + attrs + ">" + html + "</td>";
        }
    }
}
