using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngine
    {
        /// <summary>
        /// The rows of the bank export's cover report (processBankExportAttachRpt_Flexcel), per the bank
        /// code's layout, from the engine's main query; joined here from the Malaysian engine's copy
        /// (BankExportEngineMYS.BankXml), which is not built.
        /// </summary>
        public DataTable GetDataTableForBankExport()
        {
            DataRow rows = null;

            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            DataTable dt = new DataTable();
            DataTable tempdt;

            string status = string.Empty;

            // The bank code picks the column layout. Several codes share one layout, and
            // unsupported codes throw NotImplementedException.
            switch (_staticParams.PBankCode.Trim())
            {
                case "MIZ":
                case "MIZN":
                case "MIZUHO":
                case "MIZUHOG3":
                    dt.Columns.Add("USERID", Type.GetType("System.String"));
                    dt.Columns.Add("REC", Type.GetType("System.Int32"));
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("NEW_IC", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));

                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        // Rows go through ComputeAmountBySplitEmployee before they are mapped, so
                        // NETT_WAGE here is the amount after the split. Each case below repeats
                        // this step.
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            rows = dt.NewRow();
                            rows["REC"] = 1;
                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            // The net wage text is passed through checkNullToZero before it is
                            // stored in the Double column.
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["NEW_IC"] = dr["NEW_IC"].ToString().Trim();
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            dt.Rows.Add(rows);
                        }
                    }
                    dbconn.CloseConnection();

                    break;

                case "HEX":
                case "HKB":
                    throw new NotImplementedException();
                case "SWA":
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));

                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            rows = dt.NewRow();
                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            dt.Rows.Add(rows);
                        }
                    }
                    dbconn.CloseConnection();
                    break;
                case "OCBC":
                case "OCBC3":
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));

                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            rows = dt.NewRow();
                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            dt.Rows.Add(rows);
                        }
                    }
                    dbconn.CloseConnection();
                    // This case returns at once, so the NRIC masking below never runs for it. Its
                    // table has no NEW_IC column anyway.
                    return dt;
                case "UOBYR2K":
                case "UOBYR2KN":
                    throw new NotImplementedException();
                case "UOBEBS":
                case "UOBBIB":
                case "UOBM":
                    throw new NotImplementedException();

                case "POSB":
                case "POSB2":
                case "POSB3":
                    dt.Columns.Add("REC", Type.GetType("System.Int32"));
                    dt.Columns.Add("USERID", Type.GetType("System.String"));
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("NEW_IC", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));
                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            rows = dt.NewRow();
                            rows["REC"] = 1;
                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["NEW_IC"] = dr["NEW_IC"].ToString().Trim();
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            dt.Rows.Add(rows);
                        }
                    }
                    dbconn.CloseConnection();
                    break;

                case "KPP":
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));
                    dt.Columns.Add("COMPANYBANKCODE", Type.GetType("System.String"));
                    dt.Columns.Add("COMPANYBANKBRANCH", Type.GetType("System.String"));
                    dt.Columns.Add("COMPANYBANKACCOUNTNO", Type.GetType("System.String"));
                    dt.Columns.Add("COMPANY", Type.GetType("System.String"));
                    dt.Columns.Add("PARTICULARS", Type.GetType("System.String"));
                    dt.Columns.Add("REFERENCE", Type.GetType("System.String"));

                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            rows = dt.NewRow();
                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            rows["COMPANYBANKCODE"] = _engineParams.companyBankCode.Trim();
                            rows["COMPANYBANKBRANCH"] = _engineParams.companyBankBranch.Trim();
                            rows["COMPANYBANKACCOUNTNO"] = _engineParams.companyBankAccountNo.Trim();
                            rows["COMPANY"] = _engineParams.company.Trim();
                            // PARTICULARS and REFERENCE come from user text boxes, not from
                            // payroll data, and are the same on every row.
                            rows["PARTICULARS"] = _staticParams.TextBox3.Trim();
                            rows["REFERENCE"] = _staticParams.TextBox4.Trim();
                            dt.Rows.Add(rows);
                        }
                    }
                    dbconn.CloseConnection();

                    break;
                case "CHS":
                    throw new NotImplementedException();
                case "AME1":
                    throw new NotImplementedException();
                case "DBS":
                case "DBS1":
                case "DBSL":
                case "DBSG3":
                    // The DBS formats take their data without this table, so asking for them here
                    // is an error.
                    throw new Exception("DBS Bank doesn't require to access database.");

                case "HEXG3":
                    dt.Columns.Add("USERID", Type.GetType("System.String"));
                    dt.Columns.Add("REC", Type.GetType("System.String"));
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));
                    dt.Columns.Add("NEW_IC", typeof(String));
                    dt.Columns.Add("FUND_LEVY", typeof(String));

                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    //Added 09Nov2004
                    Dictionary<string, object> companyParams = new Dictionary<string, object>();
                    // The company code becomes a query parameter. A null code is sent as an empty
                    // string.
                    companyParams.Add("COMPANYCODE", (object)_engineParams.company ?? string.Empty);
                    dbconn.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode=@COMPANYCODE", "COMPANY", companyParams);
                    // This reads the first row without checking it, so a company code with no
                    // COMPANIES row throws here. The code in _engineParams.company is then
                    // replaced by the company name, so anything read from that field later sees
                    // the name.
                    _engineParams.company = dbconn.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString().Trim();

                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            // Rows whose BANK_ID is "TT" are left out of this export entirely.
                            if (dr["BANK_ID"].ToString().Trim() == "TT")
                                continue;

                            rows = dt.NewRow();
                            rows["USERID"] = "USER";

                            status = new BankExportEngine(_staticParams, _engineParams).CheckEmployeeStatus(dr);

                            // The employee status maps to a record type: E gives A, N or O gives
                            // B, and L or any other status gives C.
                            if (status == "E")
                                rows["REC"] = "A";
                            else if (status == "N" || status == "O")
                                rows["REC"] = "B";
                            else if (status == "L")
                                rows["REC"] = "C";
                            else
                                rows["REC"] = "C";


                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            rows["NEW_IC"] = dr["NEW_IC"].ToString().Trim();
                            rows["FUND_LEVY"] = dr["FUND_LEVY"].ToString().Trim();
                            dt.Rows.Add(rows);

                        }

                    }
                    dbconn.CloseConnection();
                    break;

                // Any bank code not listed above gets this standard layout, with the status-based
                // REC and the TT filter.
                default://added as standard Bank Transfer
                    dt.Columns.Add("USERID", Type.GetType("System.String"));
                    dt.Columns.Add("REC", Type.GetType("System.String"));
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                    dt.Columns.Add("ACTUALNETTWAGE", Type.GetType("System.Double"));
                    dt.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_ID", Type.GetType("System.String"));
                    dt.Columns.Add("BANK_BRANCH", Type.GetType("System.String"));
                    dt.Columns.Add("NEW_IC", typeof(String));
                    dt.Columns.Add("FUND_LEVY", typeof(String));

                    dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    //Added 09Nov2004
                    Dictionary<string, object> defaultCompanyParams = new Dictionary<string, object>();
                    // The company code becomes a query parameter. A null code is sent as an empty
                    // string.
                    defaultCompanyParams.Add("COMPANYCODE", (object)_engineParams.company ?? string.Empty);
                    dbconn.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode=@COMPANYCODE", "COMPANY", defaultCompanyParams);
                    // This reads the first row without checking it, so a company code with no
                    // COMPANIES row throws here. The code in _engineParams.company is then
                    // replaced by the company name, so anything read from that field later sees
                    // the name.
                    _engineParams.company = dbconn.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString().Trim();

                    _engineParams.retVal = dbconn.OpenTable(_engineParams.sMainQuery, "TableEmpTrxHdrRpt");
                    if (_engineParams.retVal == true)
                    {
                        tempdt = dbconn.dbDataSet.Tables["TableEmpTrxHdrRpt"];
                        tempdt = ComputeAmountBySplitEmployee(tempdt, true);
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            // Rows whose BANK_ID is "TT" are left out of this export entirely.
                            if (dr["BANK_ID"].ToString().Trim() == "TT")
                                continue;

                            rows = dt.NewRow();
                            rows["USERID"] = "USER";

                            status = new BankExportEngine(_staticParams, _engineParams).CheckEmployeeStatus(dr);

                            // The employee status maps to a record type: E gives A, N or O gives
                            // B, and L or any other status gives C.
                            if (status == "E")
                                rows["REC"] = "A";
                            else if (status == "N" || status == "O")
                                rows["REC"] = "B";
                            else if (status == "L")
                                rows["REC"] = "C";
                            else
                                rows["REC"] = "C";

                            rows["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                            rows["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                            rows["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                            rows["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                            rows["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                            rows["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                            rows["NEW_IC"] = dr["NEW_IC"].ToString().Trim();
                            rows["FUND_LEVY"] = dr["FUND_LEVY"].ToString().Trim();
                            dt.Rows.Add(rows);

                        }
                    }
                    dbconn.CloseConnection();
                    break;
            }

            if (_staticParams.MaskNRIC == true)
            {
                // Layouts without a NEW_IC column are returned unmasked.
                if (!dt.Columns.Contains("NEW_IC"))
                    return dt;

                foreach (DataRow dr in dt.Rows)
                {
                    string NEW_IC = dr.Field<string>("NEW_IC");

                    // skipNricAlphabet counts only when it is exactly "1".
                    string MaskValue = PayslipEmployee.MaskNRIC(NEW_IC, _staticParams.skipNricAlphabet == "1" ? true : false);

                    dr.SetField<string>("NEW_IC", MaskValue);
                }

                // AcceptChanges makes the masked values the current, unmodified state of each row.
                dt.AcceptChanges();
            }

            dbconn.CloseConnection();

            return dt;
        }

        /// <summary>
        /// TJAS's TKM1 cover report rows (processBankExportAttachRpt_Flexcel_TJAS): the period's bank
        /// amount and transfer count, as GetDataTableForBankExport_QUABEVIK sums them for QUABEVIK's, over
        /// the employees of the period and company the filters pick.
        /// </summary>
        public DataTable GetDataTableForBankExport_TJAS()
        {
            DataTable tbRcvPro = new DataTable();
            tbRcvPro.Columns.Add("PERIOD", typeof(string));
            tbRcvPro.Columns.Add("AMT", typeof(double));
            tbRcvPro.Columns.Add("TCOUNT", typeof(string));

            EPayrollToken epayrollToken = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
            string query9 = epayrollToken.WQUERY;
            if (epayrollToken.SIsWageHIde == "Y")
                query9 = " AND EMPLOYEE.EMP_NO = '' ";
            else if (epayrollToken.SIsWageHIde == "Q")
                query9 = " AND NOT (EMPLOYEE.EMP_NO <> '' " + query9 + ") ";
            else if (epayrollToken.SIsWageHIde == "N")
                query9 = "";
            string allQuery = epayrollToken.XQuery + new EMSGlobal().EmsGlobalQuery() + query9;
            string company = _staticParams.CSelectCompany == "ALL" ? "" : "AND EMPSERV.COMPANY = @COMPANY";

            string query = "SELECT PERIOD, SUM(A.BANK_AMT) AMT, COUNT(EMP_NO) TCOUNT FROM \r\n" +
                "(SELECT EMP_NO, PERIOD, CYCLE, SUM(ISNULL(BANK_AMT,0)) BANK_AMT \r\n" +
                "FROM BANKTRX WHERE BANK_ID NOT IN ('CASH', 'CHEQ') AND PERIOD = @PERIOD AND CYCLE " + this.GetShortFormCycle() + " AND BANK_AMT > 0 " +
                "AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE INNER JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO WHERE EMPSERV.PERIOD = @PERIOD " + company + " " + allQuery + ") \r\n" +
                "GROUP BY EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO) \r\n" +
                "A GROUP BY PERIOD";

            DbConnect dbconnect = new DbConnect();
            dbconnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            DataTable dt = new DataTable();
            dbconnect.FillTable(query, false, ref dt, new Dictionary<string, object> { { "@PERIOD", _staticParams.CPeriod }, { "@COMPANY", _staticParams.CSelectCompany ?? string.Empty } });
            dbconnect.CloseConnection();
            foreach (DataRow dr2 in dt.Rows)
                tbRcvPro.Rows.Add(dr2["PERIOD"].ToString().Trim(), GlobalMethods.checkNullToZero(dr2["AMT"].ToString().Trim()), dr2["TCOUNT"].ToString().Trim());
            return tbRcvPro;
        }
    }
}
