using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using IEpayroll.Models.IrasIr21.DB;

namespace IEpayroll.Handlers.IrasIr21
{
    /// <summary>
    /// One income record per listed employee: the year's pay totals of each IR8A income item (the
    /// pay-code lists SetCommonItem put in itemModel), the _L figures for the year before, and the
    /// dates, pension and fund details of the employee's Appendix 8A record. A director's fee on
    /// that record replaces the paid one. With IsRoundDown "FLOOR" the totals are rounded down.
    /// </summary>
    public class IncomeHandler : IIncomeHandler
    {
        #region IIncomeHandler Members

        public List<IIncomeModel> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            DataTable totals = new IncomeHelper().LoadPayTotals(idbms, itemModel);
            Irdx8aHelper irdxHelper = new Irdx8aHelper();
            DataTable irdx = irdxHelper.LoadIrdx8a(idbms, itemModel.sYear);
            DataTable irdxLY = irdxHelper.LoadIrdx8a(idbms, itemModel.iLastYear.ToString());
            bool floor = itemModel.IsRoundDown == "FLOOR";

            List<IIncomeModel> list = new List<IIncomeModel>();
            foreach (string emp in (itemModel.sEmployeeList ?? "").Split(new[] { "','" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string empNo = emp.Trim('\'', ' ');
                DataRow x = Find(irdx, empNo);
                DataRow xLY = Find(irdxLY, empNo);
                Func<string[], string> cur = codes => Sum(totals, empNo, codes, true, itemModel.sFromPeriod, floor);
                Func<string[], string> last = codes => Sum(totals, empNo, codes, false, itemModel.sFromPeriod, floor);

                IncomeModel m = new IncomeModel();
                m.Income_EMP_NO = empNo;
                m.Income_Gross_Wage = cur(new[] { itemModel.sPayCodeGrossWage });
                m.Income_Bonus = cur(new[] { itemModel.sPayCodeBonus });
                m.Income_Director_Fee = DirectorFee(x, cur(new[] { itemModel.sPayCodeDirectorFees }));
                m.Income_Comission_Amt = cur(new[] { itemModel.sPayCodeGrossCommision });
                m.Income_Allowance = cur(new[] { itemModel.sPayCodeTransPort, itemModel.sPayCOdeEntertainment, itemModel.sPayCodeOther });
                m.Income_Gratuity_Gratia = cur(new[] { itemModel.sPayCodeExGratia, itemModel.sPayCodeGratuity });
                m.Income_Notice_Pay = cur(new[] { itemModel.sPayCodeNoticePay, itemModel.sPayCodeOtherLumpSum });
                m.Income_Compensation = cur(new[] { itemModel.sPayCodeCompensation, itemModel.sPayCodePension });
                m.Income_Oversea_From = Text(x, "OVERSEA_FROM");
                m.Income_Oversea_To = Text(x, "OVERSEA_TO");
                m.Income_Accrued_2 = Text(x, "ACCRUED_2");
                m.Income_Fund_Desc = Text(x, "FUND_DESC");
                m.Income_Date_Payment = Text(x, "DATEPAYMENT");
                m.Income_Fund_Paid_Employer = Text(x, "FUND_PAID_EMPLOYER");
                m.Income_Detai_Share = Text(x, "DETAIL_SHARE");
                m.Income_S45 = Text(x, "S45");

                m.Income_Gross_Wage_L = last(new[] { itemModel.LY_sPayCodeGrossWage });
                m.Income_Bonus_L = last(new[] { itemModel.LY_sPayCodeBonus });
                m.Income_Director_Fee_L = DirectorFee(xLY, last(new[] { itemModel.LY_sPayCodeDirectorFees }));
                m.Income_Comission_Amt_L = last(new[] { itemModel.LY_sPayCodeGrossCommision });
                m.Income_Allowance_L = last(new[] { itemModel.LY_sPayCodeTransPort, itemModel.LY_sPayCOdeEntertainment, itemModel.LY_sPayCodeOther });
                m.Income_Gratuity_Gratia_L = last(new[] { itemModel.LY_sPayCodeExGratia, itemModel.LY_sPayCodeGratuity });
                m.Income_Notice_Pay_L = last(new[] { itemModel.LY_sPayCodeNoticePay, itemModel.LY_sPayCodeOtherLumpSum });
                m.Income_Compensation_L = last(new[] { itemModel.LY_sPayCodeCompensation, itemModel.LY_sPayCodePension });
                m.Income_Oversea_From_L = Text(xLY, "OVERSEA_FROM");
                m.Income_Oversea_To_L = Text(xLY, "OVERSEA_TO");
                m.Income_Accrued_2_L = Text(xLY, "ACCRUED_2");
                m.Income_Fund_Desc_L = Text(xLY, "FUND_DESC");
                m.Income_Date_Payment_L = Text(xLY, "DATEPAYMENT");
                m.Income_Fund_Paid_Employer_L = Text(xLY, "FUND_PAID_EMPLOYER");
                m.Income_Detai_Share_L = Text(xLY, "DETAIL_SHARE");
                list.Add(m);
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Total of the employee's pay codes in the lists, in this year's periods (from fromPeriod
        /// on) or in last year's (before it).
        /// </summary>
        private static string Sum(DataTable totals, string empNo, string[] codeLists, bool currentYear, string fromPeriod, bool floor)
        {
            List<string> codes = new List<string>();
            foreach (string list in codeLists)
                foreach (string code in (list ?? "").Split(new[] { "','" }, StringSplitOptions.RemoveEmptyEntries))
                    codes.Add(code.Replace("''", "'").Trim().ToUpper());

            double sum = 0;
            foreach (DataRow row in totals.Rows)
            {
                bool isCurrent = string.Compare(row["PERIOD"].ToString().Trim(), fromPeriod ?? "", StringComparison.Ordinal) >= 0;
                if (row["EMPCODE"].ToString().Trim() == empNo && isCurrent == currentYear
                    && codes.Contains(row["PAYCODE"].ToString().Trim().ToUpper()))
                    sum += Utilities.ConvertToDouble(row["AMT_EE"]);
            }
            return (floor ? Math.Floor(sum) : Math.Round(sum, 2)).ToString();
        }

        private static string DirectorFee(DataRow irdx, string paid)
        {
            double fee = irdx != null && irdx.Table.Columns.Contains("DIRECTOR_FEE") ? Utilities.ConvertToDouble(irdx["DIRECTOR_FEE"]) : 0;
            return fee != 0 ? fee.ToString() : paid;
        }

        private static DataRow Find(DataTable table, string empNo)
        {
            foreach (DataRow row in table.Rows)
                if (row["EMPCODE"].ToString().Trim() == empNo)
                    return row;
            return null;
        }

        private static string Text(DataRow row, string column)
        {
            if (row == null || !row.Table.Columns.Contains(column))
                return string.Empty;
            return row[column].ToString().Trim();
        }
    }
}
