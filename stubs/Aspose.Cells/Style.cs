// Replacement for Aspose.Cells (a paid library), written for this project over NPOI,
// with only the members the program calls: cell formats (font, borders, alignment, fill, number format).
using System;
using System.Collections.Generic;
using System.Drawing;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NpoiUnderline = NPOI.SS.UserModel.FontUnderlineType;

namespace Aspose.Cells
{
    public enum BorderType { LeftBorder, RightBorder, TopBorder, BottomBorder, DiagonalDown, DiagonalUp }

    public enum CellBorderType { None, Thin, Medium, Dashed, Dotted, Thick, Double, Hair }

    public enum TextAlignmentType { General, Left, Center, Right, Fill, Justify, Top, Bottom, Distributed, CenterAcross }

    public enum BackgroundType { None, Solid, Gray50, Gray75, Gray25 }

    public enum FontUnderlineType { None, Single, Double }

    /// <summary>Which parts of a style ApplyStyle copies.</summary>
    public class StyleFlag
    {
        public bool All { get; set; }
        public bool NumberFormat { get; set; }
        public bool Borders { get; set; }
        public bool LeftBorder { get; set; }
        public bool RightBorder { get; set; }
        public bool TopBorder { get; set; }
        public bool BottomBorder { get; set; }
        public bool Font { get; set; }
        public bool FontName { get; set; }
        public bool FontSize { get; set; }
        public bool FontBold { get; set; }
        public bool FontItalic { get; set; }
        public bool FontColor { get; set; }
        public bool FontUnderline { get; set; }
        public bool CellShading { get; set; }
        public bool HorizontalAlignment { get; set; }
        public bool VerticalAlignment { get; set; }
        public bool WrapText { get; set; }
        public bool Alignments { get; set; }

        internal static StyleFlag Only(string part)
        {
            var f = new StyleFlag();
            switch (part)
            {
                case "FontName": f.FontName = true; break;
                case "FontSize": f.FontSize = true; break;
                case "FontBold": f.FontBold = true; break;
                case "FontItalic": f.FontItalic = true; break;
                case "FontColor": f.FontColor = true; break;
                case "FontUnderline": f.FontUnderline = true; break;
                case "LeftBorder": f.LeftBorder = true; break;
                case "RightBorder": f.RightBorder = true; break;
                case "TopBorder": f.TopBorder = true; break;
                case "BottomBorder": f.BottomBorder = true; break;
                case "NumberFormat": f.NumberFormat = true; break;
                case "CellShading": f.CellShading = true; break;
                case "HorizontalAlignment": f.HorizontalAlignment = true; break;
                case "VerticalAlignment": f.VerticalAlignment = true; break;
                case "WrapText": f.WrapText = true; break;
                default: f.All = true; break;
            }
            return f;
        }
    }

    /// <summary>The styles of a workbook: Add() makes a new default style and returns its index.</summary>
    public class Styles
    {
        private readonly Workbook owner;
        private readonly List<Style> list = new List<Style>();

        internal Styles(Workbook owner) { this.owner = owner; }

        public int Add()
        {
            list.Add(Style.Read(owner, owner.Book.GetCellStyleAt(0)));
            return list.Count - 1;
        }

        public Style this[int index] { get { return list[index]; } }

        public int Count { get { return list.Count; } }

        /// <summary>The same format made in this workbook, from a style of another workbook.</summary>
        internal ICellStyle Import(Workbook from, ICellStyle style)
        {
            return Style.Read(from, style).ToNpoi(owner);
        }
    }

    public class Font
    {
        private readonly Style style;
        private string name = "Arial";
        private double size = 10;
        private bool bold, italic, strike;
        private Color color = Color.Empty;
        private FontUnderlineType underline;

        internal Font(Style style) { this.style = style; }

        public string Name { get { return name; } set { name = value; style.Changed("FontName"); } }
        public double Size { get { return size; } set { size = value; style.Changed("FontSize"); } }
        public double DoubleSize { get { return size; } set { Size = value; } }
        public bool IsBold { get { return bold; } set { bold = value; style.Changed("FontBold"); } }
        public bool IsItalic { get { return italic; } set { italic = value; style.Changed("FontItalic"); } }
        public bool IsStrikeout { get { return strike; } set { strike = value; style.Changed("FontBold"); } }
        public Color Color { get { return color; } set { color = value; style.Changed("FontColor"); } }
        public FontUnderlineType Underline { get { return underline; } set { underline = value; style.Changed("FontUnderline"); } }

