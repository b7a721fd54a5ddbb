using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Reports 
{
    /// <summary>
    /// The LPrinter class is used to send raw data to LQ-series printers. It can be used
    /// directly with any LQ-series printer (no printer driver needed). Printing is done by
    /// sending the appropriate ESC/P commands directly to the print queue.
    /// </summary>
    internal class LPrinter
    {
        #region Start of LPrinter class declaration
        // Structure and API declarions:
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
            public class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDataType;
        }

        #region Printer API dclarations

        /// <summary>
        /// OpenPrinter()
        /// Open a Win32 printer.
        /// </summary>
        /// <param name="szPrinter">
        /// Printer name.
        /// </param>
        /// <param name="hPrinter">
        /// Out, out the printer handle.
        /// </param>
        /// <param name="pd">
        /// Must be null.
        /// </param>
        [DllImport("winspool.Drv", EntryPoint="OpenPrinterA", SetLastError=true,CharSet=CharSet.Ansi,ExactSpelling=true,	CallingConvention=CallingConvention.StdCall)]
        public static extern bool	OpenPrinter(
            [MarshalAs(UnmanagedType.LPStr)] string szPrinter,
            out IntPtr hPrinter,
            IntPtr pd);

        /// <summary>
        /// ClosePrinter()
        /// 
        /// Close the Win32 printer handle.
        /// </summary>
        /// <param name="hPrinter">
        /// Win32 printer handle.
        /// </param>
        [DllImport("winspool.Drv", EntryPoint="ClosePrinter", SetLastError=true,ExactSpelling=true,	CallingConvention=CallingConvention.StdCall)]
        public static extern bool	ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// StartDocPrinter()
        /// 
        /// This is a Win32 API function. The StartDocPrinter function notifies a printer of the 
        /// start of a print job. 
        /// </summary>
        /// <param name="hPrinter">
        /// Handle to a printer object. The OpenPrinter function retrieves the printer handle. 
        /// </param>
        /// <param name="level">
        /// Specifies the version of the structure to which pDocInfo points. 
        /// This parameter must be 1. 
        /// </param>
        /// <param name="di">
        /// Pointer to a structure that describes the document to be printed. For more 
        /// information, see DOCINFOA. 
        /// </param>
        /// <returns>
        /// Returns the print job identifier if the function succeeds, or zero on error. 
        /// </returns>
        [DllImport("winspool.Drv", EntryPoint="StartDocPrinterA", SetLastError=true,CharSet=CharSet.Ansi,ExactSpelling=true,	CallingConvention=CallingConvention.StdCall)]
        public static extern bool	StartDocPrinter(IntPtr hPrinter, Int32 level,	[In, MarshalAs(UnmanagedType.LPStruct)]DOCINFOA di);
	
        /// <summary>
        /// EndDocPrinter
        /// 
        /// An application must call the EndDocPrinter function to end a print job. 
        /// </summary>
        /// <param name="hPrinter">
        /// Handle to a printer object. The OpenPrinter function retrieves the printer handle. 
        /// </param>
        [DllImport("winspool.Drv", EntryPoint="EndDocPrinter", SetLastError=true,ExactSpelling=true,	CallingConvention=CallingConvention.StdCall)]
        public static extern bool	EndDocPrinter(IntPtr hPrinter);

        /// <summary>
        /// StartPagePrinter()
        /// 
        /// An application must call the StartPagePrinter function before 
        /// sending data to the printer by using the 
        /// WritePrinter function. 
        /// </summary>
        /// <param name="hPrinter">
        /// Handle to a printer object. Open retrieves 
        /// the printer handle. 
        /// </param>
        /// <see cref="StartDocPrinter"/>
        [DllImport("winspool.Drv", EntryPoint="StartPagePrinter", SetLastError=true,ExactSpelling=true,	CallingConvention=CallingConvention.StdCall)]
        public static extern bool	StartPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// EndPagePrinter
        /// 
        /// The EndPagePrinter function notifies the spooler that the application is at 
        /// the end of the page. 
        /// </summary>
        /// <param name="hPrinter">
        /// Handle to a printer object. Open retrieves 
        /// the printer handle. 
        /// </param>
        /// <returns>
        /// Returns true on success; or false on error. To retrieve extended error 
        /// information, call GetLastError. 
        /// </returns>
        /// <see cref="StartDocPrinter"/>
        [DllImport("winspool.Drv", EntryPoint="EndPagePrinter", SetLastError=true,ExactSpelling=true,	CallingConvention=CallingConvention.StdCall)]
        public static extern bool	EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// WritePrinter()
        /// 
        /// The WritePrinter function sends data to the print queue. The 
        /// spooler sends the data to the printer. 
        /// </summary>
        /// <param name="hPrinter">
        /// Handle to a printer object. Open 
        /// retrieves the printer handle. 
        /// </param>
        /// <param name="pBytes">
        /// Points to a buffer that contains the data to be written to the printer. 
        /// </param>
        /// <param name="dwCount">
        /// Specifies the number, in bytes, of data to write to the printer. 
        /// </param>
        /// <param name="dwWritten">
        /// Out, specifies the number of bytes that the function actually sent to the printer. 
        /// </param>
        /// <returns>
        /// Returns true on success; or false on error. To retrieve extended error 
        /// information, call GetLastError. 
        /// </returns>
        [DllImport("winspool.Drv", EntryPoint="WritePrinter", SetLastError=true,ExactSpelling=true,CallingConvention=CallingConvention.StdCall)]
        public static extern bool	WritePrinter(IntPtr hPrinter, IntPtr  pBytes, 	 Int32 dwCount, out Int32 dwWritten);

        #endregion

        #region Fields & properties

        /// <summary>
        /// HandlePrinter
        /// 
        /// The printer handle
        /// </summary>
        private IntPtr HandlePrinter;
        /// <summary>
        /// ps
        /// 
        /// Printer settings
        /// </summary>
        private PrinterSettings ps;

        /// <summary>
        /// PrinterSetting
        /// 
        /// Property for accessing printer settings.
        /// 
        /// You would first call ChoosePrinter() to let user display the printer dialog 
        /// box, and then call PrinterSetting for accessing the printer.
        /// </summary>
        public PrinterSettings PrinterSetting
        {
            get { return ps; }
            set { ps = value; }
        }
        #endregion

        #region LPrinter methods
        /// <summary>
        /// LPrinter()
        /// 
        /// Class constructor
        /// </summary>
        public LPrinter()
        {
            HandlePrinter = IntPtr.Zero;
            ps = new PrinterSettings();
        }

        /// <summary>
        /// ChoosePrinter()
        /// 
        /// Display printer dialog box
        /// </summary>
        public bool ChoosePrinter()
        {
            PrintDialog pd = new PrintDialog();
            pd.PrinterSettings = ps;
            if (pd.ShowDialog() == DialogResult.OK)
            {
                ps = pd.PrinterSettings;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// GetInstalledPrinterNames()
        /// 
        /// Retrieve the installed printers.
        /// </summary>
        /// <returns>
        /// Installed printer names.
        /// </returns>
        public List<string> GetInstalledPrinterNames()
        {
            List<string> lp = new List<string>();
            string fPrinterName;

            for(int i = 0; i < PrinterSettings.InstalledPrinters.Count; ++i)
            {
                fPrinterName = (string)PrinterSettings.InstalledPrinters[i];
                lp.Add(fPrinterName);
            }

            return lp;
        }

        /// <summary>
        /// Open()
        /// 
        /// Open current printer
        /// </summary>
        /// <param name="DocName">
        /// Document name to use
        /// </param>
        public bool Open(string DocName)
        {
            if (HandlePrinter != IntPtr.Zero)
                return false;

            bool	bSuccess = LPrinter.OpenPrinter(ps.PrinterName, out HandlePrinter, IntPtr.Zero);
            if (!bSuccess)
                return false;

            LPrinter.DOCINFOA	di = new LPrinter.DOCINFOA();
            di.pDocName = DocName;
            di.pOutputFile = null;
            di.pDataType = "RAW";
            if (!LPrinter.StartDocPrinter(HandlePrinter, 1, di))
                return false;

            LPrinter.StartPagePrinter(HandlePrinter);
            return true;
        }

        /// <summary>
        /// Close()
        /// 
        /// Close current printer
        /// </summary>
        public bool Close()
        {
            if (HandlePrinter == IntPtr.Zero)
                return false;

            if (!LPrinter.EndPagePrinter(HandlePrinter))
                return false;
            if (!LPrinter.EndDocPrinter(HandlePrinter))
                return false;
            if (!LPrinter.ClosePrinter(HandlePrinter))
                return false;
            HandlePrinter = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Print()
        /// 
        /// Send raw string to the printer.
        /// </summary>
        /// <param name="outputstring">
        /// String to be sent to the printer.
        /// </param>
        public bool Print(string outputstring)
        {
            if (HandlePrinter == IntPtr.Zero)
                return false;

            IntPtr pstr = Marshal.StringToCoTaskMemAnsi(outputstring);
            int nWrite;
            bool bSuccess = LPrinter.WritePrinter(HandlePrinter, pstr, outputstring.Length, out nWrite);
            Marshal.FreeCoTaskMem(pstr);
            if (!bSuccess)
                return false;
            return true;
        }

        /// <summary>
        /// PrintLn()
        /// 
        /// Print text, and append NewLine.
        /// </summary>
        /// <param name="outputstring">
        /// Text to send.
        /// </param>
        public bool PrintLn(string outputstring)
        {
            return Print(outputstring + "\n");
        }

        #endregion

        #region Dot Matrix Enum Types

        /// <summary>
        /// FontType
        /// 
        /// Printer font types. Some fonts are printer specific. See your printer user's 
        /// guide.
        /// </summary>
        public enum FontType : byte
        {
            Roman = 0,
            Sanserif = 1,
            Courier = 2,
            Prestige = 3,
            Script = 4,
            OCR_B = 5,
            OCR_A = 6,
            Orator = 7,
            Orator_2 = 8,
            TW_Light = 9,
            LetterGothic = 10,
            Blippo = 11,
            H_Gothic = 12,
            Orane = 13,
            Cinema = 14,
            Code39 = 15,
            UPC_EAN = 16,
            OldStyle = 17,
            Firenze = 18,
            SLQRoman = 32,
            SLQTWLight = 33,
            SLQScript = 34
        }

        /// <summary>
        /// FontEffect
        /// 
        /// Printer fonteffects, check your printer user's guide if printer has effects 
        /// such as italic, bold, overline, etc.
        /// </summary>
        public enum FontEffect : int
        {
            Italic,
            StopItalic,
            Bold,
            StopBold,
            DoubleStrike,
            StopDoubleStrike,
            Underline,
            StopUnderline,
            Overline,
            StopOverline,
            Superscript,
            Subscript,
            StopSuperSubscript
        }

        /// <summary>
        /// FontDraft
        /// 
        /// Printer font types. Some fonts are printer specific. See your printer user's 
        /// guide.
        /// </summary>
        public enum FontDraft : int
        {
            Draft10cpi,
            Draft12cpi,
            Draft15cpi
        }

        /// <summary>
        /// CharacterWidth
        /// 
        /// Printer characterwidth
        /// </summary>
        public enum CharacterWidth : byte
        {
            Normal = 0,
            Double = 1,
            Triple = 2
        }

        /// <summary>
        /// CharacterSize
        /// 
        /// character sizes
        /// </summary>
        public enum CharacterSize : byte
        {
            SingleWidthSingleHeight = 0,
            DoubleWidthSingleHeight = 1,
            SingleWidthDoubleHeight = 2,
            DoubleWidthDoubleHeight = 3
        }

        /// <summary>
        /// LineSpace
        /// 
        /// Printer line spacing
        /// </summary>
        public enum LineSpace : int
        {
            Ls1Over8,
            Ls7Over60_Or_7Over72,
            Ls1Over6,
            LsNOver360,
            LsNOver180_Or_LsNOver216,
            LsNOver60_Or_LsNOver72
        }

        /// <summary>
        /// MarginType
        /// 
        /// Printer margins
        /// </summary>
        public enum MarginType : byte
        {
            LeftMargin = 0,
            RightMargin = 1,
            BottomMargin = 2
        }

        /// <summary>
        /// CommandLibrary
        /// 
        /// Printer commands 
        /// </summary>
        public enum CommandLibrary : byte
        {
            CancelBottomMargin = 0,
            DisablePaperOut = 1,
            EnablePaperOut = 2,
            ReturnToCurrentPageTop = 3,
            SetCharacterToNormalHeight = 4,
            SetFormFeed = 5,
            SetLineFeed = 6,
            SetProportionalSpacing = 7,
            SetReverseLineFeed = 8,
            SetTopOfPageAtCurrPos = 9
        }
        #endregion

        #region Dot Matrix Printing Commands
        /// <summary>
        /// SetFontType()
        /// 
        /// Set printer's font.
        /// </summary>
        public void SetFontType(FontType ft)
        {
            Print("\x1Bk" + (char)(byte)ft);
        }

        /// <summary>
        /// SetFontEffect()
        /// 
        /// Set printer's font effects
        /// </summary>
        public void SetFontEffect(FontEffect fe)
        {
            switch (fe)
            {
                case FontEffect.Italic:
                    Print("\u001B4");
                    break;
                case FontEffect.StopItalic:
                    Print("\u001B5");
                    break;
                case FontEffect.Bold:
                    Print("\u001BE");
                    break;
                case FontEffect.StopBold:
                    Print("\u001BF");
                    break;
                case FontEffect.DoubleStrike:
                    Print("\x1BG");
                    break;
                case FontEffect.StopDoubleStrike:
                    Print("\x1BH");
                    break;
                case FontEffect.Underline:
                    Print("\x1B-" + "\x01");
                    break;
                case FontEffect.StopUnderline:
                    Print("\x1B-" + "\x00");
                    break;
                case FontEffect.Overline:
                    Print("\x1B_" + "\x01");
                    break;
                case FontEffect.StopOverline:
                    Print("\x1B_" + "\x00");
                    break;
                case FontEffect.Superscript:
                    Print("\x1BS" + "\x00");
                    break;
                case FontEffect.Subscript:
                    Print("\x1BS" + "\x01");
                    break;
                case FontEffect.StopSuperSubscript:
                    Print("\x1BT");
                    break;
            }
        }

        /// <summary>
        /// SetFontDraft()
        /// 
        /// Set printer draft font
        /// </summary>
        public void SetFontDraft(FontDraft fd)
        {
            switch (fd)
            {
                case FontDraft.Draft10cpi:
                    Print("\x1BP");
                    break;
                case FontDraft.Draft12cpi:
                    Print("\x1BM");
                    break;
                case FontDraft.Draft15cpi:
                    Print("\x1Bg");
                    break;
            }
        }

        /// <summary>
        /// SetCharacterWidth()
        /// 
        /// Set printer character width
        /// </summary>
        public void SetCharacterWidth(CharacterWidth cw)
        {
            Print("\u001CE" + (char)(byte)cw);
        }

        /// <summary>
        /// SetCharacterSize()
        /// 
        /// Set printer character size
        /// </summary>
        public void SetCharacterSize(CharacterSize cs)
        {
            Print("((S))" + "\x00" + ((byte)cs).ToString());
        }

        /// <summary>
        /// IncreaseCharSpace()
        /// 
        /// Increase printer character space. Pass nSpace as 0 to clear custom character
        /// spacing.
        /// </summary>
        public void IncreaseCharSpace(int nSpace)
        {
            string	strSpace = string.Empty;

            if (nSpace < 0)
                nSpace = 0;
            if (nSpace > 127)
                nSpace = 127;

            strSpace = ((char)nSpace).ToString();
            Print("\x1B " + strSpace);
        }

        /// <summary>
        /// SetLineSpace()
        /// 
        /// Set printer linespacing.
        /// </summary>
        /// <param name="ls">
        /// LineSpace
        /// </param>
        /// <param name="nSpace">
        /// Required number of dots.
        /// </param>
        public void SetLineSpace(LineSpace ls, int nSpace)
        {
            if (nSpace < 0)
                nSpace = 0;
            if (nSpace > 255)
                nSpace = 255;

            switch (ls)
            {
                case LineSpace.Ls1Over8:
                    Print("\u001B0");
                    break;
                case LineSpace.Ls7Over60_Or_7Over72:
                    Print("\u001B1");
                    break;
                case LineSpace.Ls1Over6:
                    Print("\u001B2");
                    break;
                case LineSpace.LsNOver360:
                    Print("\x1B+" + (char)nSpace);
                    break;
                case LineSpace.LsNOver180_Or_LsNOver216:
                    Print("\u001B3" + (char)nSpace);
                    break;
                case LineSpace.LsNOver60_Or_LsNOver72:
                    Print("\u001BA" + (char)nSpace);
                    break;
            }
        }

        /// <summary>
        /// FeedPaperByNLines()
        /// 
        /// Feed paper n lines
        /// </summary>
        public void FeedPaperByNLines(int nLines)
        {
            if (nLines < 0)
                nLines = 0;
            if (nLines > 127)
                nLines = 127;

            Print("\u001Bf" + "\x01" + (char)nLines);
        }

        /// <summary>
        /// SetPageLength()
        /// 
        /// </summary>
        public void SetPageLength(int nLength)
        {
            if (nLength < 0)
                nLength = 0;
            if (nLength > 127)
                nLength = 127;

            Print("\u001BC" + "\x00" + (char)nLength);
        }

        /// <summary>
        /// SetMargin()
        /// 
        /// Set printer margin
        /// </summary>
        /// <param name="mt">
        /// Margin type
        /// </param>
        /// <param name="nMargin">
        /// Required number of dots
        /// </param>
        public void SetMargin(MarginType mt, int nMargin)
        {
            switch (mt)
            {
                case MarginType.LeftMargin:
                    if (nMargin < 0)
                        nMargin = 0;
                    if (nMargin > 255)
                        nMargin = 255;
                    Print("\x1Bl" + (char)nMargin);
                    break;
                case MarginType.RightMargin:
                    if (nMargin < 0)
                        nMargin = 0;
                    if (nMargin > 255)
                        nMargin = 255;
                    Print("\x1BQ" + (char)nMargin);
                    break;
                case MarginType.BottomMargin:
                    if (nMargin < 0)
                        nMargin = 0;
                    if (nMargin > 127)
                        nMargin = 127;

                    Print("\x1BN" + (char)nMargin);
                    break;
            }
        }

        /// <summary>
        /// PrintCommand()
        /// 
        /// Send raw commands directly to the printer.
        /// </summary>
        public void PrintCommand(CommandLibrary cl)
        {
            switch (cl)
            {
                case CommandLibrary.CancelBottomMargin:
                    Print("\x1BO");
                    break;
                case CommandLibrary.DisablePaperOut:
                    Print("\u001B8");
                    break;
                case CommandLibrary.EnablePaperOut:
                    Print("\u001B9");
                    break;
                case CommandLibrary.ReturnToCurrentPageTop:
                    Print("\x1B" + "\x0C");
                    break;
                case CommandLibrary.SetCharacterToNormalHeight:
                    Print("\x1Bw" + "\x00");
                    break;
                case CommandLibrary.SetFormFeed:
                    Print("\x0C");
                    break;
                case CommandLibrary.SetLineFeed:
                    Print("\x0A");
                    break;
                case CommandLibrary.SetProportionalSpacing:
                    Print("\x1Bp" + "\x01");
                    break;
                case CommandLibrary.SetReverseLineFeed:
                    Print("\x1B" + "\x0A");
                    break;
                case CommandLibrary.SetTopOfPageAtCurrPos:
                    Print("\x1B" + "4");
                    break;
            }
        }
        #endregion
        #endregion // End of LPrinter class declaration
    }
}
