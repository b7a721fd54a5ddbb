using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.FlexcelReports
{
    /// <summary>
    /// role to produce modal data for bank, cash and cheque list together by a common sharing report formatting
    /// </summary>
    public class BankCashChequeModal
    {
        public enum Cycle
        {
            MidMonth,
            EndMonth,
            MidandEndMonth,
            SpecialPeriod,
            BonusPeriod,
            FullMonth,
            Week1,
            Week2,
            Week3,
            Week4,
            Week5
        }

        public enum Sorting
        {
            BANK_AC_NO,
            EMP_NAME,
            EMPCODE,
            REFERENCE_NO
        }

        public BankCashChequeModal(DataSet ds, Sorting sortBy)
        {
            this.ds = ds;
            SortBy = sortBy;
            COMPANY = string.Empty;
            TITLE = string.Empty;
            QUERY = string.Empty;
            USERID = string.Empty;
        }

        public DataSet ds { get; set; }
        public string COMPANY { get; set; }
        public string TITLE { get; set; }
        public string QUERY { get; set; }
        public string USERID { get; set; }
        /// <summary>
        /// Display text for CycleType, with " /Bonus Period" and " /Special Period" appended when
        /// those flags are set, e.g. EndMonth with IncludeBonus gives "End Month /Bonus Period".
        /// </summary>
        public string CYCLE
        {
            get
            {
                string Cycledesc = CycleType.ToString();
                switch (CycleType)
                {
                    case Cycle.FullMonth:
                    case Cycle.EndMonth:
                    case Cycle.MidMonth:
                        // Splits the enum name before "Month", so FullMonth becomes "Full Month";
                        // this relies on each of these three names containing "Month".
                        Cycledesc = Cycledesc.Insert(Cycledesc.IndexOf("Month"), " ");
                        break;
                    case Cycle.BonusPeriod:
                        Cycledesc = "Bonus Period"; break;
                    case Cycle.MidandEndMonth:
                        Cycledesc = "Mid and End Month"; break;
                    case Cycle.SpecialPeriod:
                        Cycledesc = "Special Period"; break;
                    case Cycle.Week1:
                    case Cycle.Week2:
                    case Cycle.Week3:
                    case Cycle.Week4:
                    case Cycle.Week5:
                        // Week names are "Week" plus a digit, so a space at index 4 gives "Week
                        // 3".
                        Cycledesc = CycleType.ToString().Insert(4, " "); break;
                    default:
                        // Only reachable for an enum value added later without a case here;
                        // reading CYCLE, and so ReportParam, then throws.
                        throw new Exception("Cycle is not defined.");
                }
                if (IncludeBonus)
                    Cycledesc += " /Bonus Period";
                if (IncludeSpecial)
                    Cycledesc += " /Special Period";
                return Cycledesc;
            }
        }

        public Cycle CycleType { get; set; }
        public bool IncludeBonus { get; set; }
        public bool IncludeSpecial { get; set; }
        public bool IsIncludeRemark { get; set; }
        public bool Decimal { get; set; }
        public bool HideSignature { get; set; }
        public bool HideSignature2 { get; set; }
        public FlexcelUtility.Country Country { get; set; }
        public Sorting SortBy { get; set; }
        public bool IncludeHold { get; set; }
        public bool HoldReport { get; set; }
        public string SortingDescription { get; set; }
        /// <summary>
        /// simple dictionary tha tallows for various formatting option to be passed into the report, 
        /// access in .xls file by getting variable value in file. 
        /// For example, $R{COMPANY} means variable name called COMPANY
        /// </summary>
        public virtual Dictionary<string, string> ReportParam
        {
            // A new dictionary is built on each read, so subclasses can Add their own keys to
            // base.ReportParam without duplicate key errors across calls.
            get
            {
                Dictionary<string, string> Params = new Dictionary<string, string>();
                Params.Add("COMPANY", COMPANY);
                Params.Add("TITLE", TITLE);
                Params.Add("QUERY", QUERY);
                Params.Add("USERID", USERID);
                Params.Add("CYCLE", CYCLE);
                // The padding spaces inside the format string are kept in the output and position
                // the time in the template cell.
                Params.Add("Time", DateTime.Now.ToString("         dd/MM/yyyy         hh:mm:ss tt"));
                Params.Add("Decimal", FlexcelUtility.BooleanToString(Decimal));
                Params.Add("Space", "   ");
                // Hold reports get no Country or signature flags, so a template used for hold
                // reports must not depend on these variables.
                if (!HoldReport)
                {
                    Params.Add("Country", Country.ToString());
                    Params.Add("HideSignature", FlexcelUtility.BooleanToString(HideSignature));
                    Params.Add("HideSignature2", FlexcelUtility.BooleanToString(HideSignature2));
                }
                return Params;
            }
        }
        /// <summary>
        /// Subclasses choose the template; the base class throws.
        /// </summary>
        public virtual string GetTemplateFilePath()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// pass the various status variables into the .xls file, along with the table required for
        /// looping
        /// </summary>
        /// <param name="fr"></param>
        protected virtual void BindParam(FlexCel.Report.FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }
        /// <summary>
        /// refreshing and reparse the .xls file
        /// </summary>
        /// <param name="fr"></param>
        protected virtual void SetData(FlexCel.Report.FlexCelReport fr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// after setting and binding all properties in the .xls file, excute the report and obtain the .xls final version
        /// </summary>
        /// <returns></returns>
        public virtual XlsFile GenerateReport()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only the cash modal overrides this with a separate template; the others throw.
        /// </summary>
        public virtual XlsFile GenerateReportMY()
        {
            throw new NotImplementedException();
        }
    }
}
