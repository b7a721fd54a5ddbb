/*
 * Declares the state of the IRAS_API_MCO page: text settings for format, year, company code and
 * file path; an error-log builder; lists of builders and file names; counters; decimal running
 * totals; and strings kept per form type (A8A, A8B, IR8A, IR8S, SUPP), each with a single and an
 * "_All" variant. It also declares fixed integer arrays and an enum naming the form modules.
 */
using System.Text;
using Lorrerex.eSolution.ePayroll.Iras;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        private string sFormat = string.Empty;
        public string SubmissionType = "";
        private int Count = 0;
        private string sCompnayCode = string.Empty;
        private string sYear = string.Empty;
        private string sfilePath = string.Empty;
        private string sCompanyCode = string.Empty;
        private bool bResult = false;
        /// <summary>
        /// Each page instance starts with an empty builder, so text appended here does not carry
        /// over from an earlier request.
        /// </summary>
        private StringBuilder sbErrLog = new StringBuilder();
        IR8ParamItem itemIR8 = new IR8ParamItem();
        EMSGlobal adtEG = new EMSGlobal();
        CommonClass item = new CommonClass();

        private int iZeroCount = 0;
        private string ZerorizeList = string.Empty;
        private List<StringBuilder> sbList = new List<StringBuilder>();
        private List<string> fileNameLsit = new List<string>();
        public string IsSupp = string.Empty;

        /// <summary>
        /// Members take the default values 0 to 4 in the order listed, so IR8A is 0 and IR8ASUPP is
        /// 4.
        /// </summary>
        protected enum ErrorModule
        {
            IR8A,
            IR8S,
            APPENDIX8A,
            IR8B,
            IR8ASUPP
        }

        protected int[] sizeTotal = { 10, 10, 10, 10};
        /// <summary>
        /// Twelve entries summing to 139; SizeB below repeats the same twelve and adds a thirteenth
        /// 9, giving 148.
        /// </summary>
        protected int[] Size = { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9 };

        /// <summary>
        /// Six entries of 10, against four in sizeTotal.
        /// </summary>
        protected int[] sizeTotalB = { 10, 10, 10, 10, 10, 10 };
        protected int[] SizeB = { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9,9 };


        /// <summary>
        /// Every one of these decimals starts at zero on each new page instance.
        /// </summary>
        decimal sum1 =0, sum2=0, sum3=0, sum4=0, total1 = 0, total2 = 0, total3 = 0, total4 = 0;
        decimal item18 = 0, item19 = 0, item20 = 0, item21 = 0, item33 = 0, item34 = 0, item35 = 0, item36 = 0,
               item37 = 0, item38 = 0, item50 = 0, item51 = 0, item52 = 0, item53 = 0, item54 = 0, item55 = 0;
        decimal ERISitem19 = 0, ERISitem20 = 0, ERISitem21 = 0, ERISitem22 = 0, ERISitem23 = 0, ERISitem24 = 0;

        string Api_A8A = string.Empty;
        string Api_A8B = string.Empty;
        string Api_IR8A = string.Empty;
        string Api_IR8S = string.Empty;
        string Api_SUPP = string.Empty;

        string Api_A8A_All = string.Empty;
        string Api_A8B_All = string.Empty;
        string Api_IR8A_All = string.Empty;
        string Api_IR8S_All = string.Empty;
        string Api_SUPP_All = string.Empty;

        string CheckList = string.Empty;
        string IsHasCheckingReport = string.Empty;

        string CheckList8A = string.Empty;
        string CheckListAppendix8A = string.Empty;
        string CheckListAppendix8B = string.Empty;

        string ApiType = string.Empty;

        private bool corpassFlag = false;
    }
}
