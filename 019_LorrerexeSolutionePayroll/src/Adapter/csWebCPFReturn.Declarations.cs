/*
 * Declares the state and report options that the partial class csWebCPFReturn shares across its
 * parts: two enums for report format and report type, protected running totals and counters,
 * working strings and flags, and a template file name. A private helper picks the paper size for a
 * report type.
 */
using System;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Report;
using CrystalDecisions.CrystalReports.Engine;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    #region "csWebCPFReturn Super Class"

    public partial class csWebCPFReturn
    {
        #region protected type
        /// <summary>
        /// Values are numbered from 1, so default(ReportFormat) is 0 and matches neither member.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Numbered implicitly from 0, so GetStarted is 0 and ColumnGenerate is 3.
        /// </summary>
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }
        #endregion
        #region protected Attribute
        /// <summary>
        /// These instance fields start at false, zero or empty and keep their values between method
        /// calls on the same object.
        /// </summary>
        protected bool isNewFileType = false;
        protected int totRec = 0;
        protected decimal totCPF = 0;
        protected decimal totCPFp = 0;
        protected decimal totFWL = 0;
        protected decimal totFWLp = 0;
        protected decimal totSDF = 0;
        protected decimal totMBMF = 0;
        protected decimal totSinda = 0;
        protected decimal totCdac = 0;
        protected decimal totECF = 0;
        protected decimal totCC = 0;

        protected decimal noMBMF = 0;
        protected decimal noSinda = 0;
        protected decimal noCdac = 0;
        protected decimal noECF = 0;
        protected decimal noCC = 0;

        protected decimal nFactor = 0;
        protected int FieldSizeValue = 0;

        protected decimal tot = 0;

        protected decimal totAmtPaid = 0;

        protected decimal AdditionFWL = 0;

        protected string Str1 = "";
        protected string sqlEmpTrx = "";
        protected string sqlEmpAlw = "";
        protected string CPF_TYPE = "";

        protected bool Include = false;
        protected string tmp = "";
        protected decimal tmpNo = 0;
        protected string ACode = "";

        protected bool ISFUND = false;

        protected string TemplateFileName = string.Empty;
        #endregion

        #region Private Method
        /// <summary>
        /// Ignores reportType and always returns Letter, so every report type gets the same paper
        /// size.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }
        #endregion
    }
    #endregion


}
