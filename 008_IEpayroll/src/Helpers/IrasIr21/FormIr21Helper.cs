/*
 * Loads the saved IR21 form answers for the requested employees. Two reason columns are recoded
 * into numeric codes, and length of service and new salary are attached from EMPSERV for a single
 * period. The rows are returned as FormIr21Model objects through IFormIr21Model.
 */
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Lorrerex.Helper.Utilities;
using IEpayroll.Models.IrasIr21.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IEpayroll.Helpers.IrasIr21
{
    public class FormIr21Helper
    {
        public List<IFormIr21Model> LoadDataFormIr21(Lorrerex.DB.Helpers.Repository.IDBMS idbms, IEpayroll.Interface.IrasIr21.Models.ICommonClassModel itemModel)
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string sql = string.Empty;
            List<IFormIr21Model> listModelTemp = new List<IFormIr21Model>();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            try
            {
                switch (idbms.DBMSType)
                {
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.MSSQL:
                        {
                            sql = "";
                            break;
                        }
                    case Lorrerex.DB.Helpers.Repository.RepositoryType.ADVANTAGE:
                        {
                            // :PERIOD is sYear followed by the two-digit month at the moment the
                            // query runs, so a run in March appends "03". The EMPSERV values
                            // therefore depend on the run date and are NULL when EMPSERV has no
                            // row for that period. A null sYear leaves only the month.
                            parameters.Add(":PERIOD", itemModel.sYear + DateTime.Now.ToString("MM"));
                            // REASON_INDICATOR maps A, I, R and O to '1', '5', '6' and '4'.
                            // REASONMONEYNOWITHHELD maps R, S, D, E and O to '7', '13', '10', '12'
                            // and '5', and maps '0' to an empty string. Any other value passes
                            // through unchanged.
                            sql =
                            @"SELECT EMPCODE, DATE_ARRIVAL, DATE_DEPARTURE, 
                            CASE REASON_INDICATOR WHEN 'A' THEN '1' WHEN 'I' THEN '5' WHEN 'R' THEN '6' WHEN 'O' THEN '4' ELSE REASON_INDICATOR END REASON_INDICATOR,
                            REASON_ONE_MONTH, AMOUNT_TAX_CLEAR, MONEY_WITHHELD, 
                            CASE REASONMONEYNOWITHHELD WHEN 'R' THEN '7' WHEN 'S' THEN '13' WHEN 'D' THEN '10' WHEN 'E' THEN '12' WHEN 'O' THEN '5' WHEN '0' THEN '' ELSE REASONMONEYNOWITHHELD END REASONMONEYNOWITHHELD,
                            REASON_NO_MONEY, 
                            LAST_DATE_PAYMENT, LAST_PERIOD,
                            NAME_NEWEMYER, TEL_NEWEMYER, FULLY_BORNE, 
                            REASONPARTIALLYBORNE, SPOUSEINCOMEINDICATOR, 
                            REASON_FOR_PAYMENT, OTHER_REASON_FOR_PAYMENT, 
                            BASIS_OF_ARRIVING_AT_PAYMENT, OTHER_BASIS_OF_ARRIVING_AT_PAYMENT, 
                            (SELECT LEN_OF_SVS_YRS FROM EMPSERV WHERE EMPSERV.EMP_NO = FORMIR21.EMPCODE AND EMPSERV.[PERIOD] = :PERIOD) LEN_OF_SVS_YRS,
                            (SELECT NEW_SALARY FROM EMPSERV WHERE EMPSERV.EMP_NO = FORMIR21.EMPCODE AND EMPSERV.[PERIOD] = :PERIOD) NEW_SALARY 
                            FROM FORMIR21 WHERE EMPCODE IN ('" + CommonItemHelper.EscapeList(itemModel.sEmployeeList) + @"')";
                            break;
                        }
                }

                dataTable = idbms.OpenTable(sql, null, parameters);
                var listData = dataTable.ToList<Models.IrasIr21.DB.FormIr21Model>().Cast<IFormIr21Model>().ToList();
                listModelTemp = listData.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return listModelTemp;
        }
    }
}
