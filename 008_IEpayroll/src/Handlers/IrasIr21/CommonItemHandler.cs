using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Handlers.IrasIr21
{
    /// <summary>
    /// The pay codes of each IR8A income item, as lists joined with "','" (to sit inside IN ('...'))
    /// like the employee list.
    /// </summary>
    public class CommonItemHandler
    {
        public DataTable GetAllAllownace(IDBMS idbms, ICommonClassModel item)
        {
            CommonItemHelper helper = new CommonItemHelper();
            return helper.GetAllAllownace(idbms, item);
        }

        public DataTable GetAllAllownace_LY(IDBMS idbms, ICommonClassModel item)
        {
            CommonItemHelper helper = new CommonItemHelper();
            return helper.GetAllAllownace_LY(idbms, item);
        }

        /// <summary>
        /// BASIC and TOTAL_NPL, then every taxable (IS_TAX 1) allowance, overtime, shift and rest
        /// day code paid in the year.
        /// </summary>
        public string GetGrossPayCode(IDBMS idbms, ICommonClassModel item)
        {
            CommonItemHelper helper = new CommonItemHelper();
            return JoinGross(helper.GetGrossSalaryPayCode(idbms, item));
        }

        public string GetGrossPayCode_LY(IDBMS idbms, ICommonClassModel item)
        {
            CommonItemHelper helper = new CommonItemHelper();
            return JoinGross(helper.GetGrossSalaryPayCode_LY(idbms, item));
        }

        /// <summary>
        /// The codes of the table whose IS_TAX is the given income item; BONUSP allowances are left
        /// out. The BFIELD of each matching allowance is added to sBfield.
        /// </summary>
        public string GetPayCode(DataTable payCode, string isTax, ref string sBfield)
        {
            string sPayCode = string.Empty;
            foreach (DataRow row in payCode.Rows)
            {
                if (row["IS_TAX"].ToString().Trim() != isTax)
                    continue;
                string code = row["ALLOWNCE"].ToString().Trim();
                if (row["TYPE"].ToString().Trim() == "PCALLOW" && code.ToUpper().StartsWith("BONUSP"))
                    continue;
                sPayCode += code.Replace("'", "''") + "','";
                if (row["BFIELD"].ToString().Trim() != string.Empty)
                    sBfield += row["BFIELD"].ToString().Trim() + "','";
            }
            return sPayCode.Length > 3 ? sPayCode.Substring(0, sPayCode.Length - 3) : sPayCode;
        }

        public string GetPayCode_LY(DataTable payCode, string isTax, ref string sBfield)
        {
            return GetPayCode(payCode, isTax, ref sBfield);
        }

        private static string JoinGross(DataTable table)
        {
            string sPayCode = "BASIC','TOTAL_NPL','";
            foreach (DataRow row in table.Rows)
                sPayCode += row[0].ToString().Trim().Replace("'", "''") + "','";
            return sPayCode.Substring(0, sPayCode.Length - 3);
        }
    }
}
