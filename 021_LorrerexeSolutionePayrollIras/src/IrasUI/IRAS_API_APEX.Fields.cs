/*
 * Declares the per-instance state of the IRAS_API_APEX page, which derives from
 * Core.EPayrollBasePage: company, year and format strings, an error-log builder, lists of
 * StringBuilders and file names, integer size tables, decimal accumulators, strings for each
 * submission kind, and an enum of error modules. No methods appear here, so the order in which
 * these fields are filled or read is set elsewhere in the class.
 */
using Aspose.Cells;
using CustomDropDown;
using FlexCel.Core;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Xml.Serialization;
using System.Xml.Schema;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Solution.Shared.Common;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Azure.Core;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Core;
using Azure.Security.KeyVault.Secrets;
using Azure.Identity;
using ICSharpCode.SharpZipLib.Zip;
using IEpayroll;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : Core.EPayrollBasePage
    {
        private string sFormat = string.Empty;
        public string SubmissionType = "";

        /// <summary>
        /// A separate field from sCompanyCode below; assigning one does not change the other.
        /// </summary>
        private string sCompnayCode = string.Empty;
        private string sYear = string.Empty;

        private string sfilePath = string.Empty;
        private string sCompanyCode = string.Empty;
        private bool bResult = false;

        /// <summary>
        /// Starts empty for each new page object, and ASP.NET Web Forms creates a new page object
        /// for every request.
        /// </summary>
        StringBuilder sbErrLog = new StringBuilder();

        IR8ParamItem itemIR8 = new IR8ParamItem();
        EMSGlobal adtEG = new EMSGlobal();
        CommonClass item = new CommonClass();

        int iZeroCount = 0;
        string ZerorizeList = string.Empty;

        /// <summary>
        /// Both lists start empty and are not shared between page instances.
        /// </summary>
        List<StringBuilder> sbList = new List<StringBuilder>();
        List<String> fileNameLsit = new List<String>();

        public string IsSupp = string.Empty;

        /// <summary>
        /// sizeTotal has four entries of 10, totalling 40. Size has twelve entries, summing to 139
        /// (1+12+40+4+8+8+12+12+12+12+9+9).
        /// </summary>
        protected int[] sizeTotal = { 10, 10, 10, 10};
        protected int[] Size = { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9 };

        /// <summary>
        /// The B variants add entries: sizeTotalB has six tens (60), and SizeB is Size plus a
        /// trailing 9, giving thirteen entries summing to 148.
        /// </summary>
        protected int[] sizeTotalB = { 10, 10, 10, 10, 10, 10 };
        protected int[] SizeB = { 1, 12, 40, 4, 8, 8, 12, 12, 12, 12, 9, 9, 9 };

        /// <summary>
        /// These decimal accumulators all start at zero on each page instance.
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

        /// <summary>
        /// Each of these strings starts empty.
        /// </summary>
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

        /// <summary>
        /// Values are set explicitly, so casting to int gives 0 through 4 in the order listed.
        /// </summary>
        protected enum ErrorModule
        {
            IR8A = 0,
            IR8S = 1,
            APPENDIX8A = 2,
            IR8B = 3,
            IR8ASUPP = 4
        }

        string ApiType = string.Empty;


    }
}
