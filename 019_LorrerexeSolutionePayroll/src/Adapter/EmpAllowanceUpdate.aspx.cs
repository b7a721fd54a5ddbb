/*
 * Builds the data tables for a payroll report over a period range. A grouped query over P_HTRX,
 * joined with EMPLOYEE and ALLOWNCE, loads "Temp". Two passes over "Temp", plus the YTDEMPL wage
 * sums, then produce a per-employee table that pairs earnings with deductions row by row. The
 * method then sums "Temp" into a one-row totals table and runs three more queries: a grouped
 * allowance/deduction summary, an ungrouped company totals row, and an ungrouped allowance grand
 * summary. Every query shares the period, cycle and employee-range filters from itemPayroll and
 * the company, hide-wage and rights fragments from the session's EPayrollToken. Each result table
 * is added to DbConn.dbDataSet under a caller-supplied name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll;

using Lorrerex.eSolution.ePayroll.Class;

using Lorrerex.DbUtil;

using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public partial class YTDDtlAdapter
	{
		// EscapeSqlLiteral stands in YTDDtlAdapter.EmpCountByGB1.cs (the same body).
		private static string EscapeSqlLiteralList(string value)
		{
			// A null list comes back as null. Otherwise the value is treated as several cycle
			// codes already joined by quote-comma-quote, and each code is escaped on its own. For
			// example "M1','M2" splits into "M1" and "M2", each is escaped, and they are rejoined
			// as "M1','M2". The caller supplies the outer quotes, so the result fits inside in
			// ('...').
			if (value == null) return value;
			string[] parts = value.Split(new string[] { "','" }, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i++)
				parts[i] = EscapeSqlLiteral(parts[i]);
			return string.Join("','", parts);
		}

		/// <summary>
		/// Returns true only after all five result tables are added. On a failed query it copies
		/// DbConn.ErrMsg into ErrMsg and returns false, but tables added before the failure stay in
		/// dbDataSet. DataSet.Tables.Add rejects a name already present, so the five table names
		/// must be distinct from one another and from any table the dataset already holds. Calling
		/// this twice on the same DbConn with the same names would therefore fail. bWithTrans is
		/// passed unchanged to every OpenTable call.
		/// </summary>
		public bool OpenTrxTableByFilter(ref DbConnect DbConn,bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName,string sTotalTableName,string sADTableName,string sCampanyTotalTable,string sADTotalTable)
		{	

			//Employee's Pay Transaction

			string sqlQuery="select EMPCODE,SUM(HOUR)HOUR,P_HTRX.PAYCODE,[DESC],SUM(AMT_EE)AMT_EE,SUM(AMT_ER)AMT_ER,TRANSTYPE " 
			                +"FROM EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='"+EscapeSqlLiteral(itemPayroll.Period.Substring(0,4))+"' "
							+"where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" 
							+ EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' ";
			// ignore trial run records
			sqlQuery+=" AND P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ";
			// An empty bound leaves that end of the employee range open. Both bounds compare
			// employee codes as strings, so they are inclusive.
			if (itemPayroll.EmpNoFrom != "")
			{
				sqlQuery += "and P_HTRX.EMPCODE >= '" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
			
			}
			if (itemPayroll.EmpNoTo != "")
			{
				sqlQuery += "and P_HTRX.EMPCODE <= '" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";
			}
			
			// Cycle may hold several codes joined by quote-comma-quote. It expands into an IN
			// list.
			sqlQuery += "and P_HTRX.CYCLE in ('" + EscapeSqlLiteralList(itemPayroll.Cycle) + "') ";

            // Hide wage filter
            sHideWage=((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // sHideWage and WQuery are stored on the instance here and read again by the three
            // later queries. This assignment must therefore run before them.
            WQuery=((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Mode "Y" keeps only employees whose number is empty.
            if(sHideWage=="Y"){
                sqlQuery+=" and EMPLOYEE.EMP_NO='' ";
            }
            // Mode "Q" drops every employee matched by WQuery. WQuery is appended verbatim after
            // EMP_NO<>'', so it must begin with its own connector such as "and". Mode "N" adds no
            // filter.
            if(sHideWage=="Q"){
			    sqlQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' "+WQuery+") ";
            }
            if(sHideWage=="N"){
            }

			// The company filter is skipped when the session company is empty or "ALL".
			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode!="" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
				sqlQuery += " and P_HTRX.COMPANY='"+EscapeSqlLiteral(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode)+"' ";

			// User rights group filters
			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

			// UQUERY, XQuery and QueryParamTRX are appended verbatim. They must be complete
			// conditions that begin with a connector, and they must come before the group by
			// clause added below.
			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

			if( ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" )
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

			// The grouping matches the non-aggregated columns in the select list. This is why one
			// employee can produce several "Temp" rows for the same paycode when DESC or TRANSTYPE
			// differs.
			sqlQuery+=" group by EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE ";
			// The result lands in the dataset table "Temp". Both passes below read it, and so does
			// the totals loop after them.
			bool bReturn=DbConn.OpenTable(sqlQuery,bWithTrans,"Temp");

			if (!bReturn)
			{
				this.ErrMsg = DbConn.ErrMsg;
				return false;
			}

			// A staging table with two sides. EARNING, AMOUNT1 and HOURS hold an earning,
			// DEDUCTION and AMOUNT2 hold a deduction, and NETPAY holds net pay. ID is the sort key
			// from the list below. Nothing in this method fills DAY.
			DataTable dtYTD=new DataTable(sTableName);

			dtYTD.Columns.Add("EMPCODE",typeof(string));
			dtYTD.Columns.Add("DAY",typeof(string));
			dtYTD.Columns.Add("HOURS",typeof(string));
			dtYTD.Columns.Add("EARNING",typeof(string));
            dtYTD.Columns.Add("AMOUNT1", typeof(decimal));
			dtYTD.Columns.Add("DEDUCTION",typeof(string));
			dtYTD.Columns.Add("AMOUNT2",typeof(decimal));
			dtYTD.Columns.Add("NETPAY",typeof(decimal));
			dtYTD.Columns.Add("ID",typeof(int));
			dtYTD.Rows.Clear();

			DataTable dtYTDByType = new DataTable();
			// Clone copies the columns and the table name, so this empty copy is the table
			// published under sTableName. dtYTD itself is never added to the dataset.
			dtYTDByType = dtYTD.Clone();
			dtYTDByType.Rows.Clear();

			DataRow rEarning=null;
			
			//Sort: ID 
			//0: Basic Salary
			//1: Other Earning
			//2: Gross Salary
			//3: CPF Wage
			//4: Employer CPF
			//5: SDF Amount
			//6: CPF Ordinary Wages
			//7: CPF Additional Wages
			//8: Additional Earned Wages
			//9: OT
			//10: NPL
			//11: MSO
			//12: FWL

			if (DbConn.dbDataSet.Tables["Temp"].Rows.Count>0)
			{
                // These constants name some of the sort IDs from the list above. IDs 5, 7 and 9 to
                // 12 are written as literals where they are used.
                const int intOtransSortBasicWages = 0,
                            intOtransSortOtherWages = 1,
                            intOtransSortGrossWages = 2,
                            intOtransSortCPFWages = 3,
                            intOtransSortEmployerCPF = 4,
                            intOtransSortYtdCPFWages = 6,
                            intOtransSortActualAW = 8;

                DataRow[] rWagesArr;
				int ptr;
				DataRow r;
				PayrollProfileItem itemPR;
				string sEmpCode,sType,sCode;

                decimal decAmtEE, decAmtER;

				// First pass. It turns each "Temp" row into at most one earning row in dtYTD, and
				// deductions are left for the second pass.
				for (ptr=0;ptr<DbConn.dbDataSet.Tables["Temp"].Rows.Count;ptr++)
				{
					r=DbConn.dbDataSet.Tables["Temp"].Rows[ptr];
					itemPR=new PayrollProfileItem();

					sEmpCode = r["EMPCODE"].ToString().Trim();
					sType = r["TRANSTYPE"].ToString().Trim();
					// For ALLOW rows that have a description, the description is the code. Every
					// other row uses the paycode. All the code comparisons below therefore test
					// allowance descriptions for allowance rows and paycodes for the rest.
					sCode = (r["DESC"].ToString().Trim() != "" && sType=="ALLOW" ?
								r["DESC"].ToString().Trim() :
								r["PAYCODE"].ToString().Trim());

                    string sHour = (r["HOUR"].ToString().Trim() == "" ? "" : r["HOUR"].ToString().Trim());
					// Empty amounts count as zero. Non-empty values are parsed with decimal.Parse
					// under the current culture.
					decAmtEE = (r["AMT_EE"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(r["AMT_EE"].ToString().Trim());
					decAmtER = (r["AMT_ER"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(r["AMT_ER"].ToString().Trim());

					// exclude internal variables
					if (sCode=="VOLCPF" || sCode=="HOURLY_RATE" 
						|| sCode=="NPL_AMT" || sCode=="ABSENT_AMT"
						|| sCode=="BASICNVC" || sCode=="TOTAL_ALLOWANCE"
						|| sCode=="TOTAL_DEDUCTION" || sCode=="TOTAL_CPF"
						|| sCode== "LATENESS_AMT" || sCode== "ANLV_YTD" || sCode=="TOTAL_NPL" || sCode=="DAILY_RATE" || sCode=="OTAMT"
						|| sCode=="BANKAMT" || sCode=="CASHAMT" || sCode=="CHEQAMT" || sCode=="SHIFTAMT" || sCode=="SICKLV_YTD" || sCode=="ANLV_YTD"
						|| (sCode.Length > 5 && sCode.Substring(0,5)=="SHIFT") || sType == "SHIFT"
						)
						continue;
					// Covers ordinary codes with a positive employee amount. A code that starts
					// with "OT" and is longer than two characters sorts as 9, keeping its raw
					// code. A code that starts with "NPL" and is longer than three sorts as 10.
					// Any other code sorts as 1 with underscores turned into spaces, so
					// "TRANSPORT_ALLOW" shows as "TRANSPORT ALLOW". A bare "OT" fails the length
					// test and becomes an other earning.
					if(sCode!="BASIC" && sCode!="SDF" && sCode!="CPFEMP" && sCode!="NETT_WAGE" && sCode!="FWL" && sCode!="MSO")
						if (decAmtEE > decimal.Zero)
						{

							itemPR.AmtEE=decAmtEE;
							if (sCode=="GROSS_WAGE")
							{
								itemPR.Earning="Gross Salary";
								itemPR.Descr=itemPR.Earning;
								itemPR.Sort=intOtransSortGrossWages;
							}
							else if (sCode=="CPF_WAGE")
							{
								itemPR.Earning="CPF Wage";
								itemPR.Descr=itemPR.Earning;
								itemPR.Sort=intOtransSortCPFWages;
							}
							else if (sCode.Length > 2 && sCode.Substring(0,2)=="OT")
							{
								itemPR.Earning=sCode;
								itemPR.Descr= itemPR.Earning;
								itemPR.Sort=9;
							}
							else if (sCode.Length > 3 && sCode.Substring(0,3)=="NPL")
							{
								itemPR.Earning=sCode;
								itemPR.Descr= itemPR.Earning;
								itemPR.Sort=10;
							}
							else
							{
								itemPR.Earning=sCode.Replace("_"," ");
								itemPR.Descr=itemPR.Earning;
								itemPR.Sort=intOtransSortOtherWages;
							}
						

							// HOURS takes the row's trimmed HOUR text. DEDUCTION stays empty so
							// the second pass can fill it.
							rEarning=dtYTD.NewRow();
							rEarning["EMPCODE"]=sEmpCode;
                            rEarning["HOURS"] = sHour;
							rEarning["EARNING"]=itemPR.Earning;
							rEarning["AMOUNT1"]=itemPR.AmtEE;
							rEarning["ID"]=itemPR.Sort;
							dtYTD.Rows.Add(rEarning);
					
						}
					
					// Basic pay is kept for any non-zero employee amount, negative included. It
					// sorts first with ID 0.
					if (sCode=="BASIC")
					{
						if (decAmtEE != 0)
						{
							itemPR.Earning="Basic Salary";
							itemPR.Descr=itemPR.Earning;
							itemPR.AmtEE=decAmtEE;
							itemPR.Sort=intOtransSortBasicWages;

							rEarning=dtYTD.NewRow();
							rEarning["EMPCODE"]=sEmpCode;
							rEarning["HOURS"]=sHour;
							rEarning["EARNING"]=itemPR.Earning;
							rEarning["AMOUNT1"]=itemPR.AmtEE;
							rEarning["ID"]=itemPR.Sort;
							dtYTD.Rows.Add(rEarning);
						}
					}
					// SDF is shown on the earning side using the employer amount, not the employee
					// amount. HOURS takes itemPR.Hour from the fresh item instead of the row's
					// hour.
					if(sCode=="SDF" && decAmtER != 0.0M)
					{
						// SDF Amount just display
						itemPR.Earning=sCode;
						itemPR.Descr=itemPR.Earning;
						itemPR.AmtEE=decAmtER;
						itemPR.Sort=5;

						rEarning=dtYTD.NewRow();
						rEarning["EMPCODE"]=sEmpCode;
						rEarning["HOURS"]=itemPR.Hour;
						rEarning["EARNING"]=itemPR.Earning;
						rEarning["AMOUNT1"]=itemPR.AmtEE;
						rEarning["ID"]=itemPR.Sort;
						dtYTD.Rows.Add(rEarning);
					}
					// MSO and FWL use the employee amount and sort as 11 and 12.
					if(sCode=="MSO" && decAmtEE !=0.0M)
					{
						itemPR.Earning=sCode;
						itemPR.Descr=itemPR.Earning;
						itemPR.AmtEE=decAmtEE;
						itemPR.Sort=11;

						rEarning=dtYTD.NewRow();
						rEarning["EMPCODE"]=sEmpCode;
						rEarning["HOURS"]=itemPR.Hour;
						rEarning["EARNING"]=itemPR.Earning;
						rEarning["AMOUNT1"]=itemPR.AmtEE;
						rEarning["ID"]=itemPR.Sort;
						dtYTD.Rows.Add(rEarning);
					}
					if(sCode=="FWL" && decAmtEE !=0.0M)
					{
						itemPR.Earning=sCode;
						itemPR.Descr=itemPR.Earning;
						itemPR.AmtEE=decAmtEE;
						itemPR.Sort=12;

						rEarning=dtYTD.NewRow();
						rEarning["EMPCODE"]=sEmpCode;
						rEarning["HOURS"]=itemPR.Hour;
						rEarning["EARNING"]=itemPR.Earning;
						rEarning["AMOUNT1"]=itemPR.AmtEE;
						rEarning["ID"]=itemPR.Sort;
						dtYTD.Rows.Add(rEarning);
					}
					if(sCode=="CPFEMP")
					{
						// Decimal negative zero equals zero, so this skips rows whose employer CPF
						// is zero. A non-zero employer amount becomes an "Employer CPF" earning
						// with ID 4.
						if (decAmtER != -0.00M)
						{
							// Er CPF Amount
							itemPR.Earning="Employer CPF";
							itemPR.Descr=itemPR.Earning;
							itemPR.AmtEE=decAmtER;
							itemPR.Sort=intOtransSortEmployerCPF;

							rEarning=dtYTD.NewRow();
							rEarning["EMPCODE"]=sEmpCode;
							rEarning["HOURS"]=itemPR.Hour;
							rEarning["EARNING"]=itemPR.Earning;
							rEarning["AMOUNT1"]=itemPR.AmtEE;
							rEarning["ID"]=itemPR.Sort;
							dtYTD.Rows.Add(rEarning);
						}
				
					}
				}

				//Display YTD WAGES for CPF report
				sqlQuery="select EMP_CODE,sum(CPFOWWAGE)CPFOWWAGE,sum(CPFAWWAGE)CPFAWWAGE,sum(ACTUAL_AW_PAID)ACTUAL_AW_PAID " 
					+"from YTDEMPL,EMPSERV "
					+"where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO "
					+"and YTDEMPL.PERIOD between '" 
					+ EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' "
					+"and YTDEMPL.CYCLE in ('" + EscapeSqlLiteralList(itemPayroll.Cycle) + "') ";

				if (itemPayroll.EmpNoFrom != "")
				{
					sqlQuery += "and YTDEMPL.EMP_CODE >= '" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
			
				}
				if (itemPayroll.EmpNoTo != "")
				{
					sqlQuery += "and YTDEMPL.EMP_CODE <= '" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";
				}

				if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode!="" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
					sqlQuery += "and EMPSERV.COMPANY='"+EscapeSqlLiteral(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode)+"'";

				sqlQuery+=" group by EMP_CODE";
				// If this query fails, the method returns false without setting ErrMsg here.
				bReturn=DbConn.OpenTable(sqlQuery,bWithTrans,"YTD");
				if (!bReturn) return false;
				for(ptr=0;ptr<DbConn.dbDataSet.Tables["YTD"].Rows.Count;ptr++)
				{
					r=DbConn.dbDataSet.Tables["YTD"].Rows[ptr];
					// Each of the three sums becomes its own earning row only when non-empty and
					// non-zero, with ID 6, 7 or 8. HOURS is left empty on these rows.
					if (r["CPFOWWAGE"].ToString().Trim() != "" && decimal.Parse(r["CPFOWWAGE"].ToString()) != 0)
					{
						rEarning=dtYTD.NewRow();
						rEarning["EMPCODE"]=r["EMP_CODE"].ToString().Trim();
						rEarning["EARNING"]="CPF Ordinary Wages";
						rEarning["AMOUNT1"]=decimal.Parse(r["CPFOWWAGE"].ToString().Trim());
						rEarning["ID"]=intOtransSortYtdCPFWages;
						dtYTD.Rows.Add(rEarning);
					}
					if (r["CPFAWWAGE"].ToString().Trim() != "" && decimal.Parse(r["CPFAWWAGE"].ToString())!= 0)
					{
						rEarning=dtYTD.NewRow();
						rEarning["EMPCODE"]=r["EMP_CODE"].ToString().Trim();
						rEarning["EARNING"]="CPF Additional Wages";
						rEarning["AMOUNT1"]=decimal.Parse(r["CPFAWWAGE"].ToString().Trim());
						rEarning["ID"]=7;
						dtYTD.Rows.Add(rEarning);
					}
					if (r["ACTUAL_AW_PAID"].ToString().Trim() != "" && decimal.Parse(r["ACTUAL_AW_PAID"].ToString())!= 0)
					{
						rEarning=dtYTD.NewRow();
						rEarning["EMPCODE"]=r["EMP_CODE"].ToString().Trim();
						rEarning["EARNING"]="Additional Earned Wages";
						rEarning["AMOUNT1"]=decimal.Parse(r["ACTUAL_AW_PAID"].ToString().Trim());
						rEarning["ID"]=intOtransSortActualAW;
						dtYTD.Rows.Add(rEarning);
					}
				}
			
				// An empty filter with the sort "EMPCODE,ID" returns every staging row ordered by
				// employee and then sort ID. Importing the rows in that order fixes the layout, so
				// each employee's earnings run top-down from Basic Salary. Deductions in the
				// second pass fill that layout from the top.
				rWagesArr = dtYTD.Select("","EMPCODE,ID");
					foreach (DataRow d in rWagesArr)
					dtYTDByType.ImportRow(d);

				DataRow rDeduction=null;
			
				// Second pass over the same "Temp" rows. It writes deductions, net pay and
				// employee CPF into the right-hand columns of the sorted table.
				for (ptr=0;ptr<DbConn.dbDataSet.Tables["Temp"].Rows.Count;ptr++)
				{
					r=DbConn.dbDataSet.Tables["Temp"].Rows[ptr];
					itemPR=new PayrollProfileItem();

					sEmpCode = r["EMPCODE"].ToString().Trim();
					sType = r["TRANSTYPE"].ToString().Trim();
					sCode = (r["DESC"].ToString().Trim() != "" && sType=="ALLOW" ?
								r["DESC"].ToString().Trim() :
								r["PAYCODE"].ToString().Trim());

					decAmtEE = (r["AMT_EE"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(r["AMT_EE"].ToString().Trim());
					decAmtER = (r["AMT_ER"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(r["AMT_ER"].ToString().Trim());

					// exclude internal variables
					if (sCode=="VOLCPF" || sCode=="HOURLY_RATE" 
						|| sCode=="NPL_AMT" || sCode=="ABSENT_AMT"
						|| sCode=="BASICNVC" || sCode=="TOTAL_ALLOWANCE"
						|| sCode=="TOTAL_DEDUCTION" || sCode=="TOTAL_CPF" || sCode== "LATENESS_AMT" || sCode== "ANLV_YTD" || sCode=="TOTAL_NPL" || sCode=="DAILY_RATE" || sCode=="OTAMT"
						|| sCode=="BANKAMT" || sCode=="CASHAMT" || sCode=="CHEQAMT" || sCode=="SHIFTAMT" || sCode=="SICKLV_YTD" || sCode=="ANLV_YTD"
						|| (sCode.Length > 5 && sCode.Substring(0,5)=="SHIFT") || sType == "SHIFT")
						continue;
					// A negative employee amount on an ordinary code counts as a deduction.
					// Positive ones were already placed in the first pass.
					if(sCode!="BASIC" && sCode!="SDF" && sCode!="CPFEMP" && sCode!="NETT_WAGE" && sCode!="FWL" && sCode!="MSO")
						if (decAmtEE< decimal.Zero)
						{

							#region locate record
							int add=0;

							// Walks this employee's rows. A row with a blank DEDUCTION takes the
							// new code. A row already holding the same code has the amount added.
							// For example, LOAN -100 fills the Basic Salary row, and a later LOAN
							// -50 reaches that row first and raises its AMOUNT2 to -150. Slots
							// fill from the top, so a matching row is always met before any blank
							// one.
							rWagesArr=dtYTDByType.Select("EMPCODE='"+sEmpCode+"'");
							foreach(DataRow rr in rWagesArr)
							{
								if(rr["DEDUCTION"].ToString().Trim()=="")
								{
									rr["DEDUCTION"]=sCode;
									rr["AMOUNT2"]=decAmtEE;
									add=1;
									break;
								}

							
								if (rr["DEDUCTION"].ToString().Trim() == sCode )
								{ 
									rr["AMOUNT2"]=decimal.Parse(rr["AMOUNT2"].ToString())+decAmtEE;
									add=1;
									break;
								}
							}

							// When every slot is taken by other codes, a deduction-only row is
							// appended. It goes after the sort, so it is not reordered.
							if(add==0)
							{
								rDeduction=dtYTDByType.NewRow();
								rDeduction["EMPCODE"]=sEmpCode;
								rDeduction["DEDUCTION"]=sCode;
								rDeduction["AMOUNT2"]=decAmtEE;
								dtYTDByType.Rows.Add(rDeduction);
							}
							#endregion
					
						}
					
					// Net pay goes into the first of the employee's rows whose NETPAY is blank. If
					// the employee has no rows yet, the value is not recorded.
					if (sCode == "NETT_WAGE")
					{
						rWagesArr=dtYTDByType.Select("EMPCODE='"+sEmpCode+"'");
						foreach(DataRow rr in rWagesArr)
						{
							if(rr["NETPAY"].ToString().Trim()=="")
							{
								rr["NETPAY"]=decAmtEE;
								break;
							}
						}
					}
					// The employee side of CPFEMP is labelled "Employee CPF" and placed in the
					// first blank deduction slot among the employee's existing rows.
					if(sCode=="CPFEMP")
					{
						if(decAmtEE != decimal.Zero)
						{
							rWagesArr=dtYTDByType.Select("EMPCODE='"+sEmpCode+"'");
							foreach(DataRow rr in rWagesArr)
							{
								if(rr["DEDUCTION"].ToString().Trim()=="")
								{
									rr["DEDUCTION"]="Employee CPF";
									rr["AMOUNT2"]=decAmtEE;
									break;
								}

							
								if (rr["DEDUCTION"].ToString().Trim() == sCode )
								{ 
									rr["AMOUNT2"]=decimal.Parse(rr["AMOUNT2"].ToString())+decAmtEE;
									break;
								}
							}
						}
				
					}
				}

			}

			// This is added even when "Temp" had no rows, in which case it is an empty table with
			// the staging schema.
			DbConn.dbDataSet.Tables.Add(dtYTDByType);

			//Employee's Totals
			DataTable dtTotal=new DataTable(sTotalTableName);
			// Every column defaults to zero, so the single NewRow starts at zero. The empty-string
			// checks in the loop also cover DBNull.
			dtTotal.Columns.Add("Basic",typeof(decimal));
			dtTotal.Columns["Basic"].DefaultValue=0;
			dtTotal.Columns.Add("NPL",typeof(decimal));
			dtTotal.Columns["NPL"].DefaultValue=0;
			dtTotal.Columns.Add("OT",typeof(decimal));
			dtTotal.Columns["OT"].DefaultValue=0;
			dtTotal.Columns.Add("Shift",typeof(decimal));
			dtTotal.Columns["Shift"].DefaultValue=0;
			dtTotal.Columns.Add("RestDay",typeof(decimal));
			dtTotal.Columns["RestDay"].DefaultValue=0;
			dtTotal.Columns.Add("Bonus",typeof(decimal));
			dtTotal.Columns["Bonus"].DefaultValue=0;
			dtTotal.Columns.Add("Allowances",typeof(decimal));
			dtTotal.Columns["Allowances"].DefaultValue=0;
			dtTotal.Columns.Add("GrossWages",typeof(decimal));
			dtTotal.Columns["GrossWages"].DefaultValue=0;
			dtTotal.Columns.Add("Deductions",typeof(decimal));
			dtTotal.Columns["Deductions"].DefaultValue=0;
			dtTotal.Columns.Add("EeCPF",typeof(decimal));
			dtTotal.Columns["EeCPF"].DefaultValue=0;
			dtTotal.Columns.Add("NettWages",typeof(decimal));
			dtTotal.Columns["NettWages"].DefaultValue=0;
			dtTotal.Columns.Add("CPFWages",typeof(decimal));
			dtTotal.Columns["CPFWages"].DefaultValue=0;
			dtTotal.Columns.Add("ErCPF",typeof(decimal));
			dtTotal.Columns["ErCPF"].DefaultValue=0;
			dtTotal.Columns.Add("FWL",typeof(decimal));
			dtTotal.Columns["FWL"].DefaultValue=0;
			dtTotal.Columns.Add("SDF",typeof(decimal));
			dtTotal.Columns["SDF"].DefaultValue=0;
			dtTotal.Columns.Add("MSO",typeof(decimal));
			dtTotal.Columns["MSO"].DefaultValue=0;

			dtTotal.Rows.Clear();
			DataRow rTotal=dtTotal.NewRow();

			// Sums all "Temp" rows for all employees into one row. In the else-if chain the first
			// matching branch wins. Codes here are always paycodes, never allowance descriptions.
			// Shift rows count here even though the per-employee table skips them.
			for (int i=0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
			{
				DataRow rDr=DbConn.dbDataSet.Tables["Temp"].Rows[i];
				string sCode =rDr["PAYCODE"].ToString().Trim();
				string sType= rDr["TRANSTYPE"].ToString().Trim();
				decimal decAmtEE= (rDr["AMT_EE"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(rDr["AMT_EE"].ToString().Trim());
				decimal decAmtER= (rDr["AMT_ER"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(rDr["AMT_ER"].ToString().Trim());
				// Allowances are split by rule. A paycode whose first four letters, in any case,
				// are BONU goes to Bonus whatever its sign. Another positive allowance of at least
				// four characters goes to Allowances, and a negative one goes to Deductions. For
				// example BONUS 500 lands in Bonus and LOAN -200 lands in Deductions.
				if (sType=="WAGES" && sCode=="BASIC") rTotal["Basic"]= (rTotal["Basic"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Basic"].ToString().Trim()))+decAmtEE;
				else if (sType=="NPL_DAY") rTotal["NPL"]= (rTotal["NPL"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["NPL"].ToString().Trim()))+decAmtEE;
				else if (sType=="OVERTIME") rTotal["OT"]= (rTotal["OT"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["OT"].ToString().Trim()))+decAmtEE;
				else if (sType=="SHIFT") rTotal["Shift"]= ((rTotal["Shift"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Shift"].ToString().Trim()))+decAmtEE);
				else if (sType=="RESTDAY") rTotal["RestDay"]= ((rTotal["RestDay"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["RestDay"].ToString().Trim()))+decAmtEE);
				else if (sType=="ALLOW" && sCode.Length>=4 && sCode.Substring(0,4).ToUpper()=="BONU") rTotal["Bonus"]= ((rTotal["Bonus"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Bonus"].ToString().Trim()))+decAmtEE);
				else if (sType=="ALLOW" && decAmtEE > decimal.Zero && sCode.Length>=4 && sCode.Substring(0,4).ToUpper()!="BONU") rTotal["Allowances"]= ((rTotal["Allowances"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Allowances"].ToString().Trim()))+decAmtEE);
				else if (sType=="WAGES" && sCode=="GROSS_WAGE") rTotal["GrossWages"]= ((rTotal["GrossWages"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["GrossWages"].ToString().Trim()))+decAmtEE);
				else if (sType=="ALLOW" && decAmtEE < decimal.Zero) rTotal["Deductions"]= ((rTotal["Deductions"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Deductions"].ToString().Trim()))+decAmtEE);
				else if (sType=="WAGES" && sCode=="CPFEMP") {
					// A single CPFEMP row feeds two totals: the employee amount to EeCPF and the
					// employer amount to ErCPF.
					rTotal["EeCPF"]= ((rTotal["EeCPF"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["EeCPF"].ToString().Trim()))+decAmtEE);
					rTotal["ErCPF"]= ((rTotal["ErCPF"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["ErCPF"].ToString().Trim()))+decAmtER);
				}
				else if (sType=="WAGES" && sCode=="NETT_WAGE") rTotal["NettWages"]=((rTotal["NettWages"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["NettWages"].ToString().Trim()))+decAmtEE);
				else if (sType=="WAGES" && sCode=="CPF_WAGE") rTotal["CPFWages"]= ((rTotal["CPFWages"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["CPFWages"].ToString().Trim()))+decAmtEE);
				else if (sType=="WAGES" && sCode=="FWL") rTotal["FWL"]= ((rTotal["FWL"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["FWL"].ToString().Trim()))+decAmtEE);
				else if (sType=="WAGES" && sCode=="SDF") rTotal["SDF"]= ((rTotal["SDF"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["SDF"].ToString().Trim()))+decAmtER);
				else if (sType=="WAGES" && sCode=="MSO") rTotal["MSO"]= ((rTotal["MSO"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["MSO"].ToString().Trim()))+decAmtEE);
				else {}
			}

			// The row is added only after the loop, so the table always holds exactly one row, all
			// zeros when "Temp" was empty.
			dtTotal.Rows.Add(rTotal);
			DbConn.dbDataSet.Tables.Add(dtTotal);
	
				
			//Allowances
			sqlQuery="select SUM(AMT_EE)AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B "
				+"where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" 
				+ EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' ";

			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode!="" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
				sqlQuery += " and P_HTRX.COMPANY='"+EscapeSqlLiteral(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode)+"' ";

			// User rights group filters
			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

			if( ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" )
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // Hide wage filter
            if(sHideWage=="Y"){
                sqlQuery+=" and EMPLOYEE.EMP_NO='' ";
            }
            if(sHideWage=="Q"){
			    sqlQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' "+WQuery+") ";
            }
            if(sHideWage=="N"){
            }

			if (itemPayroll.EmpNoFrom != "")
			{
				sqlQuery += "and P_HTRX.EMPCODE >= '" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
			
			}
			if (itemPayroll.EmpNoTo != "")
			{
				sqlQuery += "and P_HTRX.EMPCODE <= '" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";
			}

			// The allowance type and the ALLOWNCE year, taken from the first four characters of
			// Period, restrict this query. It is grouped by description and fund flag.
			sqlQuery += "and P_HTRX.CYCLE in ('" + EscapeSqlLiteralList(itemPayroll.Cycle) + "') and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='"+EscapeSqlLiteral(itemPayroll.Period.Substring(0,4))+"'";
			sqlQuery+=" group by [DESC],IS_FUND ";


			bool bADData=DbConn.OpenTable(sqlQuery,bWithTrans,"ADTemp");

			// Allowance and deduction summary with positive sums on the left side and negative
			// sums on the right, packed side by side into shared rows.
			DataTable dtAD=new DataTable(sADTableName);
			dtAD.Columns.Add("Allowance",typeof(string));
			dtAD.Columns.Add("Amount1",typeof(decimal));
			dtAD.Columns.Add("IsFund1",typeof(string));
			dtAD.Columns.Add("Deduction",typeof(string));
			dtAD.Columns.Add("Amount2",typeof(decimal));
			dtAD.Columns.Add("IsFund2",typeof(string));
			dtAD.Rows.Clear();

			// The column setup above runs before this check. On failure the table is discarded and
			// is not added to the dataset.
			if (!bADData)
			{
				this.ErrMsg = DbConn.ErrMsg;
				return false;
			}
			else
			{
				if (DbConn.dbDataSet.Tables["ADTemp"].Rows.Count>0)
				{
					
					// First pass: positive sums become allowance rows. A description already
					// present has its amount added instead. Quotes in the description are doubled
					// so the Select filter stays a valid literal.
					for(int i=0;i<DbConn.dbDataSet.Tables["ADTemp"].Rows.Count;i++)
					{
						DataRow rAD=DbConn.dbDataSet.Tables["ADTemp"].Rows[i];
						if (decimal.Parse(rAD["AMT_EE"].ToString())>decimal.Zero)
						{
							DataRow[] rAllow=dtAD.Select("Allowance='"+rAD["DESC"].ToString().Trim().Replace("'","''")+"'");
							if(rAllow.Length==0)
							{
								DataRow rAddAD=dtAD.NewRow();
								rAddAD["Allowance"]=rAD["DESC"].ToString().Trim();
								rAddAD["Amount1"]=rAD["AMT_EE"].ToString().Trim();
								rAddAD["IsFund1"]=rAD["IS_FUND"].ToString().Trim();
								dtAD.Rows.Add(rAddAD);
							}
							else
							{
								foreach(DataRow r in rAllow)
								{
									if(r["Allowance"].ToString().Trim()==rAD["DESC"].ToString().Trim())
									{
										r["Amount1"]=decimal.Parse(r["Amount1"].ToString().Trim())+decimal.Parse(rAD["AMT_EE"].ToString());
										break;
									}
								}
							}
						}
					}
					// Second pass: negative sums fill the Deduction side. A new description takes
					// the first row with a blank Deduction, or a new row is appended when none is
					// blank. sEntry records whether a slot was found and is reset to "0" after
					// each deduction.
					string sEntry="0";			
					for(int j=0;j<DbConn.dbDataSet.Tables["ADTemp"].Rows.Count;j++)
					{
						DataRow rAD=DbConn.dbDataSet.Tables["ADTemp"].Rows[j];
						if (decimal.Parse(rAD["AMT_EE"].ToString())<decimal.Zero)
						{
							DataRow[] rDeduct=dtAD.Select("Deduction='"+rAD["DESC"].ToString().Trim().Replace("'","''")+"'");
							if(rDeduct.Length==0)
							{
								// With no rows at all, the first deduction starts a deduction-only
								// row.
								if(dtAD.Rows.Count==0)//first record
								{
									DataRow rAddD=dtAD.NewRow();
									rAddD["Deduction"]=rAD["DESC"].ToString().Trim();
									rAddD["Amount2"]=rAD["AMT_EE"].ToString().Trim();
									rAddD["IsFund2"]=rAD["IS_FUND"].ToString().Trim();
									dtAD.Rows.Add(rAddD);
								}
								else
								{
									foreach(DataRow r in dtAD.Rows)
									{
										if(r["Deduction"].ToString().Trim()=="")
										{
											r["Deduction"]=rAD["DESC"].ToString().Trim();
											r["Amount2"]=rAD["AMT_EE"].ToString().Trim();
											r["IsFund2"]=rAD["IS_FUND"].ToString().Trim();
											sEntry="1";
											break;
										}
										else if(r["Deduction"].ToString().Trim()==rAD["DESC"].ToString().Trim())
										{
											r["Amount2"]=decimal.Parse(r["Amount2"].ToString()).ToString()+rAD["AMT_EE"].ToString().Trim();
											sEntry="1";
											break;
										}
									}
									if (sEntry=="0")
									{
										DataRow rAddD=dtAD.NewRow();
										rAddD["Deduction"]=rAD["DESC"].ToString().Trim();
										rAddD["Amount2"]=rAD["AMT_EE"].ToString().Trim();
										rAddD["IsFund2"]=rAD["IS_FUND"].ToString().Trim();
										dtAD.Rows.Add(rAddD);
									}
									sEntry="0";
								}
							}
							else
							{
								foreach(DataRow rr in rDeduct)
								{
									if(rr["Deduction"].ToString().Trim()==rAD["DESC"].ToString().Trim())
									{
										// A description already on the deduction side has its
										// amount added, with an empty amount counted as zero.
										rr["Amount2"]=(rr["Amount2"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rr["Amount2"].ToString().Trim()))+decimal.Parse(rAD["AMT_EE"].ToString());
										break;
									}
								}
							}
						}
					}
				}
				DbConn.dbDataSet.Tables.Add(dtAD);
			}	
		

			// Reads raw transaction rows without grouping for the company totals. The summing
			// happens in the loop below.
			sqlQuery="select EMPCODE,PERIOD,CYCLE,DAY,HOUR,FREQUENCY,PAYCODE,AMT_EE,AMT_ER,TRANSTYPE,DEPARTMENT,P_HTRX.CATEGORY,COSTCENTER,COMPANY"
							+" from P_HTRX,EMPLOYEE where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" 
							+ EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and P_HTRX.CYCLE in ('" 
							+ EscapeSqlLiteralList(itemPayroll.Cycle) + "') ";
			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode!="" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
				sqlQuery += " and P_HTRX.COMPANY='"+EscapeSqlLiteral(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode)+"' ";

			// User rights group filters
			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

			if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

			if( ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" )
				sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
			if (itemPayroll.EmpNoFrom != "")
			{
				sqlQuery += "and EMPCODE >= '" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
			
			}
			if (itemPayroll.EmpNoTo != "")
			{
				sqlQuery += "and EMPCODE <= '" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";
			}
            // Hide wage filter
            if(sHideWage=="Y"){
                sqlQuery+=" and EMPLOYEE.EMP_NO='' ";
            }
            if(sHideWage=="Q"){
			    sqlQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' "+WQuery+") ";
            }
            if(sHideWage=="N"){
            }

			// The result lands in the dataset table "CompanyTotal".
			bool bCompositionReturn=DbConn.OpenTable(sqlQuery,bWithTrans,"CompanyTotal");
			if (!bCompositionReturn)
			{
				this.ErrMsg = DbConn.ErrMsg;
				return false;
			}
			else
			{

				
				//Report Totals
				dtTotal=new DataTable(sCampanyTotalTable);
				dtTotal.Columns.Add("Basic",typeof(decimal));
				dtTotal.Columns["Basic"].DefaultValue=0;
				dtTotal.Columns.Add("NPL",typeof(decimal));
				dtTotal.Columns["NPL"].DefaultValue=0;
				dtTotal.Columns.Add("OT",typeof(decimal));
				dtTotal.Columns["OT"].DefaultValue=0;
				dtTotal.Columns.Add("Shift",typeof(decimal));
				dtTotal.Columns["Shift"].DefaultValue=0;
				dtTotal.Columns.Add("RestDay",typeof(decimal));
				dtTotal.Columns["RestDay"].DefaultValue=0;
				dtTotal.Columns.Add("Bonus",typeof(decimal));
				dtTotal.Columns["Bonus"].DefaultValue=0;
				dtTotal.Columns.Add("Allowances",typeof(decimal));
				dtTotal.Columns["Allowances"].DefaultValue=0;
				dtTotal.Columns.Add("GrossWages",typeof(decimal));
				dtTotal.Columns["GrossWages"].DefaultValue=0;
				dtTotal.Columns.Add("Deductions",typeof(decimal));
				dtTotal.Columns["Deductions"].DefaultValue=0;
				dtTotal.Columns.Add("EeCPF",typeof(decimal));
				dtTotal.Columns["EeCPF"].DefaultValue=0;
				dtTotal.Columns.Add("NettWages",typeof(decimal));
				dtTotal.Columns["NettWages"].DefaultValue=0;
				dtTotal.Columns.Add("CPFWages",typeof(decimal));
				dtTotal.Columns["CPFWages"].DefaultValue=0;
				dtTotal.Columns.Add("ErCPF",typeof(decimal));
				dtTotal.Columns["ErCPF"].DefaultValue=0;
				dtTotal.Columns.Add("FWL",typeof(decimal));
				dtTotal.Columns["FWL"].DefaultValue=0;
				dtTotal.Columns.Add("SDF",typeof(decimal));
				dtTotal.Columns["SDF"].DefaultValue=0;
				dtTotal.Columns.Add("SDFR",typeof(decimal));
				dtTotal.Columns["SDFR"].DefaultValue=0;
				dtTotal.Columns.Add("MSO",typeof(decimal));
				dtTotal.Columns["MSO"].DefaultValue=0;

				dtTotal.Columns.Add("NegativeWage",typeof(decimal));
				dtTotal.Columns["NegativeWage"].DefaultValue=0;

				dtTotal.Rows.Clear();
				rTotal=dtTotal.NewRow();

				// Same else-if classification as the employee totals loop, applied to every
				// ungrouped row.
				for (int i=0; i < DbConn.dbDataSet.Tables["CompanyTotal"].Rows.Count; i++)
				{
					DataRow rDr=DbConn.dbDataSet.Tables["CompanyTotal"].Rows[i];
					string sCode =rDr["PAYCODE"].ToString().Trim();
					string sType= rDr["TRANSTYPE"].ToString().Trim();
					decimal decAmtEE= (rDr["AMT_EE"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(rDr["AMT_EE"].ToString().Trim());
					decimal decAmtER= (rDr["AMT_ER"].ToString().Trim()=="")?Decimal.Zero:decimal.Parse(rDr["AMT_ER"].ToString().Trim());
					if (sType=="WAGES" && sCode=="BASIC") rTotal["Basic"]= (rTotal["Basic"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Basic"].ToString().Trim()))+decAmtEE;
					else if (sType=="NPL_DAY") rTotal["NPL"]= (rTotal["NPL"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["NPL"].ToString().Trim()))+decAmtEE;
					else if (sType=="OVERTIME") rTotal["OT"]= (rTotal["OT"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["OT"].ToString().Trim()))+decAmtEE;
					else if (sType=="SHIFT") rTotal["Shift"]= ((rTotal["Shift"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Shift"].ToString().Trim()))+decAmtEE);
					else if (sType=="RESTDAY") rTotal["RestDay"]= ((rTotal["RestDay"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["RestDay"].ToString().Trim()))+decAmtEE);
					else if (sType=="ALLOW" && sCode.Length>=4 && sCode.Substring(0,4).ToUpper()=="BONU") rTotal["Bonus"]= ((rTotal["Bonus"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Bonus"].ToString().Trim()))+decAmtEE);
					else if (sType=="ALLOW" && decAmtEE > decimal.Zero && sCode.Length>=4 && sCode.Substring(0,4).ToUpper()!="BONU") rTotal["Allowances"]= ((rTotal["Allowances"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Allowances"].ToString().Trim()))+decAmtEE);
					else if (sType=="WAGES" && sCode=="GROSS_WAGE") rTotal["GrossWages"]= ((rTotal["GrossWages"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["GrossWages"].ToString().Trim()))+decAmtEE);
					else if (sType=="ALLOW" && decAmtEE < decimal.Zero) rTotal["Deductions"]= ((rTotal["Deductions"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["Deductions"].ToString().Trim()))+decAmtEE);
					else if (sType=="WAGES" && sCode=="CPFEMP") {
						rTotal["EeCPF"]= ((rTotal["EeCPF"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["EeCPF"].ToString().Trim()))+decAmtEE);
						rTotal["ErCPF"]= ((rTotal["ErCPF"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["ErCPF"].ToString().Trim()))+decAmtER);
					}
					else if (sType=="WAGES" && sCode=="NETT_WAGE") rTotal["NettWages"]=((rTotal["NettWages"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["NettWages"].ToString().Trim()))+decAmtEE);
					else if (sType=="WAGES" && sCode=="CPF_WAGE") rTotal["CPFWages"]= ((rTotal["CPFWages"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["CPFWages"].ToString().Trim()))+decAmtEE);
					else if (sType=="WAGES" && sCode=="FWL") rTotal["FWL"]= ((rTotal["FWL"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["FWL"].ToString().Trim()))+decAmtEE);
					else if (sType=="WAGES" && sCode=="SDF") 
					{
						// The employer SDF amount goes into both SDF and SDFR. SDF keeps the plain
						// sum, and SDFR is replaced after the loop.
						rTotal["SDF"]= ((rTotal["SDF"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["SDF"].ToString().Trim()))+decAmtER);
						rTotal["SDFR"]= ((rTotal["SDFR"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["SDFR"].ToString().Trim()))+decAmtER);
					}
					else if (sType=="WAGES" && sCode=="MSO") rTotal["MSO"]= ((rTotal["MSO"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["MSO"].ToString().Trim()))+decAmtEE);
					else if (sType=="WAGES" && sCode=="NETT_WAGE" && decAmtEE < decimal.Zero) rTotal["NegativeWage"]=((rTotal["NegativeWage"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["NegativeWage"].ToString().Trim()))+decAmtEE);
					else {}
				}

				// SDFR is set to the MathRound result for the summed employer SDF amounts. An
				// empty value is treated as zero first.
				rTotal["SDFR"]= MathRound(rTotal["SDFR"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rTotal["SDFR"].ToString().Trim()));

				dtTotal.Rows.Add(rTotal);
				DbConn.dbDataSet.Tables.Add(dtTotal);

				//Allowances - grand total
				sqlQuery="select P_HTRX.PAYCODE,AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B "
					+"where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" 
					+ EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and P_HTRX.CYCLE in ('" + EscapeSqlLiteralList(itemPayroll.Cycle) + "') ";
				if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode!="" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
					sqlQuery += "and P_HTRX.COMPANY='"+EscapeSqlLiteral(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode)+"' ";

				// User rights group filters
				if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
					sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

				if(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
					sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

				if( ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" )
					sqlQuery += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
                // Hide wage filter
                if(sHideWage=="Y"){
                    sqlQuery+=" and EMPLOYEE.EMP_NO='' ";
                }
                if(sHideWage=="Q"){
			        sqlQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' "+WQuery+") ";
                }
                if(sHideWage=="N"){
                }

				if (itemPayroll.EmpNoFrom != "")
				{
					sqlQuery += "and P_HTRX.EMPCODE >= '" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
			
				}
				if (itemPayroll.EmpNoTo != "")
				{
					sqlQuery += "and P_HTRX.EMPCODE <= '" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";
				}
				
				// This is the final condition appended to the query.
				sqlQuery += "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='"+EscapeSqlLiteral(itemPayroll.Period.Substring(0,4))+"'";
				bool bADTotal=DbConn.OpenTable(sqlQuery,bWithTrans,"ADTotalTemp");

				dtAD=new DataTable(sADTotalTable);
				dtAD.Columns.Add("Allowance",typeof(string));
				dtAD.Columns.Add("Amount1",typeof(decimal));
				dtAD.Columns.Add("IsFund1",typeof(string));
				dtAD.Columns.Add("Deduction",typeof(string));
				dtAD.Columns.Add("Amount2",typeof(decimal));
				dtAD.Columns.Add("IsFund2",typeof(string));
				dtAD.Rows.Clear();

				if (!bADTotal)
				{
					this.ErrMsg = DbConn.ErrMsg;
					return false;
				}
				else
				{
					if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count>0)
					{
					
						for(int i=0;i<DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count;i++)
						{
							DataRow rAD=DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[i];
							// Same two-pass packing as the grouped summary. Positive amounts merge
							// into allowance rows by description.
							if (decimal.Parse(rAD["AMT_EE"].ToString())>decimal.Zero)
							{
								DataRow[] rAllow=dtAD.Select("Allowance='"+rAD["DESC"].ToString().Trim().Replace("'","''")+"'");
								if(rAllow.Length==0)
								{
									DataRow rAddAD=dtAD.NewRow();
									rAddAD["Allowance"]=rAD["DESC"].ToString().Trim();
									rAddAD["Amount1"]=rAD["AMT_EE"].ToString().Trim();
									rAddAD["IsFund1"]=rAD["IS_FUND"].ToString().Trim();
									dtAD.Rows.Add(rAddAD);
								}
								else
								{
									foreach(DataRow r in rAllow)
									{
										if(r["Allowance"].ToString().Trim()==rAD["DESC"].ToString().Trim())
										{
											r["Amount1"]=decimal.Parse(r["Amount1"].ToString().Trim())+decimal.Parse(rAD["AMT_EE"].ToString());
											break;
										}
									}
								}
							}
						}
						string sEntry="0";			
						// Negative amounts fill blank Deduction slots or append rows. Later rows
						// for the same description are merged through the Select match below.
						for(int j=0;j<DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count;j++)
						{
							DataRow rAD=DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[j];
							if (decimal.Parse(rAD["AMT_EE"].ToString())<decimal.Zero)
							{
								DataRow[] rDeduct=dtAD.Select("Deduction='"+rAD["DESC"].ToString().Trim().Replace("'","''")+"'");
								if(rDeduct.Length==0)
								{
									if(dtAD.Rows.Count==0)//first record
									{
										DataRow rAddD=dtAD.NewRow();
										rAddD["Deduction"]=rAD["DESC"].ToString().Trim();
										rAddD["Amount2"]=rAD["AMT_EE"].ToString().Trim();
										rAddD["IsFund2"]=rAD["IS_FUND"].ToString().Trim();
										dtAD.Rows.Add(rAddD);
									}
									else
									{
										foreach(DataRow r in dtAD.Rows)
										{
											if(r["Deduction"].ToString().Trim()=="")
											{
												r["Deduction"]=rAD["DESC"].ToString().Trim();
												// The amount is parsed to a decimal before it is
												// stored.
												r["Amount2"]=decimal.Parse(rAD["AMT_EE"].ToString());
												r["IsFund2"]=rAD["IS_FUND"].ToString().Trim();
												sEntry="1";
												break;
											}
										}
										if (sEntry=="0")
										{
											DataRow rAddD=dtAD.NewRow();
											rAddD["Deduction"]=rAD["DESC"].ToString().Trim();
											rAddD["Amount2"]=rAD["AMT_EE"].ToString().Trim();
											rAddD["IsFund2"]=rAD["IS_FUND"].ToString().Trim();
											dtAD.Rows.Add(rAddD);
										}
										sEntry="0";
									}
								}
								else
								{
									foreach(DataRow rr in rDeduct)
									{
										if(rr["Deduction"].ToString().Trim()==rAD["DESC"].ToString().Trim())
										{
											// This adds the transaction's amount to the running
											// deduction total for its description.
											rr["Amount2"]=(rr["Amount2"].ToString().Trim()==""?decimal.Zero:decimal.Parse(rr["Amount2"].ToString().Trim()))+decimal.Parse(rAD["AMT_EE"].ToString());
											break;
										}
									}
								}
							}
						}
					}
					DbConn.dbDataSet.Tables.Add(dtAD);

					// The only success exit. It is reached after all five result tables have been
					// added.
					return true;

				}
			}
		}
	}
}
