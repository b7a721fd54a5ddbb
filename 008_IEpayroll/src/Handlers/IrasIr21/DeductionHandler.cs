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
    /// One deduction record per employee and income year (PERIOD_TYPE 1 = year of cessation,
    /// 2 = the year before): the employee's CPF and approved-fund contributions (CPFEMP, fund
    /// allowances and YTDEMPL contributions, less refunds) and the donations (FUND1, FUND2).
    /// </summary>
    public class DeductionHandler : IDeductionHandler
    {
        #region IDeductionHandler Members

        public List<IDeductionModel> Load(IDBMS idbms, ICommonClassModel itemModel)
        {
            DeductionHelper helper = new DeductionHelper();
            Dictionary<string, DeductionModel> models = new Dictionary<string, DeductionModel>();
            Dictionary<string, double> cpf = new Dictionary<string, double>();
            List<IDeductionModel> list = new List<IDeductionModel>();

            Add(helper.LoadDataSumOfCPFEE(idbms, itemModel), "SUMOFCPFEMPEE", 1, models, cpf, list);
            Add(helper.LoadDataNExtraCPF(idbms, itemModel), "NCPFWAGE", 1, models, cpf, list);
            Add(helper.LoadDataNVolEmpEE(idbms, itemModel), "VOLEMPEE", 1, models, cpf, list);
            Add(helper.LoadDataAdjustmentEE(idbms, itemModel), "EE_REFUND", -1, models, cpf, list);

            foreach (DataRow row in helper.LoadDataDonation(idbms, itemModel).Rows)
            {
                DeductionModel model = Get(row, models, cpf, list);
                model.Deduction_Fund_1 = row["FUND1"].ToString().Trim();
                model.Deduction_Fund_2 = row["FUND2"].ToString().Trim();
            }

            foreach (KeyValuePair<string, DeductionModel> pair in models)
                pair.Value.Deduction_Cpf_Ee = cpf[pair.Key].ToString();
            return list;
        }

        #endregion

        private static void Add(DataTable table, string column, int sign, Dictionary<string, DeductionModel> models,
            Dictionary<string, double> cpf, List<IDeductionModel> list)
        {
            foreach (DataRow row in table.Rows)
            {
                Get(row, models, cpf, list);
                cpf[Key(row)] += sign * Utilities.ConvertToDouble(row[column]);
            }
        }

        private static DeductionModel Get(DataRow row, Dictionary<string, DeductionModel> models,
            Dictionary<string, double> cpf, List<IDeductionModel> list)
        {
            string key = Key(row);
            DeductionModel model;
            if (!models.TryGetValue(key, out model))
            {
                model = new DeductionModel();
                model.Deduction_Emp_Code = row["EMPCODE"].ToString().Trim();
                model.Deduction_Period_Type = row["PERIOD_TYPE"].ToString().Trim();
                models.Add(key, model);
                cpf.Add(key, 0);
                list.Add(model);
            }
            return model;
        }

        private static string Key(DataRow row)
        {
            return row["EMPCODE"].ToString().Trim() + "|" + row["PERIOD_TYPE"].ToString().Trim();
        }
    }
}
