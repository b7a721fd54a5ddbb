// Replacement for the FlexCel library (FlexCel.Core), written for this project over NPOI,
// with only the members the program calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace FlexCel.Core
{
    public enum TFileFormats { Automatic, Xls, Xlsx, Text, Csv }

    public enum TPaperSize
    {
        Undefined, Letter, Letter_Rotated, LetterRotated, A4, A4Paper, A4_Rotated, A4_rotated, A4Rotated, A4_Transverse,
        A3, A3_Rotated, Legal
    }

    public enum TFlxBorderStyle { None, Thin, Medium, Dashed, Dotted, Thick, Double, Hair }

    [Flags]
    public enum TFlxFontStyles { None = 0, Bold = 1, Italic = 2, StrikeOut = 4 }

    public enum THFlxAlignment { general, left, center, right, fill, justify }

    public enum TVFlxAlignment { top, center, bottom, justify }

    public enum TFlxPatternStyle { None, Automatic, Solid, Gray50, Gray75, Gray25 }

    public enum TFlxInsertMode { ShiftRangeDown, ShiftRangeRight, ShiftRowDown, ShiftColRight, ShiftDown, NoneDown, NoneRight }

    public enum TAutofitMerged { Never, OnLastCell, Balanced }

    public enum TXlsImgType { Unknown, Jpeg, Png, Bmp, Gif }

    public enum THeaderAndFooterKind { Default, FirstPage, EvenPages }

    public enum THeaderAndFooterPos { HeaderLeft, HeaderCenter, HeaderRight, FooterLeft, FooterCenter, FooterRight }

    /// <summary>A colour as the program sets it: Automatic, or an RGB colour.</summary>
    public struct TExcelColor
    {
        private readonly bool isRgb;
        private readonly int argb;

        private TExcelColor(Color c) { isRgb = true; argb = c.ToArgb(); }

        public static TExcelColor Automatic { get { return new TExcelColor(); } }
        public bool IsAutomatic { get { return !isRgb; } }
        public Color RGB { get { return isRgb ? Color.FromArgb(argb) : Color.Black; } }

        public static TExcelColor FromColor(Color c) { return new TExcelColor(c); }
        public static implicit operator TExcelColor(Color c) { return new TExcelColor(c); }
    }

    public class TFlxOneBorder
    {
        public TFlxBorderStyle Style;
        public TExcelColor Color;

        public TFlxOneBorder() { }
        public TFlxOneBorder(TFlxBorderStyle style, TExcelColor color) { Style = style; Color = color; }
        public TFlxOneBorder Clone() { return new TFlxOneBorder(Style, Color); }
    }

    public class TFlxBorders
    {
        public TFlxOneBorder Left = new TFlxOneBorder();
        public TFlxOneBorder Right = new TFlxOneBorder();
        public TFlxOneBorder Top = new TFlxOneBorder();
        public TFlxOneBorder Bottom = new TFlxOneBorder();

        public TFlxBorders Clone()
        {
            return new TFlxBorders { Left = Left.Clone(), Right = Right.Clone(), Top = Top.Clone(), Bottom = Bottom.Clone() };
        }
    }

    public class TFlxFillPattern
    {
        public TFlxPatternStyle Pattern;
        public TExcelColor FgColor;
        public TExcelColor BgColor;

        public TFlxFillPattern Clone() { return new TFlxFillPattern { Pattern = Pattern, FgColor = FgColor, BgColor = BgColor }; }
    }

    public class TFlxFont
    {
        public string Name = "Arial";
        /// <summary>Size in twentieths of a point.</summary>
        public int Size20 = 200;
        public TFlxFontStyles Style;
        public TExcelColor Color;

        public TFlxFont Clone() { return new TFlxFont { Name = Name, Size20 = Size20, Style = Style, Color = Color }; }
    }

    /// <summary>A cell format: font, borders, fill, number format and alignment.</summary>
    public class TFlxFormat
    {
        public TFlxFont Font = new TFlxFont();
        public TFlxBorders Borders = new TFlxBorders();
        public TFlxFillPattern FillPattern = new TFlxFillPattern();
        public string Format = "";
        public THFlxAlignment HAlignment;
        public TVFlxAlignment VAlignment = TVFlxAlignment.bottom;
        public bool WrapText;

        public TFlxFormat Clone()
        {
            return new TFlxFormat
            {
                Font = Font.Clone(), Borders = Borders.Clone(), FillPattern = FillPattern.Clone(), Format = Format,
                HAlignment = HAlignment, VAlignment = VAlignment, WrapText = WrapText
            };
        }
    }

    /// <summary>A formula to write into a cell, e.g. new TFormula("=SUM(A1:A3)").</summary>
    public class TFormula
    {
        public string Text;
        public TFormula(string text) { Text = text; }
        public override string ToString() { return Text; }
    }

    public struct TCellAddress
    {
        /// <summary>1-based column number to its letters: 1 = A, 27 = AA.</summary>
        public static string EncodeColumn(int col)
        {
            return CellReference.ConvertNumToColString(col - 1);
        }
    }

    /// <summary>A rectangle of cells, 1-based.</summary>
    public class TXlsCellRange
    {
        public int Top, Left, Bottom, Right;
        public TXlsCellRange(int top, int left, int bottom, int right) { Top = top; Left = left; Bottom = bottom; Right = right; }
        public int RowCount { get { return Bottom - Top + 1; } }
        public int ColCount { get { return Right - Left + 1; } }
    }

    /// <summary>A defined name: Name, the 1-based sheet it belongs to (0: the workbook), and the cells it refers to
    /// (a formula such as "=Sheet1!$6:$6"). A name __Table__ makes its rows a band of FlexCelReport.</summary>
    public class TXlsNamedRange
    {
        public string Name; public int NameSheetIndex; public int OptionFlags; public string RangeFormula;
        public TXlsNamedRange(string name, int nameSheetIndex, int optionFlags, string rangeFormula) { Name = name; NameSheetIndex = nameSheetIndex; OptionFlags = optionFlags; RangeFormula = rangeFormula; }
    }

    /// <summary>Page margins in inches.</summary>
    public class TXlsMargins
    {
        public double Left, Top, Right, Bottom, Header, Footer;
        public TXlsMargins(double left, double top, double right, double bottom, double header, double footer)
        {
            Left = left; Top = top; Right = right; Bottom = bottom; Header = header; Footer = footer;
        }
    }

    public class THeaderAndFooter
    {
        public bool AlignMargins, ScaleWithDoc, DiffFirstPage, DiffEvenPages;
        public string DefaultHeader = "", DefaultFooter = "", FirstHeader = "", FirstFooter = "", EvenHeader = "", EvenFooter = "";
    }

    public class THeaderOrFooterAnchor
    {
        public double Width, Height;
        public THeaderOrFooterAnchor(double width, double height) { Width = width; Height = height; }
    }

    public class THeaderOrFooterImageProperties
    {
        public string FileName;
        public THeaderOrFooterAnchor Anchor;
    }

    public class TProtection
    {
        public string OpenPassword;
    }

    /// <summary>Paper size of the PDF pages, in points.</summary>
    public class TPaperDimensions
    {
        public TPaperSize PaperSize;
        public float Width;
        public float Height;

        public TPaperDimensions(TPaperSize size)
        {
            PaperSize = size;
            switch (size)
            {
                case TPaperSize.Letter: Width = 612; Height = 792; break;
                case TPaperSize.Letter_Rotated:
                case TPaperSize.LetterRotated: Width = 792; Height = 612; break;
                case TPaperSize.Legal: Width = 612; Height = 1008; break;
                case TPaperSize.A3: Width = 842; Height = 1191; break;
                case TPaperSize.A3_Rotated: Width = 1191; Height = 842; break;
                case TPaperSize.A4_Rotated:
                case TPaperSize.A4_rotated:
                case TPaperSize.A4Rotated:
                case TPaperSize.A4_Transverse: Width = 842; Height = 595; break;
                default: Width = 595; Height = 842; break;
            }
        }
    }

    /// <summary>An error FlexCel reports when a report or a file can't be processed.</summary>
    public class FlexCelException : Exception
    {
        public FlexCelException(string message) : base(message) { }
    }

    public class WarningFlexCelError
    {
        public string Message;
    }
}
