/*
 * Holds salary-increment figures and an error message as plain settable values with no calculation
 * or validation, so callers fill and read each field directly.
 */
using Lorrerex.DbUtil;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public class MvcObj
    {
        /// <summary>
        /// Leaves both strings null and every double at 0 until a caller sets them.
        /// </summary>
        public MvcObj()
        {
        }
        public string ErrMsg { get; set; }
        public string smvcscheme { get; set; }
        public double nvc { get; set; }
        public double nvcaccum { get; set; }
        public double annualIncPer { get; set; }
        public double annualIncAmt { get; set; }
        public double mvcIncPercent { set; get; }
        public double mvcIncAmount { set; get; }
        /// <summary>
        /// Not computed from increment_salary or the other amounts; it holds only what a caller
        /// stores.
        /// </summary>
        public double new_salary { set; get; }
        public double increment_salary { set; get; }
    }
}
