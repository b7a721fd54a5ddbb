/*
 * Declares the shared state and fixed tables of the income tax e-submission page. This includes
 * company, year and file path strings, builders for the error log and zero-value employees,
 * parameter objects, and lists for output builders and file names. Size and SizeB hold 12 and 13
 * integers, and sizeTotal and sizeTotalB hold 4 and 6. CrimsonA8BTrailerInfo accumulates 23
 * decimal totals, MOA710 to MOA732, through repeated Sum calls.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebCombo;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Text;
using Lorrerex.eSolution.ePayroll.Bank;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Global varibale
        string sCompnayCode = string.Empty;
        string sYear = string.Empty;
        string sfilePath = string.Empty;
        string sCompanyCode = string.Empty;
        public string IsSupp = string.Empty;
        private string sFormat = "";
        private StringBuilder sbErrLog = new StringBuilder();
        private IR8ParamItem itemIR8 = new IR8ParamItem();
        private EMSGlobal adtEG = new EMSGlobal();
        private CommonClass item = new CommonClass();
        StringBuilder sbZeroEmp = new StringBuilder();
        string ZerorizeList = string.Empty;
        TotalCount tcount = new TotalCount();
        List<StringBuilder> sbList = new List<StringBuilder>();
        List<string> fileNameLsit = new List<string>();
        #endregion

        #region sizeTotal
        /// <summary>
        /// Four entries, each 10.
        /// </summary>
        protected int[] sizeTotal = new int[]
        {   10,10,
            10,10};
        #endregion

        #region Size
        /// <summary>
        /// Twelve entries, in pairs per line.
        /// </summary>
        protected int[] Size = new int[]
        {
            1,12,
            40,4,
            8,8,
            12,12,
            12,12,
            9,9 };
        #endregion

        #region sizeTotalB
        /// <summary>
        /// Six entries, each 10.
        /// </summary>
        protected int[] sizeTotalB = new int[]
        {
            10,10,10,10,10,10
        };
        #endregion

        #region SizeB
        /// <summary>
        /// Thirteen entries: the twelve of Size followed by one more 9.
        /// </summary>
        protected int[] SizeB = new int[]
        {
            1,12,40,4,8,
            8,12,12,12,
            12,9,9,9
        };
        #endregion

        #region ErrorModule
        /// <summary>
        /// Five module tags, in declaration order IR8A, IR8S, APPENDIX8A, IR8B, IR8ASUPP.
        /// </summary>
        protected enum ErrorModule
        {
            IR8A,
            IR8S,
            APPENDIX8A,
            IR8B,
            IR8ASUPP
        }
        #endregion

        #region CrimsonA8BTrailerInfo
        /// <summary>
        /// Every total starts at zero, the decimal default, and only Sum changes it. A new instance
        /// is needed for each separate set of totals.
        /// </summary>
        public class CrimsonA8BTrailerInfo
        {
            public decimal MOA710;
            public decimal MOA711;
            public decimal MOA712;
            public decimal MOA713;
            public decimal MOA714;
            public decimal MOA715;
            public decimal MOA716;
            public decimal MOA717;
            public decimal MOA718;
            public decimal MOA719;
            public decimal MOA720;
            public decimal MOA721;
            public decimal MOA722;
            public decimal MOA723;
            public decimal MOA724;
            public decimal MOA725;
            public decimal MOA726;
            public decimal MOA727;
            public decimal MOA728;
            public decimal MOA729;
            public decimal MOA730;
            public decimal MOA731;
            public decimal MOA732;

            /// <summary>
            /// Adds each argument to the field of the same number, e.g. two calls with moa710 of 5
            /// and 7 leave MOA710 at 12. Arguments are positional, so their order must follow
            /// MOA710 to MOA732 exactly.
            /// </summary>
            public void Sum(decimal moa710, decimal moa711, decimal moa712, decimal moa713, decimal moa714, decimal moa715, decimal moa716,
                decimal moa717, decimal moa718, decimal moa719, decimal moa720, decimal moa721, decimal moa722, decimal moa723, decimal moa724,
                decimal moa725, decimal moa726, decimal moa727, decimal moa728, decimal moa729, decimal moa730, decimal moa731, decimal moa732)
            {
                this.MOA710 += moa710;
                this.MOA711 += moa711;
                this.MOA712 += moa712;
                this.MOA713 += moa713;
                this.MOA714 += moa714;
                this.MOA715 += moa715;
                this.MOA716 += moa716;
                this.MOA717 += moa717;
                this.MOA718 += moa718;
                this.MOA719 += moa719;
                this.MOA720 += moa720;
                this.MOA721 += moa721;
                this.MOA722 += moa722;
                this.MOA723 += moa723;
                this.MOA724 += moa724;
                this.MOA725 += moa725;
                this.MOA726 += moa726;
                this.MOA727 += moa727;
                this.MOA728 += moa728;
                this.MOA729 += moa729;
                this.MOA730 += moa730;
                this.MOA731 += moa731;
                this.MOA732 += moa732;
            }
        }
        #endregion
    }
}