        internal void CopyFrom(Font f, StyleFlag flag)
        {
            bool all = flag == null || flag.All || flag.Font;
            if (all || flag.FontName) name = f.name;
            if (all || flag.FontSize) size = f.size;
            if (all || flag.FontBold) { bold = f.bold; strike = f.strike; }
            if (all || flag.FontItalic) italic = f.italic;
            if (all || flag.FontColor) color = f.color;
            if (all || flag.FontUnderline) underline = f.underline;
        }

        internal void Load(string name, double size, bool bold, bool italic, bool strike, Color color, FontUnderlineType underline)
        {
            this.name = name; this.size = size; this.bold = bold; this.italic = italic; this.strike = strike; this.color = color; this.underline = underline;
        }

        internal string Key() { return name + "|" + size + "|" + bold + "|" + italic + "|" + strike + "|" + color.ToArgb() + "|" + underline; }
    }

    public class Border
    {
        private readonly Style style;
        private readonly string part;
        private CellBorderType lineStyle;
        private Color color = Color.Empty;

        internal Border(Style style, string part) { this.style = style; this.part = part; }

        public CellBorderType LineStyle { get { return lineStyle; } set { lineStyle = value; style.Changed(part); } }
        public Color Color { get { return color; } set { color = value; style.Changed(part); } }

        internal void CopyFrom(Border b) { lineStyle = b.lineStyle; color = b.color; }
        internal void Load(CellBorderType t, Color c) { lineStyle = t; color = c; }
        internal string Key() { return lineStyle + "/" + color.ToArgb(); }
    }

    public class Borders
    {
        private readonly Border left, right, top, bottom;

        internal Borders(Style style)
        {
            left = new Border(style, "LeftBorder");
            right = new Border(style, "RightBorder");
            top = new Border(style, "TopBorder");
            bottom = new Border(style, "BottomBorder");
        }

        public Border this[BorderType type]
        {
            get
            {
                switch (type)
                {
                    case BorderType.LeftBorder: return left;
                    case BorderType.RightBorder: return right;
                    case BorderType.TopBorder: return top;
                    default: return bottom;
                }
            }
        }

        /// <summary>Sets the four outer borders at once.</summary>
        public void SetStyle(CellBorderType t)
        {
            left.LineStyle = t; right.LineStyle = t; top.LineStyle = t; bottom.LineStyle = t;
        }

        public void SetColor(Color c)
        {
            left.Color = c; right.Color = c; top.Color = c; bottom.Color = c;
        }
    }

    /// <summary>
    /// A cell format. Taken from a cell, row or column (its Style property), each change goes straight back to it;
    /// taken through GetStyle() or Styles it is a detached value that SetStyle / ApplyStyle apply.
    /// </summary>
    public class Style
    {
        private readonly Font font;
        private readonly Borders borders;
        private TextAlignmentType hAlign = TextAlignmentType.General, vAlign = TextAlignmentType.Bottom;
        private bool wrap;
        private BackgroundType pattern;
        private Color foreground = Color.Empty, background = Color.Empty;
        private string custom = "";
        private int number;
        private bool loading;

        /// <summary>Called with the part that changed, for styles bound to a cell, row or column.</summary>
        internal Action<Style, StyleFlag> OnChanged;

        public Style()
        {
            font = new Font(this);
            borders = new Borders(this);
        }

        public Font Font { get { return font; } }
        public Borders Borders { get { return borders; } }
        public TextAlignmentType HorizontalAlignment { get { return hAlign; } set { hAlign = value; Changed("HorizontalAlignment"); } }
        public TextAlignmentType VerticalAlignment { get { return vAlign; } set { vAlign = value; Changed("VerticalAlignment"); } }
        public bool IsTextWrapped { get { return wrap; } set { wrap = value; Changed("WrapText"); } }
        public BackgroundType Pattern { get { return pattern; } set { pattern = value; Changed("CellShading"); } }
        public Color ForegroundColor
        {
            get { return foreground; }
            set { foreground = value; if (pattern == BackgroundType.None && !value.IsEmpty) pattern = BackgroundType.Solid; Changed("CellShading"); }
        }
        public Color BackgroundColor { get { return background; } set { background = value; Changed("CellShading"); } }
        /// <summary>A custom number format, e.g. "#,##0.00" or ";;;".</summary>
        public string Custom { get { return custom; } set { custom = value ?? ""; Changed("NumberFormat"); } }
        /// <summary>A built-in number format index (e.g. 2 = "0.00", 4 = "#,##0.00", 10 = "0.00%").</summary>
        public int Number { get { return number; } set { number = value; custom = ""; Changed("NumberFormat"); } }

