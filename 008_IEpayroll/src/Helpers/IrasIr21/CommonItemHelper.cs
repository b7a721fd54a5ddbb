/*
 * Collects the pay codes of P_HTRX transactions for a quoted employee list and a period range. It
 * joins them to the allowance, overtime, shift and rest-day setup tables and keeps codes by their
 * IS_TAX or RESTDAY_TAX value. The current-year methods read sYear, sFromPeriod and sToPeriod.
 * GetGrossSalaryPayCode_LY repeats its counterpart with iLastYear and the last-period bounds, and
 * GetAllAllownace_LY keeps only the allowance part. Each query is a UNION of one SELECT per
 * source, so duplicates collapse and column names come from the first SELECT. The gross-salary
 * methods first ask sys.tables whether PPARA_RD exists to pick the rest-day source.
 */
using System;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Helpers.IrasIr21
{
    public class CommonItemHelper
    {
        /// <summary>
        /// Returns one column named ALLOWNCE, taken from the first SELECT, listing codes whose tax
        /// value is '1': allowances for sYear, overtime and shift codes for sProfileCode, and
        /// rest-day codes. The PAYCODE alias on the rest-day part does not rename the column.
        /// </summary>
        public DataTable GetGrossSalaryPayCode(IDBMS idbms, ICommonClassModel item)//5,9,10,12,15,16,22
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();
            int intTableExist = 0;
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:

                        break;
                    case RepositoryType.Advantage:
                        // OBJECT_ID yields null for a missing table, so the count is 1 when
                        // PPARA_RD exists and 0 otherwise.
                        cmd = "SELECT Count(*) FROM sys.tables WHERE [object_id] = OBJECT_ID(N'PPARA_RD')";
                        break;
                }
                object objRes =idbms.ExecuteScalar(cmd, null);
                // A null or DBNull result is taken as 0, which sends the rest-day part to the
                // PAYPARA1 fallback below.
                if (objRes == DBNull.Value || objRes == null) intTableExist = 0; else intTableExist = Convert.ToInt32(objRes);

                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:

                        break;
                    case RepositoryType.Advantage:

                        // GROUP BY ALLOW_CODE returns each qualifying allowance code once, however
                        // many transactions, employees or periods carry it; both period bounds are
                        // inclusive.
                        cmd = $"\r\n SELECT ALLOW_CODE ALLOWNCE FROM ALLOWNCE A,P_HTRX P \r\n " +
                            $"WHERE [YEAR]='{EscapeLiteral(item.sYear)}' AND A.IS_TAX = '1'\r\n " +
                            $"AND A.ALLOW_CODE = P.PAYCODE\r\n AND P.TRANSTYPE = 'ALLOW'\r\n " +
                            $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                            $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n GROUP BY ALLOW_CODE";
                        // UNION, not UNION ALL, removes duplicates across the parts, so a code
                        // present both as an allowance and as an overtime description appears
                        // once.
                        cmd += $"\r\n UNION";
                        cmd += $"\r\n SELECT OT_DESC FROM PPARA_OT,P_HTRX P \r\n " +
                            $"WHERE PPARA_OT.OT_DESC = P.PAYCODE \r\n AND P.TRANSTYPE = 'OVERTIME'\r\n " +
                            $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                            $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n AND PPARA_OT.PROFILECODE ='{EscapeLiteral(item.sProfileCode)}'\r\n " +
                            $"AND IS_TAX = '1' \r\n GROUP BY PPARA_OT.OT_DESC";
                        cmd += $"\r\n UNION";
                        cmd += $"\r\n SELECT PPARA_SF.SHIFT_DESC FROM PPARA_SF,P_HTRX P\r\n " +
                            $"WHERE PPARA_SF.SHIFT_DESC = P.PAYCODE \r\n AND P.TRANSTYPE = 'SHIFT'\r\n " +
                            $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                            $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n AND PPARA_SF.PROFILECODE ='{EscapeLiteral(item.sProfileCode)}'\r\n " +
                            $"AND IS_TAX = '1' \r\n GROUP BY PPARA_SF.SHIFT_DESC";
                        cmd += $"\r\n UNION";
                        // PPARA_RD is queried only when it exists, since naming a missing table
                        // would make the whole statement fail to run.
                        if (intTableExist == 1)
                        {
                            cmd += $"\r\n SELECT PPARA_RD.RESTDAY_TYPE PAYCODE FROM PPARA_RD,P_HTRX P \r\n " +
                      $"WHERE PPARA_RD.RESTDAY_TYPE = P.PAYCODE \r\n AND P.TRANSTYPE = 'RESTDAY' \r\n " +
                      $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                      $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n AND PPARA_RD.PROFILECODE ='{EscapeLiteral(item.sProfileCode)}'\r\n " +
                      $"AND RESTDAY_TAX = '1' \r\n GROUP BY PPARA_RD.RESTDAY_TYPE";
                        }
                        else
                        {
                            // The fallback returns every distinct RESTDAY paycode in the range for
                            // the listed employees, kept only when the DEFAULT profile's trimmed
                            // RESTDAY_TAX is '1'. The scalar subquery must give at most one value;
                            // two distinct values make SQL Server raise an error. No value makes
                            // the test false, so no rest-day codes are returned.
                            cmd += $"\r\n SELECT distinct PAYCODE FROM P_HTRX P\r\n " +
                                $"WHERE P.TRANSTYPE = 'RESTDAY'\r\n AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                                $"AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) " +
                                $"FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT')= '1' \r\n " +
                                $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')";
                        };
                        break;
                }
                // The \r\n pieces only lay out the statement text and do not change what it
                // selects.
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Returns four columns, ALLOWNCE, IS_TAX, BFIELD and TYPE, where TYPE tags the source as
        /// PCALLOW, OTALLOW, SFALLOW or RDALLOW. Only the allowance part reads a real BFIELD; the
        /// others supply ''. Rows are distinct across all four columns, so a code seen with two tax
        /// values gives two rows.
        /// </summary>
        public DataTable GetAllAllownace(IDBMS idbms, ICommonClassModel item)//18,19,26
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:

                        break;
                    case RepositoryType.Advantage:

                        // The allowance part also admits IS_TAX '98', which the overtime, shift
                        // and rest-day lists do not, and it leaves out the code BONUSP.
                        cmd = $"\r\n SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD,'PCALLOW' 'TYPE' FROM ALLOWNCE A,P_HTRX P \r\n " +
                                $"WHERE [YEAR]='{EscapeLiteral(item.sYear)}' AND A.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','98','99')\r\n " +
                                $"AND A.ALLOW_CODE = P.PAYCODE\r\n "+
                                $"AND A.ALLOW_CODE NOT IN ('BONUSP')\r\n "+
                                $"AND P.TRANSTYPE = 'ALLOW'\r\n " +
                                $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                                $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n GROUP BY ALLOW_CODE,IS_TAX,BFIELD";                               
                        cmd += $"\r\n UNION";
                        cmd += $"\r\n SELECT S.OT_DESC ALLOWNCE,IS_TAX,'','OTALLOW' 'TYPE' FROM PPARA_OT S, P_HTRX P \r\n " +
                              $"WHERE S.OT_DESC = P.PAYCODE \r\n AND S.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') \r\n " +
                              $"AND TRANSTYPE = 'OVERTIME' \r\n AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                              $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n GROUP BY S.OT_DESC,IS_TAX ";
                        cmd += $"\r\n UNION";
                        cmd += $"\r\n SELECT S.SHIFT_DESC ALLOWNCE,IS_TAX,'','SFALLOW' 'TYPE' FROM PPARA_SF S, P_HTRX P \r\n " +
                              $"WHERE S.SHIFT_DESC = P.PAYCODE \r\n AND S.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') \r\n " +
                              $"AND TRANSTYPE = 'SHIFT' \r\n AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                              $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n GROUP BY S.SHIFT_DESC,IS_TAX";
                        cmd += $"\r\n UNION";
                        // Every rest-day row carries the DEFAULT profile's RESTDAY_TAX as its
                        // IS_TAX and is kept only if that value is in the list. The same
                        // single-value rule for the subquery holds as in GetGrossSalaryPayCode.
                        cmd += $"\r\n SELECT distinct PAYCODE ALLOWNCE, " +
                              $"(SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT') IS_TAX, " +
                              $"'','RDALLOW' 'TYPE' FROM P_HTRX P \r\n " +
                              $"WHERE P.TRANSTYPE = 'RESTDAY' \r\n AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromPeriod)}' AND '{EscapeLiteral(item.sToPeriod)}'\r\n " +
                              $"AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT') \r\n " +
                              $"IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') \r\n AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}') ";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Same result shape as GetGrossSalaryPayCode, built from iLastYear and the last-period
        /// bounds. Here the PPARA_RD check runs inside the Advantage branch, just before the
        /// command it steers.
        /// </summary>
        public DataTable GetGrossSalaryPayCode_LY(IDBMS idbms, ICommonClassModel item)//7 last year
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();
            int intTableExist = 0;
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:

                        break;
                    case RepositoryType.Advantage:
                        object objRes = idbms.ExecuteScalar("SELECT Count(*) FROM sys.tables WHERE [object_id] = OBJECT_ID(N'PPARA_RD')", null);
                        if (objRes == DBNull.Value || objRes == null) intTableExist = 0; else intTableExist = Convert.ToInt32(objRes);

                        cmd = $"\r\n SELECT ALLOW_CODE ALLOWNCE FROM ALLOWNCE A,P_HTRX P \r\n " +
                            $"WHERE [YEAR]='{item.iLastYear}' AND A.IS_TAX = '1'\r\n " +
                            $"AND A.ALLOW_CODE = P.PAYCODE\r\n AND P.TRANSTYPE = 'ALLOW'\r\n " +
                            $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromLastPeriod)}' AND '{EscapeLiteral(item.sToLastPeriod)}'\r\n " +
                            $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n GROUP BY ALLOW_CODE";
                        cmd += $"\r\n UNION";
                        cmd += $"\r\n SELECT OT_DESC FROM PPARA_OT,P_HTRX P \r\n " +
                        $"WHERE PPARA_OT.OT_DESC = P.PAYCODE \r\n AND P.TRANSTYPE = 'OVERTIME'\r\n " +
                        $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromLastPeriod)}' AND '{EscapeLiteral(item.sToLastPeriod)}'\r\n " +
                        $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n AND PPARA_OT.PROFILECODE ='{EscapeLiteral(item.sProfileCode)}'\r\n " +
                        $"AND IS_TAX = '1' \r\n GROUP BY PPARA_OT.OT_DESC";
                        cmd += $"\r\n UNION";
                        cmd += $"\r\n SELECT PPARA_SF.SHIFT_DESC FROM PPARA_SF,P_HTRX P\r\n " +
                        $"WHERE PPARA_SF.SHIFT_DESC = P.PAYCODE \r\n AND P.TRANSTYPE = 'SHIFT'\r\n " +
                        $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromLastPeriod)}' AND '{EscapeLiteral(item.sToLastPeriod)}'\r\n " +
                        $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n AND PPARA_SF.PROFILECODE ='{EscapeLiteral(item.sProfileCode)}'\r\n " +
                        $"AND IS_TAX = '1' \r\n GROUP BY PPARA_SF.SHIFT_DESC";
                        cmd += $"\r\n UNION";
                        if (intTableExist == 1)
                        {
                            cmd += $"\r\n SELECT PPARA_RD.RESTDAY_TYPE PAYCODE FROM PPARA_RD,P_HTRX P \r\n " +
                        $"WHERE PPARA_RD.RESTDAY_TYPE = P.PAYCODE \r\n AND P.TRANSTYPE = 'RESTDAY' \r\n " +
                        $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromLastPeriod)}' AND '{EscapeLiteral(item.sToLastPeriod)}'\r\n " +
                        $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n AND PPARA_RD.PROFILECODE ='{EscapeLiteral(item.sProfileCode)}'\r\n " +
                        $"AND RESTDAY_TAX = '1' \r\n GROUP BY PPARA_RD.RESTDAY_TYPE";
                        }
                        else
                        {
                            cmd += $"\r\n SELECT distinct PAYCODE FROM P_HTRX P\r\n " +
                        $"WHERE P.TRANSTYPE = 'RESTDAY'\r\n AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromLastPeriod)}' AND '{EscapeLiteral(item.sToLastPeriod)}'\r\n " +
                        $"AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT')= '1' \r\n " +
                        $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')";
                        }
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Last-year counterpart of only the allowance part of GetAllAllownace. It returns three
        /// columns with no TYPE and has no BONUSP exclusion, so code reading both results must not
        /// expect the same columns.
        /// </summary>
        public DataTable GetAllAllownace_LY(IDBMS idbms, ICommonClassModel item)
        {
            string cmd = string.Empty;
            DataTable dt = new DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                       
                        break;
                    case RepositoryType.Advantage:

                        cmd = $"\r\n SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD FROM ALLOWNCE A,P_HTRX P \r\n " +
                             $"WHERE [YEAR]='{item.iLastYear}' AND A.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','98','99')\r\n " +
                             $"AND A.ALLOW_CODE = P.PAYCODE\r\n AND P.TRANSTYPE = 'ALLOW'\r\n " +
                             $"AND P.PERIOD BETWEEN '{EscapeLiteral(item.sFromLastPeriod)}' AND '{EscapeLiteral(item.sToLastPeriod)}'\r\n " +
                             $"AND P.EMPCODE IN ('{EscapeList(item.sEmployeeList)}')\r\n GROUP BY ALLOW_CODE,IS_TAX,BFIELD";
                        break;
                }
                dt = idbms.OpenTable(cmd, null, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// A null object becomes an empty literal, and each single quote is doubled.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Splits the same way as in Appd2xHelper and is declared internal so other code in the
        /// assembly can call it. The input is expected as codes already joined by ','.
        /// </summary>
        internal static string EscapeList(object list)
        {
            string[] items = Convert.ToString(list).Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < items.Length; i++)
                items[i] = items[i].Replace("'", "''");
            return string.Join("','", items);
        }
    }
}
