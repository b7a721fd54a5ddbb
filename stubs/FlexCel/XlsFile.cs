// Replacement for the FlexCel library (FlexCel.XlsAdapter.XlsFile), written for this project over NPOI,
// with only the members the program calls.
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>An xls/xlsx file read and written through NPOI; the work is done in ExcelFile.</summary>
    public class XlsFile : ExcelFile
    {
        public XlsFile() { }

        public XlsFile(bool allowOverwritingFiles) { AllowOverwritingFiles = allowOverwritingFiles; }

        public XlsFile(int sheetCount, bool allowOverwritingFiles)
        {
            AllowOverwritingFiles = allowOverwritingFiles;
            NewFile(sheetCount);
        }

        public XlsFile(string fileName) { Open(fileName); }

        public XlsFile(string fileName, bool allowOverwritingFiles)
        {
            AllowOverwritingFiles = allowOverwritingFiles;
            Open(fileName);
        }
    }
}