        internal void Changed(string part)
        {
            if (loading || OnChanged == null) return;
            OnChanged(this, StyleFlag.Only(part));
        }

        public void Copy(Style other) { MergeFrom(other, null); }

        /// <summary>Copies from other the parts flag selects (all when flag is null).</summary>
        internal Style MergeFrom(Style other, StyleFlag flag)
        {
            loading = true;
            bool all = flag == null || flag.All;
            font.CopyFrom(other.font, all ? null : flag);
            if (all || flag.Borders || flag.LeftBorder) borders[BorderType.LeftBorder].CopyFrom(other.borders[BorderType.LeftBorder]);
            if (all || flag.Borders || flag.RightBorder) borders[BorderType.RightBorder].CopyFrom(other.borders[BorderType.RightBorder]);
            if (all || flag.Borders || flag.TopBorder) borders[BorderType.TopBorder].CopyFrom(other.borders[BorderType.TopBorder]);
            if (all || flag.Borders || flag.BottomBorder) borders[BorderType.BottomBorder].CopyFrom(other.borders[BorderType.BottomBorder]);
            if (all || flag.HorizontalAlignment || flag.Alignments) hAlign = other.hAlign;
            if (all || flag.VerticalAlignment || flag.Alignments) vAlign = other.vAlign;
            if (all || flag.WrapText) wrap = other.wrap;
            if (all || flag.CellShading) { pattern = other.pattern; foreground = other.foreground; background = other.background; }
            if (all || flag.NumberFormat) { custom = other.custom; number = other.number; }
            loading = false;
            return this;
        }

        private string FormatString()
        {
            if (!string.IsNullOrEmpty(custom)) return custom;
            return BuiltinFormats.GetBuiltinFormat((short)number) ?? "General";
        }

        private string Key()
        {
            return string.Join("#", font.Key(), borders[BorderType.LeftBorder].Key(), borders[BorderType.RightBorder].Key(),
                borders[BorderType.TopBorder].Key(), borders[BorderType.BottomBorder].Key(), hAlign, vAlign, wrap, pattern,
                foreground.ToArgb(), background.ToArgb(), FormatString());
        }

        /// <summary>The NPOI style of this format in a workbook (made once, then reused).</summary>
        internal ICellStyle ToNpoi(Workbook owner)
        {
            IWorkbook wb = owner.Book;
            string key = Key();
            short idx;
            if (owner.StyleCache.TryGetValue(key, out idx) && idx < wb.NumCellStyles) return wb.GetCellStyleAt(idx);
            ICellStyle s = wb.CreateCellStyle();
            IFont f = wb.CreateFont();
            f.FontName = font.Name;
            f.FontHeightInPoints = font.Size;
            f.IsBold = font.IsBold;
            f.IsItalic = font.IsItalic;
            f.IsStrikeout = font.IsStrikeout;
            f.Underline = font.Underline == FontUnderlineType.Single ? NpoiUnderline.Single : font.Underline == FontUnderlineType.Double ? NpoiUnderline.Double : NpoiUnderline.None;
            if (!font.Color.IsEmpty)
            {
                if (f is XSSFFont) ((XSSFFont)f).SetColor(new XSSFColor(new[] { font.Color.R, font.Color.G, font.Color.B }));
                else f.Color = Indexed(wb, font.Color);
            }
            s.SetFont(f);
            s.DataFormat = wb.CreateDataFormat().GetFormat(FormatString());
            s.BorderLeft = ToNpoi(borders[BorderType.LeftBorder].LineStyle);
            s.BorderRight = ToNpoi(borders[BorderType.RightBorder].LineStyle);
            s.BorderTop = ToNpoi(borders[BorderType.TopBorder].LineStyle);
            s.BorderBottom = ToNpoi(borders[BorderType.BottomBorder].LineStyle);
            if (!borders[BorderType.LeftBorder].Color.IsEmpty) s.LeftBorderColor = Indexed(wb, borders[BorderType.LeftBorder].Color);
            if (!borders[BorderType.RightBorder].Color.IsEmpty) s.RightBorderColor = Indexed(wb, borders[BorderType.RightBorder].Color);
            if (!borders[BorderType.TopBorder].Color.IsEmpty) s.TopBorderColor = Indexed(wb, borders[BorderType.TopBorder].Color);
            if (!borders[BorderType.BottomBorder].Color.IsEmpty) s.BottomBorderColor = Indexed(wb, borders[BorderType.BottomBorder].Color);
            switch (hAlign)
            {
                case TextAlignmentType.Left: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left; break;
                case TextAlignmentType.Center: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center; break;
                case TextAlignmentType.Right: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Right; break;
                case TextAlignmentType.Fill: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Fill; break;
                case TextAlignmentType.Justify: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Justify; break;
                case TextAlignmentType.Distributed: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Distributed; break;
                case TextAlignmentType.CenterAcross: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.CenterSelection; break;
                default: s.Alignment = NPOI.SS.UserModel.HorizontalAlignment.General; break;
            }
            switch (vAlign)
            {
                case TextAlignmentType.Top: s.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Top; break;
                case TextAlignmentType.Center: s.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center; break;
                case TextAlignmentType.Justify: s.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Justify; break;
                default: s.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Bottom; break;
            }
            s.WrapText = wrap;
            if (pattern != BackgroundType.None)
            {
                s.FillPattern = pattern == BackgroundType.Solid ? FillPattern.SolidForeground
                    : pattern == BackgroundType.Gray25 ? FillPattern.FineDots
                    : pattern == BackgroundType.Gray75 ? FillPattern.ThickHorizontalBands : FillPattern.AltBars;
                if (!foreground.IsEmpty)
                {
                    if (s is XSSFCellStyle) ((XSSFCellStyle)s).SetFillForegroundColor(new XSSFColor(new[] { foreground.R, foreground.G, foreground.B }));
                    else s.FillForegroundColor = Indexed(wb, foreground);
                }
            }
            owner.StyleCache[key] = s.Index;
            return s;
        }

