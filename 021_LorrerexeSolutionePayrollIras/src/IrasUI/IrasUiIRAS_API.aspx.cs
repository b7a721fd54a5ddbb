/*
 * Declares the state of a partial ASP.NET page deriving from EPayrollBasePage: strings, flags,
 * counters, decimal totals, lists and integer arrays. Each field gets its starting value (an empty
 * string, zero, false or a new empty object) where it is declared.
 */
using Newtonsoft.Json;
using RestSharp;
using System.Collections.Generic;
using System.Text;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        #region Parameter/Variable Declaration
        private string sFormat = string.Empty;
        public string SubmissionType = "";

        int Count = 0;
        string sCompnayCode = string.Empty;
        string sYear = string.Empty;
        string sfilePath = string.Empty;
        string sCompanyCode = string.Empty;
        bool bResult = false;
        /// <summary>
        /// The log and the lists below are new per page object, and ASP.NET builds one page object
        /// per request, so they start empty on every request.
        /// </summary>
        StringBuilder sbErrLog = new StringBuilder();

        IR8ParamItem itemIR8 = new IR8ParamItem();
        EMSGlobal adtEG = new EMSGlobal();
        CommonClass item = new CommonClass();

        int iZeroCount = 0;
        string ZerorizeList = string.Empty;
        List<StringBuilder> sbList = new List<StringBuilder>();

        public string IsSupp = string.Empty;
        List<string> fileNameLsit = new List<string>();

        /// <summary>
        /// Four entries of 10, summing to 40; sizeTotalB has six entries, summing to 60.
        /// </summary>
        protected int[] sizeTotal = new int[] { 10, 10, 10, 10 };
        protected int[] Size = { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9 };

        protected int[] sizeTotalB = new int[] { 10, 10, 10, 10, 10, 10 };
        /// <summary>
        /// Repeats Size's twelve entries and appends a thirteenth, 9, so Size sums to 139 and SizeB
        /// to 148.
        /// </summary>
        protected int[] SizeB = { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9, 9 };

        /// <summary>
        /// These totals are instance fields, so they restart at zero on each request and only add
        /// up within one.
        /// </summary>
        decimal sum1 = 0;
        decimal sum2 = 0;
        decimal sum3 = 0;
        decimal sum4 = 0;
        decimal total1 = 0;
        decimal total2 = 0;
        decimal total3 = 0;
        decimal total4 = 0;

        decimal item18 = 0;
        decimal item19 = 0;
        decimal item20 = 0;
        decimal item21 = 0;
        decimal item33 = 0;
        decimal item34 = 0;
        decimal item35 = 0;
        decimal item36 = 0;
        decimal item37 = 0;
        decimal item38 = 0;
        decimal item50 = 0;
        decimal item51 = 0;
        decimal item52 = 0;
        decimal item53 = 0;
        decimal item54 = 0;
        decimal item55 = 0;
        decimal ERISitem19 = 0;
        decimal ERISitem20 = 0;
        decimal ERISitem21 = 0;
        decimal ERISitem22 = 0;
        decimal ERISitem23 = 0;
        decimal ERISitem24 = 0;


        #endregion

        /// <summary>
        /// The values are set explicitly, so each member's integer value stays the same even if the
        /// members are reordered.
        /// </summary>
        protected enum ErrorModule
        {
            IR8A = 0,
            IR8S = 1,
            APPENDIX8A = 2,
            IR8B = 3,
            IR8ASUPP = 4
        }

        string Api_A8A = string.Empty;
        string Api_A8B = string.Empty;
        string Api_IR8A = string.Empty;
        string Api_IR8S = string.Empty;
        string Api_SUPP = string.Empty;

        /// <summary>
        /// There is one _All string for each of the five Api_ strings above.
        /// </summary>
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
        bool corpassFlag = false;
    }
}
