/*
 * Reads APPD2X rows for a quoted employee list and two years, sYear and iLastYear. It recodes
 * several text columns into short codes inside the SELECT and maps each row to Appd2xModel,
 * returned as IAppd2xModel. EscapeList doubles quotes in each employee code before the list is
 * placed in the IN clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Lorrerex.DB.Helpers.Repository;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Helpers.IrasIr21
{
    public class Appd2xHelper
    {
        public List<IAppd2xModel> LoadDataAppd(IDBMS idbms, ICommonClassModel itemModel)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string cmd = string.Empty;
            List<IAppd2xModel> list = new List<IAppd2xModel>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                       
                        cmd = " ";
                        break;
                    case RepositoryType.Advantage:
                        // Rows whose YEAR equals sYear get PERIOD_TYPE '1', and the iLastYear rows
                        // get '2'. The WHERE keeps only the four listed TYPE values, so the TYPE
                        // CASE always matches. SHARE_TYPE and EXERCISE_TYPE values outside their
                        // CASE lists come back null, and ISNULL(SHARE_TYPE,'') <> '' drops only
                        // null or empty share types.
                        cmd = $"SELECT EMP_NO, " +
                              $"CASE WHEN [YEAR] = '{EscapeLiteral(itemModel.sYear)}' THEN '1' ELSE '2' END PERIOD_TYPE, " +
                              $"CASE [TYPE] WHEN 'A_ESOP' THEN '1' WHEN 'B_EESOP' THEN '2' WHEN 'C_CSOP' THEN '3' WHEN 'D_ERIS' THEN '4' END [TYPE], "+
                              $"RCB_NO, COMPY_NAME, "+
                              $"CASE SHARE_TYPE WHEN 'ESOP' THEN '1' WHEN 'ESOW' THEN '2' END SHARE_TYPE, " +
                              $"CASE EXERCISE_TYPE WHEN '1' THEN 'N' WHEN '2' THEN 'Y' END EXERCISE_TYPE, " +
                              $"DATE_SOG, DATE_ESO, PRICE_SO, MKT_VAL_SOG, MKT_VAL_ESO, NUM_SHARE_ACQ FROM APPD2X "+
                              $"WHERE EMP_NO IN ('{EscapeList(itemModel.sEmployeeList)}') "+
                              $"AND [YEAR] IN ('{EscapeLiteral(itemModel.sYear)}','{itemModel.iLastYear}') "+
                              $"AND [TYPE] IN ('A_ESOP','B_EESOP','C_CSOP','D_ERIS') "+
                              $"AND ISNULL(SHARE_TYPE,'') <> ''";
                              
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
                list = dt.ToList<IEpayroll.Models.IrasIr21.DB.Appd2xModel>().Cast<IAppd2xModel>().ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }

        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Expects codes already joined by ',' because the query supplies the outer quotes. Each
        /// item is split out, has its quotes doubled and is rejoined, so A01','O'B becomes
        /// A01','O''B.
        /// </summary>
        private static string EscapeList(object list)
        {
            string[] items = Convert.ToString(list).Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < items.Length; i++)
                items[i] = items[i].Replace("'", "''");
            return string.Join("','", items);
        }
    }
}