        /// <summary>The format of an NPOI style.</summary>
        internal static Style Read(Workbook owner, ICellStyle s)
        {
            IWorkbook wb = owner.Book;
            var st = new Style { loading = true };
            IFont f = s.GetFont(wb);
            Color fc = f is XSSFFont ? ToColor(((XSSFFont)f).GetXSSFColor()) : ToColor(wb, f.Color);
            st.font.Load(f.FontName, f.FontHeightInPoints, f.IsBold, f.IsItalic, f.IsStrikeout, fc,
                f.Underline == NpoiUnderline.Single ? FontUnderlineType.Single : f.Underline == NpoiUnderline.Double ? FontUnderlineType.Double : FontUnderlineType.None);
            st.borders[BorderType.LeftBorder].Load(FromNpoi(s.BorderLeft), ToColor(wb, s.LeftBorderColor));
            st.borders[BorderType.RightBorder].Load(FromNpoi(s.BorderRight), ToColor(wb, s.RightBorderColor));
            st.borders[BorderType.TopBorder].Load(FromNpoi(s.BorderTop), ToColor(wb, s.TopBorderColor));
            st.borders[BorderType.BottomBorder].Load(FromNpoi(s.BorderBottom), ToColor(wb, s.BottomBorderColor));
            switch (s.Alignment)
            {
                case NPOI.SS.UserModel.HorizontalAlignment.Left: st.hAlign = TextAlignmentType.Left; break;
                case NPOI.SS.UserModel.HorizontalAlignment.Center: st.hAlign = TextAlignmentType.Center; break;
                case NPOI.SS.UserModel.HorizontalAlignment.Right: st.hAlign = TextAlignmentType.Right; break;
                case NPOI.SS.UserModel.HorizontalAlignment.Fill: st.hAlign = TextAlignmentType.Fill; break;
                case NPOI.SS.UserModel.HorizontalAlignment.Justify: st.hAlign = TextAlignmentType.Justify; break;
                case NPOI.SS.UserModel.HorizontalAlignment.Distributed: st.hAlign = TextAlignmentType.Distributed; break;
                case NPOI.SS.UserModel.HorizontalAlignment.CenterSelection: st.hAlign = TextAlignmentType.CenterAcross; break;
                default: st.hAlign = TextAlignmentType.General; break;
            }
            switch (s.VerticalAlignment)
            {
                case NPOI.SS.UserModel.VerticalAlignment.Top: st.vAlign = TextAlignmentType.Top; break;
                case NPOI.SS.UserModel.VerticalAlignment.Center: st.vAlign = TextAlignmentType.Center; break;
                case NPOI.SS.UserModel.VerticalAlignment.Justify: st.vAlign = TextAlignmentType.Justify; break;
                default: st.vAlign = TextAlignmentType.Bottom; break;
            }
            st.wrap = s.WrapText;
            st.pattern = s.FillPattern == FillPattern.NoFill ? BackgroundType.None : s.FillPattern == FillPattern.SolidForeground ? BackgroundType.Solid : BackgroundType.Gray50;
            st.foreground = s is XSSFCellStyle ? ToColor((XSSFColor)((XSSFCellStyle)s).FillForegroundColorColor) : ToColor(wb, s.FillForegroundColor);
            string fmt = s.GetDataFormatString();
            int builtin = BuiltinFormats.GetBuiltinFormat(fmt);
            if (builtin >= 0) st.number = builtin; else st.custom = fmt;
            st.loading = false;
            return st;
        }

