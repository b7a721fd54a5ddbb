using System.Collections.Generic;
using System.Web;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System;
using Lorrerex.Solution.Shared.Classes;
using System.Data;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// PAYITEM_SETUP_BYYEAR_Reload (call from webform)
        /// THIS FUNCTION IS USED TO RELOAD ALL PAYITEM DATA AFTER REGISTRATION.
        /// </summary>
        /// <param name="DbConn"></param>
        /// <returns></returns>
        // this function is created according to EPayroll Web Business Rule Document no:- 1526, 1942 for Payhistory Inquiry.
        public bool PAYITEM_SETUP_BYYEAR_Reload(ref DbUtil.DbConnect DbConn)
        {
            try
            {
                //These statement is used to fill all pay items with it's year. (This is used to hold all pay items by year.)
                DataTable dtPAYITEM_SETUP_BYYEAR = new DataTable();
                string SQLAllPayItemRecord;
                SQLAllPayItemRecord = "SELECT YEAR,PAYITEM,[DESC],DISPLAY FROM PAYITEM_SETUP_BYYEAR WHERE YEAR='" + LoginSession.Year + "'";
                dtPAYITEM_SETUP_BYYEAR.TableName = "PAYITEM_SETUP_BYYEAR";
                bool bResult = DbConn.FillTable(SQLAllPayItemRecord, DbConn.dbTrans, dtPAYITEM_SETUP_BYYEAR);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                DbConn.dbDataSet.Tables.Add(dtPAYITEM_SETUP_BYYEAR);

                //These are the query and code is used to merge the payitem from ALLOWNCE, Ppara_OT, Ppara_RD, Ppara_SF
                DataTable dtPAYITEM_CLONE = new DataTable();
                string SQLReloadQuery;
                SQLReloadQuery = "select ALLOW_CODE AS PAYITEM,[DESC]  from ALLOWNCE where [Year]='" + LoginSession.Year + "' AND IS_ACTIVE='T' AND ALLOW_CODE NOT IN ( 'CPFEE', 'CPFER', 'VOLEECPF', 'VOLERCPF') " +
                    "\r\n UNION ALL \r\n select OT_DESC AS PAYITEM, OT_DESC AS[DESC] FROM PPARA_OT where PROFILECODE = 'DEFAULT' " +
                    "\r\n UNION ALL \r\n select RD_DESC AS PAYITEM, RD_DESC AS[DESC] FROM PPARA_RD where PROFILECODE = 'DEFAULT' " +
                    "\r\n UNION ALL \r\n select SHIFT_DESC AS PAYITEM, SHIFT_DESC AS[DESC] FROM PPARA_SF where PROFILECODE = 'DEFAULT' " +
                    "\r\n UNION ALL \r\n select SHIFT_DESC AS PAYITEM, SHIFT_DESC AS[DESC] FROM PPARA_SF where PROFILECODE = 'DEFAULT'";
                bResult = DbConn.FillTable(SQLReloadQuery, DbConn.dbTrans, dtPAYITEM_CLONE);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                /* PBI:-1526: "Add in" three new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-C, NPL Day-C & NPL Hr-C
                 * DATE: 2015-12-22*/
                /* PBI:-1526: "Add in" two new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-L, NPL Day-L & NPL Hr-L
                 * DATE: 2016-04-02*/
                /* PBI:-1526: "Add in" two new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-N & NPL Day-N
                 * DATE: 2016-06-20*/
                /* PBI:-1526: "Add in" two new pay codes in configuration table under "Pay Item Field Labels"
                 * Absent-O & NPL Day-O
                 * DATE: 2016-09-26*/
                // 20211005  SDF and FWL copy from manage pay period
                DataRow dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-C";
                dr["DESC"] = "NPL Day-C";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Hr-C";
                dr["DESC"] = "NPL Hr-C";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-C";
                dr["DESC"] = "Absent-C";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-L";
                dr["DESC"] = "NPL Day-L";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Hr-L";
                dr["DESC"] = "NPL Hr-L";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-L";
                dr["DESC"] = "Absent-L";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-N";
                dr["DESC"] = "NPL Day-N";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-N";
                dr["DESC"] = "Absent-N";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "NPL Day-O";
                dr["DESC"] = "NPL Day-O";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "Absent-O";
                dr["DESC"] = "Absent-O";
                dtPAYITEM_CLONE.Rows.Add(dr);

                dr = dtPAYITEM_CLONE.NewRow();
                if (dtPAYITEM_CLONE.Select("PAYITEM='SDF'").Count() == 0)
                {
                    dr["PAYITEM"] = "SDF";
                    dr["DESC"] = "SDF";
                    dtPAYITEM_CLONE.Rows.Add(dr);
                }

                dr = dtPAYITEM_CLONE.NewRow();
                if (dtPAYITEM_CLONE.Select("PAYITEM='FWL'").Count() == 0)
                {
                    dr["PAYITEM"] = "FWL";
                    dr["DESC"] = "FWL";
                    dtPAYITEM_CLONE.Rows.Add(dr);
                }
                /* END */

                /* PBI:-2013: "Add volunteer CPFEE and CPFER in Payitem Configuration"
                 * Date : 2016-05-31*/
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "CPFEE";
                dr["DESC"] = "EMPLOYEE CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "CPFER";
                dr["DESC"] = "EMPLOYER CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "VOLCPF_EE";
                dr["DESC"] = "VOL EMPLOYEE CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                dr = dtPAYITEM_CLONE.NewRow();
                dr["PAYITEM"] = "VOLCPF_EE";
                dr["DESC"] = "VOL EMPLOYER CPF";
                dtPAYITEM_CLONE.Rows.Add(dr);
                /* END*/

                //These statement is used to distinct payitem which is contain in dtPAYITEM_CLONE. [We have two tables now to hold payitem :- dtPAYITEM_CLONE and PAYITEM_SETUP_BYYEAR.]                
                DataView view = new DataView(dtPAYITEM_CLONE);
                view.Sort = "PAYITEM";
                DataTable dtCLONE_DISTINCT = new DataTable();
                dtCLONE_DISTINCT = view.ToTable(true, "PAYITEM");
                /* 
                 * PBI : 1926
                 * DATE: 2016-01-05
                 */

                //step 2 will insert all paycode which is not contain in PAYITEM_SETUP_BYYEAR table.
                InsertIntoPAYITEM_SETUP_BYYEAR(ref DbConn, dtPAYITEM_CLONE);

                //Step 3: inserting PAYITEM_SETUP_BYYEAR table data to database.
                bool bResultIsFinal = false;
                FinalInsertIntoDatabase_PAYITEM_SETUP_BYYEAR(ref DbConn, ref bResultIsFinal);
                if (!bResultIsFinal)
                    return false;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }

            return true;
        }
        /// <summary>
        /// This function will trying to insert paycode into the dtPAYITEM_SETUP_BYYEAR;
        /// and but it will not insert duplicate paycode. it will not insert if paycode found into dtPAYITEM_SETUP_BYYEAR datatable.
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="dtPAYITEM"></param>

        private void InsertIntoPAYITEM_SETUP_BYYEAR(ref DbUtil.DbConnect DbConn, DataTable dtPAYITEM)
        {
            DataTable dtPAYITEM_SETUP_BYYEAR = DbConn.dbDataSet.Tables["PAYITEM_SETUP_BYYEAR"];
            foreach (DataRow drPAYITEM in dtPAYITEM.Rows)
            {
                DataRow[] dr = dtPAYITEM_SETUP_BYYEAR.Select("PAYITEM='" + drPAYITEM["PAYITEM"].ToString().Trim().Replace("'", "''") + "'");
                // check this paycode is not available
                if (dr.Length == 0)
                {
                    // insert this record:
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("YEAR", LoginSession.Period.Substring(0, 4));
                    data.Add("PAYITEM", drPAYITEM["PAYITEM"].ToString().Trim());
                    data.Add("DESC", drPAYITEM["DESC"].ToString().Trim());
                    data.Add("DISPLAY", "0");

                    InsertIntoTempDataTable(ref dtPAYITEM_SETUP_BYYEAR, data);
                }
            }
        }
        //This function will insert one row into the temporary dtPAYITEM_SETUP_BYYEAR.
        private void InsertIntoTempDataTable(ref DataTable dtPAYITEM_SETUP_BYYEAR, Dictionary<string, object> parameter)
        {
            if (dtPAYITEM_SETUP_BYYEAR != null)
            {
                DataRow dr = dtPAYITEM_SETUP_BYYEAR.NewRow();
                dr["YEAR"] = parameter["YEAR"].ToString().Trim();
                dr["PAYITEM"] = parameter["PAYITEM"].ToString().Trim();
                dr["DESC"] = parameter["DESC"].ToString().Trim();
                dr["DISPLAY"] = parameter["DISPLAY"].ToString().Trim() == "1";

                dtPAYITEM_SETUP_BYYEAR.Rows.Add(dr);
            }
        }

        //This function will insert into the database all data.
        private void FinalInsertIntoDatabase_PAYITEM_SETUP_BYYEAR(ref DbUtil.DbConnect DbConn, ref bool bResult)
        {

            string sSQLDeletePAYITEM_SETUP_BYYEARYearly;
            sSQLDeletePAYITEM_SETUP_BYYEARYearly = "DELETE FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + LoginSession.Year + "'";
            if (!DbConn.ExecuteNonQuery(sSQLDeletePAYITEM_SETUP_BYYEARYearly, true))
            {
                ErrMsg = DbConn.ErrMsg;
                bResult = false;
                return;
            }

            bResult = true;


            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (DataRow dtRow in DbConn.dbDataSet.Tables["PAYITEM_SETUP_BYYEAR"].Rows)
            {
                data.Add("YEAR", dtRow["YEAR"].ToString().Trim());
                data.Add("PAYITEM", dtRow["PAYITEM"].ToString().Trim());
                data.Add("DESC", dtRow["DESC"].ToString().Trim());
                data.Add("DISPLAY", dtRow["DISPLAY"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0);
                data.Add("CREATED_BY", "");

                data.Add("CREATED_DATE", GetTodayDateTimeFormat());

                if (!PAYITEM_SETUP_BYYEAR_SaveTable(ref DbConn, false, data))
                {
                    bResult = false;
                    return;
                }

                data.Clear();
            }
        }

        //This function will save in to PAYITEM_SETUP_BYYEAR table
        public bool PAYITEM_SETUP_BYYEAR_SaveTable(ref DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string strQuery = "";
            strQuery = "INSERT INTO PAYITEM_SETUP_BYYEAR (YEAR,PAYITEM,[DESC],DISPLAY,CREATED_BY, CREATED_DATE) VALUES ('" + parameter["YEAR"].ToString().Trim() + "', "
                +"'" + (parameter["PAYITEM"].ToString().Trim()).Replace("'", "''") + "', '" + (parameter["DESC"].ToString().Trim()).Replace("'", "''") + "', "
                + "'" + parameter["DISPLAY"].ToString().Trim() + "', '" + parameter["CREATED_BY"].ToString().Trim() + "', '" + parameter["CREATED_DATE"].ToString().Trim() + "')";
            bool bSave = DbConn.ExecuteNonQuery(strQuery, true);
            if (!bSave)
                ErrMsg = DbConn.ErrMsg;
            return bSave;
        }

        public void UpdateWithListObj(ref DbUtil.DbConnect DbConn, List<Allowance> listobj)
        {
            foreach (Allowance obj in listobj)
            {
                Dictionary<string, object> LocationWhere = new Dictionary<string, object>();
                LocationWhere.Add("YEAR", obj.Period.Year);
                LocationWhere.Add("PAYITEM", obj.PayCode.ToString().Trim());

                Dictionary<string, object> Data = new Dictionary<string, object>();
                Data.Add("DISPLAY", obj.Is_Active);
                Data.Add("CREATED_DATE",GetTodayDateTimeFormat());
                Data.Add("CHANGED_BY", "");
                Data.Add("CHANGED_DATE",GetTodayDateTimeFormat());

                string updateQuery = DbConn.PrepareUpdateStatement("PAYITEM_SETUP_BYYEAR", Data, LocationWhere);
                Dictionary<string, object> parametersList = DbConn.GetParamDictionary(Data, LocationWhere, DbConn.ConditionText);

                bool bUpdate = DbConn.ExecuteNonQuery(updateQuery, false, parametersList);
                if (!bUpdate)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
            }
        }

        /// <summary>
        /// Get today date as string
        /// </summary>
        /// <returns></returns>
        public string GetTodayDateTimeFormat()
        {
            string sDate = System.DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.Day.ToString();
            string sTime = System.DateTime.Now.ToString("HH") + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString() + ":" + System.DateTime.Now.Millisecond.ToString();

            return sDate + " " + sTime;
        }

        //PBI:- 2367
        public string GetSelectedPaycode(bool bWithTrans, ref DbUtil.DbConnect DbConn)
        {
            string selectPayhist = string.Empty;
            string allPayhist = string.Empty;
            DataTable dt_selpayhist = new DataTable();


            allPayhist = "SELECT PAYITEM FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + LoginSession.Year + "' AND DISPLAY=1 ";

            DbConn.FillTable(allPayhist, bWithTrans, ref dt_selpayhist);
            if (DbConn.ErrMsg != "")
                return null;

            int count = 0;
            foreach (DataRow dr in dt_selpayhist.Rows)
            {
                if (dt_selpayhist.Rows.Count == 1 || count == 0)
                    selectPayhist = dr["PAYITEM"].ToString().Trim().Replace("'", "''");
                else
                    selectPayhist = selectPayhist + "," + dr["PAYITEM"].ToString().Trim().Replace("'", "''");

                count++;
            }

            selectPayhist = selectPayhist.Replace(",", "','");
            
            //CPFEMP added to extract OT only (Fix OT for salary run)
            return "'" + selectPayhist + "','CPFEMP'";
        }

        //This function will query result according to EPayroll Web Business Rule Document no:- 1526, 1942 for Payhistory Inquiry.
        public bool OpenEmpTableForDetailedPayrollReport(ref DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            string sqlWhere = string.Empty;
            string sqlWhereEmp = string.Empty;
            string SQLString = string.Empty;

            string sPeriodFrom = itemPayhis.PeriodFrom.Replace("'", "''");
            string sPeriodTo = itemPayhis.PeriodTo.Replace("'", "''");

            SQLString = SQLString + "DECLARE @EMPSERVTABLE AS TABLE \n"
                                        + "( \n"
                                        + "EMP_NO NVARCHAR(12), PERIOD NVARCHAR(6) \n"
                                        + ") \n\n"
                                        + "INSERT INTO @EMPSERVTABLE \n"
                                        + "SELECT EMP_NO, PERIOD FROM ( \n"
                                        + "SELECT EMP_NO, PERIOD, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN FROM EMPSERV " +
                                        " WHERE PERIOD BETWEEN '" + sPeriodFrom + "' AND '" + sPeriodTo + "'\n"
                                        + ") SUB WHERE RN = 1 \n\n";

            SQLString = SQLString + "DECLARE @BANKPAYMENT AS TABLE ( EMP_NO NVARCHAR(12), BANK_ID NVARCHAR(10), " +
                                        "BANK_NAME NVARCHAR(MAX) ) \n" +
                                        ";WITH BKTRX AS ( \nSELECT * FROM ( \n" +
                                        "SELECT EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT, MAX(PERIOD) OVER (PARTITION BY EMP_NO ) AS MAXPERIOD \n" +
                                        "FROM BANKTRX WHERE PERIOD BETWEEN '" + sPeriodFrom + "' AND '" + sPeriodTo +
                                        "' AND (TRAN_AMT <> 0 OR BANK_AMT <> 0) GROUP BY EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT \n" +
                                        ") B WHERE PERIOD = MAXPERIOD \n) \n\n" +
                                        "INSERT INTO @BANKPAYMENT \n" +
                                        "SELECT EMP_NO, BANK_ID, BankName FROM ( \n" +
                                        "SELECT BKTRX.EMP_NO, BKTRX.BANK_ID, BankMaster.BankName, ROW_NUMBER() OVER (PARTITION BY BKTRX.EMP_NO ORDER BY BKTRX.BANK_ID ) AS RN FROM BKTRX \n" +
                                        "INNER JOIN EMP_BNK ON BKTRX.EMP_NO = EMP_BNK.EMP_NO AND BKTRX.BANK_ID = EMP_BNK.BANK_ID \n" +
                                        "INNER JOIN BANKMASTER ON BKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BANKMASTER.BANK_BRANCH \n" +
                                        ") BKP WHERE BKP.RN = 1 ORDER BY EMP_NO ASC \n\n";


            //displayed employee detailed(start)
            SQLString = SQLString + "SELECT DISTINCT rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME, " +
                " Case When convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) = '01/01/1900' THEN NULL ELSE convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) END TERMINATIONDATE," +
                "convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,rtrim(B.DEPARTMENT)DEPARTMENT,B.OCCUPATION," +
                "(SELECT [DESC] FROM CODE WHERE CATEGORY = 'OCU' AND CODE = B.OCCUPATION) AS OCCUPATION_DESC,B.PERIOD " +
                "\r\n from EMPLOYEE," +
                " @EMPSERVTABLE TEMP INNER JOIN EMPSERV B ON TEMP.EMP_NO = B.EMP_NO AND TEMP.PERIOD = B.PERIOD " +
                "left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' LEFT JOIN @BANKPAYMENT BKP ON B.EMP_NO = BKP.EMP_NO " +
                (EPayrollSession.Country == "SINGAPORE" ? "LEFT JOIN BANKALIAS BA on BKP.BANK_ID = BA.BANK_ID " : "") +
                "where EMPLOYEE.EMP_NO=TEMP.EMP_NO ";

            //convert range input string to valid SQL WHERE Condition String
            sqlWhere = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());

            sqlWhereEmp = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            //filter the extra condition selected in viewing Payhistory Records
            if (itemPayhis.EmpNoFrom != "")
                SQLString = SQLString + "AND EMPLOYEE.EMP_NO IN (" + sqlWhereEmp + ") ";

            SQLString = SQLString + " and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayhis.Department +") ";


            // 20160622 for Wage Hide
            string WageHideFlag = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WageHideCondition = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (WageHideFlag == "Y")
            {//hidden
                SQLString = SQLString + " and EMPLOYEE.EMP_NO='' ";
            }
            if (WageHideFlag == "Q")
            {
                SQLString = SQLString + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WageHideCondition + ") ";
            }
            if (WageHideFlag == "N")
            {
                //normal
            }

            EMSGlobal g = new EMSGlobal();
            string UQuery = ReportEngine.UQuery(new Dictionary<string, string> {
                {"EMPLOYEE.COMPANY_CODE", "B.COMPANY"},
                {"EMPLOYEE.COMPANYCODE", "B.COMPANY"}
            });
            SQLString += UQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                SQLString += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            //This function will return a table allowing sorting and displaying grid. Also, this will extend the existing MultiCurrencyHelper's dataTable.
            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, SQLString, bWithTrans, sTableName);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
    }
}
