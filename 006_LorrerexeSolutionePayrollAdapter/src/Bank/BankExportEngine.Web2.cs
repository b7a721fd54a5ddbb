/*
 * Builds bank payment export output for a payroll run. GetDataTableForBankExport_QUABEVIK builds
 * one SQL batch from session query fragments and the selected period, company and cycle, and
 * returns per-period totals for one customised company and bank code pair.
 * processBankExportAttachRpt_Flexcel prepares the engine parameters and opens one connection from
 * the session DbToken. It then picks a FlexCel report class by the trimmed bank code and fills its
 * header fields, mostly from getSpecialValue lookups run through new engines that share the same
 * parameter objects and connection. That connection is closed just before GenerateReport produces
 * the returned XlsFile.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;

using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using MethodsUtil;
using System.Data.SqlClient;
using FlexCel.XlsAdapter;
using System.Web.UI;
using Flexcel = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using EPayrollSession = Lorrerex.eSolution.ePayroll.Adapters.PayrollSession;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
	/// <summary>
	/// Consist of bank export engine.
	/// This engine support multiple method. Each method may
	/// represent / activate different method to generate different bank.
	/// </summary>
	public partial class BankExportEngine
	{
		/// <summary>
		/// Returns one row per period with the summed bank amount and a row count. It only queries
		/// when both the customised company and the bank code match; otherwise it returns an empty
		/// table with no columns.
		/// </summary>
		public DataTable GetDataTableForBankExport_QUABEVIK()
		{
			EMSGlobal oglobal = new EMSGlobal();
			DataRow dr = null;
			DbConnect dbconnect = new DbConnect();

			// This initial empty table is what callers get when the guard below is false, so they
			// must not assume the PERIOD, AMT or TCOUNT columns exist.
			DataTable tbRcvPro = new DataTable();
			string query = string.Empty;

			if (EPayrollSession.Customize_Company == "QUABEVIK" && _staticParams.PBankCode == "TKM1")
			{
				tbRcvPro = new DataTable();
				tbRcvPro.Columns.Add("PERIOD", System.Type.GetType("System.String"));
				tbRcvPro.Columns.Add("AMT", System.Type.GetType("System.Double"));
				tbRcvPro.Columns.Add("TCOUNT", System.Type.GetType("System.String"));

				// Reads the query fragments from the EPayrollToken stored in the current HTTP
				// session, so this must run inside a request whose session already holds that
				// token.
				EPayrollToken epayrollToken = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
				string XQuery = epayrollToken.XQuery;
				string fixedQuery = oglobal.EmsGlobalQuery();
				string sWageHide = epayrollToken.SIsWageHIde;
				string query9 = epayrollToken.WQUERY;

				// The wage-hide flag rewrites the extra filter. "Y" keeps only rows whose EMP_NO
				// is empty, "Q" excludes rows matching the stored WQUERY, and "N" drops the
				// filter. Any other value leaves WQUERY as it is.
				if (sWageHide == "Y")
					query9 = " AND EMPLOYEE.EMP_NO = '' ";
				else if (sWageHide == "Q")
					query9 = " AND NOT (EMPLOYEE.EMP_NO <> '' " + query9 + ") ";
				else if (sWageHide == "N")
					query9 = "";

				// The pieces are appended after the WHERE clause below, so each one must begin
				// with its own AND or be empty.
				string allQuery = XQuery + fixedQuery + query9;

                string CompanyLookupName = string.Empty;
                // "ALL" means no company filter. Otherwise the company code has its single quotes
                // doubled so it fits inside the quoted SQL literal.
                if (_staticParams.CSelectCompany == "ALL")
                    CompanyLookupName = string.Empty;
                else
                    CompanyLookupName = "AND EMPSERV.COMPANY = '" + _staticParams.CSelectCompany.Replace("'", "''") + "'";

				// Parses the period as an integer and prints it back with the invariant culture,
				// so only digits and an optional sign reach the SQL. For example "+0042" becomes
				// "42", and a non-numeric period throws FormatException before any query runs.
				string periodValue = long.Parse(_staticParams.CPeriod, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

				string query3;
				// The table variable collects the employee numbers that pass the period, company
				// and session filters. The aggregate below then limits BANKTRX to those employees.
				query3 = "DECLARE @TEMP TABLE (EMP_NO VARCHAR(30)) \r\n" +
				"INSERT INTO @TEMP \r\n" +
				"SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE INNER JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
				"WHERE EMPSERV.PERIOD = " + periodValue + " " + CompanyLookupName + "\r\n" + allQuery + "\r\n";

				//this is used to accomodate called by grouping
				string query4 = query3 +
				"SELECT PERIOD, SUM(A.BANK_AMT) AMT, COUNT(EMP_NO) TCOUNT FROM \r\n" +
				"(SELECT EMP_NO, PERIOD, CYCLE, SUM(ISNULL(BANK_AMT,0)) BANK_AMT \r\n" +
				"FROM BANKTRX WHERE BANK_ID NOT IN ('CASH', 'CHEQ') AND PERIOD = " + periodValue + " AND CYCLE " + this.GetShortFormCycle() + " AND BANK_AMT > 0 AND EMP_NO IN (SELECT EMP_NO FROM @TEMP) \r\n" +
				"GROUP BY EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO) \r\n" +
				"A GROUP BY PERIOD";

				dbconnect.OpenConnection((HttpContext.Current.Session["DbToken"] as DbToken));
				// The success flag is kept in _engineParams so it stays visible after this method
				// returns. On failure the table keeps its columns but gets no rows.
				_engineParams.retVal = dbconnect.OpenTable(query4, "TableEmpTrxHdrRpt");
				if (_engineParams.retVal)
				{
					foreach (DataRow dr2 in dbconnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
					{
						dr = tbRcvPro.NewRow();

						dr["PERIOD"] = dr2["PERIOD"].ToString().Trim();
						// A null or blank AMT goes through checkNullToZero before being stored in
						// the Double column.
						dr["AMT"] = GlobalMethods.checkNullToZero( dr2["AMT"].ToString().Trim() );
						dr["TCOUNT"] = dr2["TCOUNT"].ToString().Trim();

						tbRcvPro.Rows.Add(dr);
					}

				}
				dbconnect.CloseConnection();
			}
			return tbRcvPro;
		}
		
		/// <summary>
		/// Fills a FlexCel bank export report for the bank code held in the prepared parameters and
		/// returns the generated workbook. fileName is only passed on in one DBS variant.
		/// </summary>
		public XlsFile processBankExportAttachRpt_Flexcel(StaticParams sp, string fileName = "")
		{
			Flexcel.BankExportModal rpt_bankexport = null;
			
			// Runs before any field is read below. MaskNRIC is copied afterwards, so the value
			// from sp is what remains in _staticParams.
			PrepareBankExportParam(sp);

			_staticParams.MaskNRIC = sp.MaskNRIC;
			
			DbConnect dbconnect = new DbConnect();
			// This connection is handed to every getSpecialValue call below and is closed before
			// GenerateReport on both return paths.
			dbconnect.OpenConnection((HttpContext.Current.Session["DbToken"] as DbToken));

			string tempText = string.Empty;

			// A blank query code is shown as "ALL" by the reports that take a QUERY value.
			string QUERY_CODE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();

            // One customised company with bank code DBSI3 gets a DBS-style report built before the
            // bank-code switch. It pads the company code to 6 where the switch's DBS case uses 5.
            if (_staticParams.PBankCode.Trim() == "DBSI3" && EPayrollSession.Customize_Company == "RES")
			{
                tempText = string.Empty;
                // The company name lookup uses its own short-lived connection. ExecuteScalar
                // writes the result into tempText by reference.
                DbConnect dbconn = new DbConnect();
                dbconn.OpenConnection((HttpContext.Current.Session["DbToken"] as DbToken));
                dbconn.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + _engineParams.company.Replace("'", "''") + "'", false, ref tempText);
                dbconn.CloseConnection();
				// Each figure comes from a new engine built on the same parameter objects and read
				// through the still-open dbconnect. The amount is divided by 100, so 123456
				// becomes 1234.56. Because this branch needs the bank code DBSI3, the hash total
				// here always takes the ACL key.
				rpt_bankexport = new Flexcel.BankExportDBS()
				{
					CustomizeCompany = EPayrollSession.Customize_Company,
                    ORGANIZATION = tempText.Replace("'", "''").Trim(),
					COMPANYCODE = GlobalMethods.getFixLengthText(_staticParams.TextBox3, 6, 0, ' '),
					BATCHNO = GlobalMethods.getFixLengthText(_staticParams.TextBox2, 5, 0, ' '),
					VALUEDATE = _staticParams.DateEdit1,
					NOOFTRANSACTION = Convert.ToInt32(
						GlobalMethods.checkNullToZero(
							new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect)
						)
					),
					HASHTOTAL = (_staticParams.PBankCode == "DBSG3")
						? Convert.ToDouble(
							GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("DBSG3", dbconnect)))
						: Convert.ToDouble(
							GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconnect))),
                    ACCOUNTNO = _engineParams.companyBankAccountNo,
					AMOUNT = Convert.ToDouble(
						GlobalMethods.checkNullToZero(
							new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
						)
					) / 100,
					CONTACT = _staticParams.TextBox7,
					TELP = _staticParams.TextBox8
				};

				// Closes the main connection once every lookup has been read into the report
				// object. GenerateReport then works only from those fields.
				dbconnect.CloseConnection();
				return rpt_bankexport.GenerateReport();
			}
			else
			{
				// The codes are compared after trimming, and any code not listed falls to the
				// generic report in the default case.
				switch (_staticParams.PBankCode.Trim())
				{
					case "MIZ":
					case "MIZN":
					case "MIZUHO":
					case "MIZUHOG3":
						// These report classes take the row data from GetDataTableForBankExport,
						// while the header fields come from the parameters. HASHTOTAL is passed as
						// text after the numeric conversion.
						rpt_bankexport = new Flexcel.BankExportMIZ(GetDataTableForBankExport(), Flexcel.BankExportMIZ.Sorting.Default)
						{
							COMPANY = _engineParams.company.Replace("'", "''"),
							PERIOD = _staticParams.CPeriod,
							CycleType = (Flexcel.BankExportModal.Cycle)_staticParams.Cycle,
							QUERY = string.IsNullOrEmpty(QUERY_CODE) ? "ALL" : QUERY_CODE,
							HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
							COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
							DATEEDIT1 = _staticParams.DateEdit1,
							TEXTBOX3 = _staticParams.TextBox3,
							TEXTBOX4 = _staticParams.TextBox4,
							HASHTOTAL = 
								Convert.ToDouble(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("HMIZ", dbconnect))).ToString()
						};
						break;
					case "HEX":
                    case "HKB":
                        tempText = string.Empty;
                        // Looks up the company name on the shared connection. The lookup result,
                        // not the code, becomes the report's COMPANY.
                        dbconnect.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + _engineParams.company.Replace("'", "''") + "'", false, ref tempText);
						rpt_bankexport = new Flexcel.BankExportUOB()
						{
							COMPANY = tempText.Trim().Replace("'", "''"),
							PERIOD = GlobalMethods.getLongPeriod(_staticParams.CPeriod, true),
							DATEEDIT1 = _staticParams.DateEdit1,
							CONTROLCOUNT = Convert.ToInt32(
								new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect)
							),
							CONTROLAMOUNT =
								Convert.ToDouble(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
									)
								) / 100
						};
						break;
					case "SWA":
						rpt_bankexport = new Flexcel.BankExportSWA(GetDataTableForBankExport(), Flexcel.BankExportSWA.Sorting.Default)
						{
							COMPANY = _engineParams.company.Replace("'", "''"),
							COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
							DATEEDIT1 = _staticParams.DateEdit1,
							LONGPERIOD = GlobalMethods.getLongPeriod(_staticParams.CPeriod, false).Replace('-', ' ').ToString().Trim()
						};
						break;
					case "OCBC":
                    case "OCBC3":
                        string sql_comp = string.Empty;
                        string outputText = string.Empty;
                        // This lookup uses the selected company from the static parameters, not
                        // _engineParams.company, and closes the shared connection before the data
                        // table is built.
                        sql_comp = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE='" + _staticParams.CSelectCompany.Replace("'", "''") + "'";
                        dbconnect.ExecuteScalar(sql_comp, false, ref outputText);
                        dbconnect.CloseConnection();
						rpt_bankexport = new Flexcel.BankExportOCBC(GetDataTableForBankExport(), Flexcel.BankExportOCBC.Sorting.Default)
						{
							EDITCOCODE = _staticParams.TextBox1,
							COMPANY = outputText.ToString().Trim().Replace("'", "''"),
							COMPANYBANKID = _engineParams.companyBankCode.Trim() + "-" + _engineParams.companyBankBranch.Trim() + "-" + _engineParams.companyBankAccountNo.Trim(),
							DATEEDIT1 = _staticParams.DateEdit1,
							DATEEDIT2 = _staticParams.DateEdit2,
							TEXTBOX3 = _staticParams.TextBox2,
							PERIOD = _staticParams.CPeriod,
							CycleType = (Flexcel.BankExportModal.Cycle)_staticParams.Cycle,
							QUERY = string.IsNullOrEmpty(QUERY_CODE) ? "ALL" : QUERY_CODE,
							HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
							ShowRef = _staticParams.PBankCode == "OCBC",
						};
						break;
					case "UOBYR2K":
                    case "UOBYR2KN":
						// Replaces _engineParams.company with the looked-up name. The engines
						// built below share that object and so receive the name. A code with no
						// matching row leaves Rows empty, and Rows[0] then throws.
						dbconnect.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + _engineParams.company.Replace("'", "''") + "'", "COMPANY");
                        _engineParams.company = dbconnect.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString();
						rpt_bankexport = new Flexcel.BankExportUOBY2K()
						{
							DESC1 = (_staticParams.PBankCode == "UOBM") ? "G3INTAP" : "IBGINTAP",
                            COMPANY = _engineParams.company.ToString().Trim().Replace("'", "''"),
							COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
							DATEEDIT1 = _staticParams.DateEdit1,
							NOOFFREC = Convert.ToInt32(
								new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect)
							),
							TOTALAMOUNT = 
								Convert.ToDouble(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
									)
								) / 100,
							TEXTBOX5 = _staticParams.TextBox5,
							TEXTBOX6 = _staticParams.TextBox6,
							TEXTBOX7 = _staticParams.TextBox7,
							TEXTBOX8 = _staticParams.TextBox8,
                            HASHTOTAL = _engineParams.hashTotal,
							CHECKBOX1 = _staticParams.CheckBox1.ToString()
						};
						break;
					case "UOBEBS":
					case "UOBBIB":
					case "UOBM":
						string invoice = string.Empty;
						dbconnect.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + _engineParams.company.Replace("'", "''") + "'", "COMPANY");
						_engineParams.company = dbconnect.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString();
						// An empty invoice text box falls back to "1".
						if (_staticParams.TextBox6 == "") invoice = "1"; else invoice = _staticParams.TextBox6;
						rpt_bankexport = new Flexcel.BankExportUOB_G3INTAP()
						{
							DESC1 = "G3INTAP",
							COMPANY = _engineParams.company.ToString().Trim().Replace("'", "''"),
							COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
							DATEEDIT1 = _staticParams.DateEdit1,
							NOOFFREC = Convert.ToInt32(
								new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect)
							),
							TOTALAMOUNT =
								Convert.ToDouble(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
									)
								) / 100,
							TEXTBOX5 = _staticParams.TextBox5,
							TEXTBOX6 = invoice,
							TEXTBOX7 = _staticParams.TextBox7,
							TEXTBOX8 = _staticParams.TextBox8,
							CHECKBOX1 = _staticParams.CheckBox1.ToString()
						};
						break;
					case "POSB":
					case "POSB2":
					case "POSB3":
						rpt_bankexport = new Flexcel.BankExportPOSB(GetDataTableForBankExport(), Flexcel.BankExportPOSB.Sorting.Default)
						{
							COMPANY = _engineParams.company.Replace("'", "''"),
							PERIOD = _staticParams.CPeriod,
							CycleType = (Flexcel.BankExportModal.Cycle)_staticParams.Cycle,
							QUERY = string.IsNullOrEmpty(QUERY_CODE) ? "ALL" : QUERY_CODE,
							HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
							COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo,
							DATEEDIT1 = _staticParams.DateEdit1,
							DATEEDIT2 = _staticParams.DateEdit2,
							TEXTBOX2 = _staticParams.TextBox2,
							TEXTBOX4 = _staticParams.TextBox4,
							HASHTOTAL = 
								Convert.ToDouble(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconnect))).ToString()
						};
						break;
					case "KPP":
						rpt_bankexport = new Flexcel.BankExportKPP(GetDataTableForBankExport(), Flexcel.BankExportKPP.Sorting.Default)
						{
							COMPANY = _engineParams.company.Replace("'", "''"),
							HASHTOTAL = Convert.ToDouble(
								GlobalMethods.checkNullToZero(
									new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconnect)
								)
							)
						};
						break;
					case "CHS":
						rpt_bankexport = new Flexcel.BankExportCHS()
						{
							TEXTBOX2 = _staticParams.TextBox2,
							DATEEDIT1 = _staticParams.DateEdit1,
							NOOFREC = Convert.ToInt32(
								GlobalMethods.checkNullToZero(
									new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect)
								)
							),
							CREDITAMOUNT = Convert.ToDouble(
								GlobalMethods.checkNullToZero(
									new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
								)
							) / 100,
							HASHTOTAL = Convert.ToDouble(
								GlobalMethods.checkNullToZero(
									new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconnect)
								)
							),
							COMPANYBANKCODE = _engineParams.companyBankCode,
							COMPANYBANKBRANCH = _engineParams.companyBankBranch,
							COMPANYBANKACCOUNTNO = _engineParams.companyBankAccountNo
						};
						break;
					case "AME1":
                        tempText = string.Empty;
                        // Closes the shared connection and opens a new one. The name lookup, the
                        // getSpecialValue calls and the final close all use that new connection.
                        dbconnect.CloseConnection();
                        dbconnect = new DbConnect();
                        dbconnect.OpenConnection((HttpContext.Current.Session["DbToken"] as DbToken));
                        dbconnect.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + _engineParams.company.Replace("'", "''") + "'", false, ref tempText);
                        rpt_bankexport = new Flexcel.BankExportBOA()
						{
							COMPANY = tempText.Replace("'", "''").Trim(),
							//Convert control count to int
							CONTROLCOUNT = Convert.ToInt32(
								GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect))
							),
							BANKACCNO = _engineParams.companyBankAccountNo,
							CONTROLAMOUNT = Convert.ToDouble(
								GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect))
							) / 100,
							PAYMENT_DATE = _staticParams.DateEdit1,
							DATE = string.Format("{0}-{1}-{2}", DateTime.Now.ToString("dd"), DateTime.Now.ToString("MMMM").Substring(0, 3), DateTime.Now.ToString("yyyy")),
							WEEK = string.Format("({0})", DateTime.Now.ToString("ddd").ToUpper().Substring(0, 3)),
							TIME = DateTime.Now.ToString("hh:mm tt")
						};
						break;
					case "DBS":
					case "DBS1":
					case "DBSL":
					case "DBSG3":
						tempText = string.Empty;
                        // The company name comes through a separate connection that closes right
                        // away. The getSpecialValue calls still use dbconnect.
                        DbConnect companyConnect = new DbConnect();
                        companyConnect.OpenConnection((HttpContext.Current.Session["DbToken"] as DbToken));
                        companyConnect.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + _engineParams.company.Replace("'", "''") + "'", false, ref tempText);
                        companyConnect.CloseConnection();
						// Only plain "DBS" for one customised company uses this layout. DBS1, DBSL
						// and DBSG3 always go to the standard DBS report.
						if (EPayrollSession.Customize_Company == "CYNONIA" && _staticParams.PBankCode == "DBS")
						{
							rpt_bankexport = new Flexcel.BankExportCynoNia()
							{
								COMPANY = tempText.Replace("'", "''").Trim(),
								VALUEDATE = _staticParams.DateEdit1,
								OUTPUTFILE = fileName,
								CURRENCY = "SGD",
								PAYMENTMONTH = new DateTime(Convert.ToInt32(_staticParams.CPeriod.Substring(0, 4)), Convert.ToInt32(_staticParams.CPeriod.Substring(4, 2)), 1),
								HASHTOTAL =
									Convert.ToDouble(
										GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconnect))),
								ACCOUNTNO = _engineParams.companyBankAccountNo,
								CONTROLAMOUNT =
									Convert.ToDouble(
										GlobalMethods.checkNullToZero(
											new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
										)
									) / 100,
								CONTROLCOUNT = Convert.ToInt32(
									GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect))
								)

							};
						}
						else
						{
							rpt_bankexport = new Flexcel.BankExportDBS()
							{
								ORGANIZATION = tempText.Replace("'", "''").Trim(),
								COMPANYCODE = GlobalMethods.getFixLengthText(_staticParams.TextBox3, 5, 0, ' '),
								BATCHNO = GlobalMethods.getFixLengthText(_staticParams.TextBox2, 5, 0, ' '),
								VALUEDATE = _staticParams.DateEdit1,
								NOOFTRANSACTION = Convert.ToInt32(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("NRN2", dbconnect)
									)
								),
								HASHTOTAL = (_staticParams.PBankCode == "DBSG3")
									? Convert.ToDouble(
										GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("DBSG3", dbconnect)))
									: Convert.ToDouble(
										GlobalMethods.checkNullToZero(new BankExportEngine(_staticParams, _engineParams).getSpecialValue("ACL", dbconnect))),
								ACCOUNTNO = _engineParams.companyBankAccountNo,
								AMOUNT = Convert.ToDouble(
									GlobalMethods.checkNullToZero(
										new BankExportEngine(_staticParams, _engineParams).getSpecialValue("CRD", dbconnect)
									)
								) / 100,
								CONTACT = _staticParams.TextBox7,
								TELP = _staticParams.TextBox8
							};
						}
						break;
					case "HEXG3":
						rpt_bankexport = new Flexcel.BankExportHEXG3(GetDataTableForBankExport(), Flexcel.BankExportHEXG3.Sorting.Default)
						{
							COMPANY = _engineParams.company.Replace("'", "''"),
							PERIOD = _staticParams.CPeriod,
							CycleType = (Flexcel.BankExportModal.Cycle)_staticParams.Cycle,
							QUERY = string.IsNullOrEmpty(QUERY_CODE) ? "ALL" : QUERY_CODE,
							HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
							DATEEDIT1 = _staticParams.DateEdit1,
							LONGPERIOD = GlobalMethods.getLongPeriod(_staticParams.CPeriod, true)
						};
						break;

					default:
						// The generic report formats the value date as day/month/year text, for
						// example the 7th of the 3rd month becomes "07/03/" followed by the
						// four-digit year.
						rpt_bankexport = new Flexcel.BankExportModal(GetDataTableForBankExport(), Flexcel.BankExportModal.Sorting.Default)
						{
							COMPANY = _engineParams.company.Replace("'", "''"),
							PERIOD = _staticParams.CPeriod,
							CycleType = (Flexcel.BankExportModal.Cycle)_staticParams.Cycle,
							QUERY = string.IsNullOrEmpty(QUERY_CODE) ? "ALL" : QUERY_CODE,
							HidePeriodCycleQuery = !_staticParams.cbxPeriodCycleQuery,
							ValueDate = _staticParams.DateEdit1.ToString("dd/MM/yyyy")
						};
						break;
				}

				// Closes whichever connection dbconnect holds at this point (the new one in the
				// AME1 case) before the report builds the workbook.
				dbconnect.CloseConnection();
				return rpt_bankexport.GenerateReport();
			}
		}
	}
}