        private static Color ToColor(XSSFColor c)
        {
            if (c == null || c.IsAuto) return Color.Empty;
            byte[] rgb = c.RGB;
            return rgb == null || rgb.Length < 3 ? Color.Empty : Color.FromArgb(rgb[rgb.Length - 3], rgb[rgb.Length - 2], rgb[rgb.Length - 1]);
        }

        private static Color ToColor(IWorkbook wb, short indexed)
        {
            if (indexed == IndexedColors.Automatic.Index || indexed == 0 || indexed == IndexedColors.Black.Index || indexed >= 64) return Color.Empty;
            var hwb = wb as HSSFWorkbook;
            if (hwb != null)
            {
                HSSFColor hc = hwb.GetCustomPalette().GetColor(indexed);
                if (hc != null) { byte[] t = hc.GetTriplet(); return Color.FromArgb(t[0], t[1], t[2]); }
            }
            IndexedColors ic = Palette(indexed);
            return ic == null ? Color.Empty : Color.FromArgb(ic.RGB[0], ic.RGB[1], ic.RGB[2]);
        }

        private static short Indexed(IWorkbook wb, Color c)
        {
            var hwb = wb as HSSFWorkbook;
            if (hwb != null)
            {
                HSSFColor hc = hwb.GetCustomPalette().FindSimilarColor(c.R, c.G, c.B);
                if (hc != null) return hc.Indexed;
            }
            short best = IndexedColors.Black.Index;
            int bestDist = int.MaxValue;
            for (short i = 8; i < 64; i++)
            {
                IndexedColors ic = Palette(i);
                if (ic == null) continue;
                int d = Math.Abs(ic.RGB[0] - c.R) + Math.Abs(ic.RGB[1] - c.G) + Math.Abs(ic.RGB[2] - c.B);
                if (d < bestDist) { bestDist = d; best = i; }
            }
            return best;
        }

        /// <summary>The standard palette colour at an index, or null where the palette has none.</summary>
        private static IndexedColors Palette(short index)
        {
            try { return IndexedColors.ValueOf(index); }
            catch (ArgumentException) { return null; }
        }

        private static BorderStyle ToNpoi(CellBorderType t)
        {
            switch (t)
            {
                case CellBorderType.Thin: return BorderStyle.Thin;
                case CellBorderType.Medium: return BorderStyle.Medium;
                case CellBorderType.Dashed: return BorderStyle.Dashed;
                case CellBorderType.Dotted: return BorderStyle.Dotted;
                case CellBorderType.Thick: return BorderStyle.Thick;
                case CellBorderType.Double: return BorderStyle.Double;
                case CellBorderType.Hair: return BorderStyle.Hair;
                default: return BorderStyle.None;
            }
        }

        private static CellBorderType FromNpoi(BorderStyle b)
        {
            switch (b)
            {
                case BorderStyle.None: return CellBorderType.None;
                case BorderStyle.Thin: return CellBorderType.Thin;
                case BorderStyle.Medium: return CellBorderType.Medium;
                case BorderStyle.Dashed: return CellBorderType.Dashed;
                case BorderStyle.Dotted: return CellBorderType.Dotted;
                case BorderStyle.Thick: return CellBorderType.Thick;
                case BorderStyle.Double: return CellBorderType.Double;
                case BorderStyle.Hair: return CellBorderType.Hair;
                default: return CellBorderType.Thin;
            }
        }
    }
}
