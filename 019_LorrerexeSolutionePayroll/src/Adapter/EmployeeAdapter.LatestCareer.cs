using System;
using System.Data;
using System.Collections.Generic;
using System.Web;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using DbUtil = Lorrerex.DbUtil;
using Lorrerex.PayrollCore;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// Builds the new row from EmpNo's latest EMP_PROS row, but takes the organisation fields
        /// from ProfileEmpNO's latest row. Only the two reads happen when EmpNo has no EMP_PROS
        /// row. bWithTrans goes to all four statements so the caller can run them in one
        /// transaction.
        /// </summary>
        public void LoadLatestRecordByEmpNoOrderByEffDateAndIDMCDAndInsert(string EmpNo, string ProfileEmpNO
            , DateTime EffectiveDate, string Code, bool bWithTrans, DbUtil.DbConnect dbconn)
        {
            string Sql = "";
            DataTable myTable = new DataTable();
            // TOP 1 with ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC picks the newest row, and
            // CAREERID breaks ties between rows sharing an effective date. Encrypted money columns
            // are wrapped by Query.Decrypt (Decrypt_Audit for the scale) according to
            // dbconn.IsEncrypt. Each is aliased back to its plain name so the reads below can
            // index by column name.
            Sql = "SELECT TOP 1 CODE,DEPARTMENT,"
                + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + " SALARY_SCALE,SECTION,JOBGRADE,CATEGORY,OCCUPATION,GRADE,COST_CENTRE,"
                + "DIVISION,CLASSIFICATION_CODE,COMPANYCODE,INCRE_REVIEW_DATE,NEXT_INCR_DATE,PROGRESSION_DATE,PAY_EFFECTIVE_DATE,AWS_DATE,NEXT_AWS_DATE,"
                + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," + Query.Decrypt("OLD_SALARY",dbconn.IsEncrypt)+" OLD_SALARY,"
                + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT,SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP,"
                + Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC," + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM,"
                + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT," + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT,"
                + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC," + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX,"
                + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + " EXTRA_SALARY1," + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + " EXTRA_SALARY2,"
                + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + " EXTRA_SALARY3," + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + " EXTRA_SALARY4,"
                + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + " EXTRA_SALARY5," + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + " EXTRA_SALARY6,"
                + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + " EXTRA_SALARY7," + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + " EXTRA_SALARY8,"
                + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + " EXTRA_SALARY9," + Query.Decrypt("EXTRA_SALARY10",dbconn.IsEncrypt) + " EXTRA_SALARY10,"
                + Query.Decrypt("EXTRA_SALARY11",dbconn.IsEncrypt) + " EXTRA_SALARY11," + Query.Decrypt("EXTRA_SALARY12",dbconn.IsEncrypt) + " EXTRA_SALARY12,"
                + Query.Decrypt("GROSS_PAY",dbconn.IsEncrypt)+" GROSS_PAY,EMPLOYMENT_TYPE,WORKGROUP,SCHEME,COMPUTED_AMT "
                + " FROM  EMP_PROS "
                + " WHERE EMP_NO = @EMP_NO "
                + "ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            // The SQL is written with @ placeholders and rewritten to the provider's parameter
            // prefix; the dictionary keys carry the same prefix so the names line up.
            Sql = Sql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> paramlist = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
            };
           
            // Failures can be reported through dbconn.ErrMsg as well as by exception, so a
            // non-empty message is turned into an exception; the catch only rethrows.
            try
            {
                dbconn.FillTable(Sql, bWithTrans, ref myTable, paramlist);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            DataTable myTable1 = new DataTable();
            // Same ordering as the first query but keyed on ProfileEmpNO, so the organisation
            // fields may come from a different employee number than the row being copied.
            Sql = " SELECT TOP 1 \r\nDEPARTMENT,\r\nCOST_CENTRE,\r\nSECTION,\r\nDIVISION FROM EMP_PROS \r\nWHERE EMP_NO=@EmpNo\r\nORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            Sql = Sql.Replace("@", dbconn.ParamSyntax);
            paramlist = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EmpNo", ProfileEmpNO },
            };

            try
            {
                dbconn.FillTable(Sql, bWithTrans, ref myTable1, paramlist);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            Employee objemp = new Employee();
            // When the profile employee has no row, these four values keep whatever Employee gives
            // them by default, and those values flow into both the insert and the EMPLOYEE update.
            if (myTable1 != null && myTable1.Rows.Count > 0)
            {
                
                objemp.Department.Value = myTable1.Rows[0]["DEPARTMENT"].ToString();
                objemp.CostCenter.Value = myTable1.Rows[0]["COST_CENTRE"].ToString();
                objemp.Section.Value = myTable1.Rows[0]["SECTION"].ToString();
                objemp.Division.Value = myTable1.Rows[0]["DIVISION"].ToString();

            }
            // Everything after this needs EmpNo's latest row; with no row the method returns
            // without writing anything.
            if (myTable.Rows.Count > 0)
            {
                EmployeeProgression objEmpPro = new EmployeeProgression();
                objemp.SalaryRange = myTable.Rows[0]["SALARY_SCALE"].ToString();
                objemp.JobGrade.Value = myTable.Rows[0]["JOBGRADE"].ToString();
                objemp.Category.Value = myTable.Rows[0]["CATEGORY"].ToString();
                objemp.Occupation.Value = myTable.Rows[0]["OCCUPATION"].ToString();
                objemp.Grade.Value = myTable.Rows[0]["GRADE"].ToString();
                objemp.Classification.Value = myTable.Rows[0]["CLASSIFICATION_CODE"].ToString();
                objemp.Company.Code = myTable.Rows[0]["COMPANYCODE"].ToString().Trim();
                // The old cost centre and occupation record the values of the row being
                // superseded; they are only inserted under the same customize check further down.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    objemp.Progression.OldCostCenter = myTable.Rows[0]["COST_CENTRE"].ToString().Trim();
                    objemp.Progression.OldOccupation = myTable.Rows[0]["OCCUPATION"].ToString().Trim();
                }
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    objemp.Esetup0.Customize_Company = EPayrollSession.Customize_Company;
                    // EmploymentType is trimmed and upper-cased because the date rules below
                    // compare it with exact upper-case codes; outside this branch it is not read
                    // from the row.
                    objEmpPro.EmploymentType = myTable.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim().ToUpper();
                    objEmpPro.WorkGroup = myTable.Rows[0]["WORKGROUP"].ToString();
                    objEmpPro.Scheme = myTable.Rows[0]["SCHEME"].ToString();
                    // A null COMPUTED_AMT gives an empty string from DBNull.ToString, so it maps
                    // to 0 instead of reaching Convert.ToDecimal.
                    objEmpPro.ComputedAmount = string.IsNullOrEmpty(myTable.Rows[0]["COMPUTED_AMT"].ToString()) ? 0 : Convert.ToDecimal(myTable.Rows[0]["COMPUTED_AMT"]);
                }
                objEmpPro.Employee.No = EmpNo;
                // Both the progression date and the pay-effective date are the supplied effective
                // date, and every derived date below is anchored on it.
                objEmpPro.ProgressionDate = EffectiveDate;
                objEmpPro.PayeffectiveDate = EffectiveDate;

                // Next-increment and next-AWS dates are only derived for REJOIN and REINSTATE; for
                // any other code they keep the values EmployeeProgression starts with.
                if (Code == "REJOIN" || Code == "REINSTATE")
                {
                    // For "HRRT", "HRFM" and "HRCA" the date snaps to the 1st or 16th of the
                    // effective month and moves one year on. An effective day of 20 in May gives
                    // 16 May of the next year; a day of 10 gives 1 May of the next year.
                    if (objEmpPro.EmploymentType == "HRRT" || objEmpPro.EmploymentType == "HRFM" || objEmpPro.EmploymentType == "HRCA")
                    {
                        if (EffectiveDate.Day > 15)
                            objEmpPro.NextincrementDate = Convert.ToDateTime(EffectiveDate.Year.ToString() + "-" + EffectiveDate.Month.ToString() + "-16").AddYears(1);
                        else
                            objEmpPro.NextincrementDate = Convert.ToDateTime(EffectiveDate.Year.ToString() + "-" + EffectiveDate.Month.ToString() + "-01").AddYears(1);
                    }
                    else
                    {
                        // Other types get the next 1 March. An effective date in April gives 1
                        // March of the following year, while one in February gives 1 March of the
                        // same year.
                        if (EffectiveDate.Month > 2)
                            objEmpPro.NextincrementDate = Convert.ToDateTime(EffectiveDate.Year.ToString() + "-03-01").AddYears(1);
                        else
                            objEmpPro.NextincrementDate = Convert.ToDateTime(EffectiveDate.Year.ToString() + "-03-01");
                    }

                    // Applied after the rules above, so "HRCA" first receives a date and then
                    // loses it. The default DateTime is later sent as DBNull.
                    if (objEmpPro.EmploymentType == "SATM" || objEmpPro.EmploymentType == "HRIC" || objEmpPro.EmploymentType == "HRCA")
                    {
                        objEmpPro.NextincrementDate = new DateTime();
                    }


                    // Uses the same 1st/16th anchor as the increment date, then adds six months
                    // for "HRIC" and one year for the others. For example, day 20 of May gives 16
                    // November for "HRIC" and 16 May of the next year otherwise. "MRRT" only takes
                    // this path when the occupation read from the latest row, trimmed, is
                    // "M-TITE".
                    if (objEmpPro.EmploymentType == "HRRT" || objEmpPro.EmploymentType == "HRIC" || (objEmpPro.EmploymentType == "MRRT" && objemp.Occupation.Value.Trim() == "M-TITE"))
                    {
                        int day = EffectiveDate.Day;
                        int month = EffectiveDate.Month;
                        int year = EffectiveDate.Year;
                        if (day > 15)
                        {
                            objEmpPro.NEXT_AWS_DATE = Convert.ToDateTime(year.ToString() + "-" + month.ToString() + "-16");
                            if (objEmpPro.EmploymentType == "HRIC")
                            {
                                objEmpPro.NEXT_AWS_DATE = objEmpPro.NEXT_AWS_DATE.AddMonths(6);
                            }
                            else
                            {
                                objEmpPro.NEXT_AWS_DATE = objEmpPro.NEXT_AWS_DATE.AddYears(1);
                            }
                        }
                        else
                        {
                            objEmpPro.NEXT_AWS_DATE = Convert.ToDateTime(year.ToString() + "-" + month.ToString() + "-01");
                            if (objEmpPro.EmploymentType == "HRIC")
                            {
                                objEmpPro.NEXT_AWS_DATE = objEmpPro.NEXT_AWS_DATE.AddMonths(6);
                            }
                            else
                            {
                                objEmpPro.NEXT_AWS_DATE = objEmpPro.NEXT_AWS_DATE.AddYears(1);
                            }
                        }

                    }
                    else
                    {
                        // Every remaining type gets 16 December of the effective year.
                        objEmpPro.NEXT_AWS_DATE = Convert.ToDateTime(EffectiveDate.Year.ToString() + "-12-16");
                    }
                    // A reinstatement keeps the latest row's stored NEXT_AWS_DATE when it is not
                    // null, overriding the computed value. A blank value, or one whose text is
                    // "01/01/1900", becomes the default DateTime.
                    if(Code == "REINSTATE")
                         if (myTable.Rows[0]["NEXT_AWS_DATE"] != DBNull.Value)
                             objEmpPro.NEXT_AWS_DATE = !string.IsNullOrEmpty(myTable.Rows[0]["NEXT_AWS_DATE"].ToString().Trim()) ? (myTable.Rows[0]["NEXT_AWS_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(myTable.Rows[0]["NEXT_AWS_DATE"])) : new DateTime();
                    // Runs last, so these two types end with no next-AWS date whatever the steps
                    // above, including the reinstate override, produced.
                    if (objEmpPro.EmploymentType == "SATM" || objEmpPro.EmploymentType == "HRCA")
                    {
                        objEmpPro.NEXT_AWS_DATE = new DateTime();
                    }
                }
                // AWS_DATE takes the day of NEXT_AWS_DATE and places it in the progression month,
                // clamped to that month's length. A next-AWS date on the 16th with a February
                // progression date gives 16 February, and a day of 31 in a 30-day month becomes
                // 30. A default NEXT_AWS_DATE has day 1, giving the 1st of the month.
                int day1 = objEmpPro.NEXT_AWS_DATE.Day;
                if (day1 > DateTime.DaysInMonth(objEmpPro.ProgressionDate.Year, objEmpPro.ProgressionDate.Month))
                {
                    day1 = DateTime.DaysInMonth(objEmpPro.ProgressionDate.Year, objEmpPro.ProgressionDate.Month);
                }
                objEmpPro.AWS_DATE = Convert.ToDateTime(objEmpPro.ProgressionDate.Year.ToString()
                                       + "-" + objEmpPro.ProgressionDate.Month.ToString()
                                       + "-" + day1
                                       );
                // The increment review date uses the progression year and month with the
                // next-increment date's day; a default next-increment date has day 1, so the
                // review falls on the 1st.
                objEmpPro.IncrementReviewDate = Convert.ToDateTime(objEmpPro.ProgressionDate.Year.ToString() +
                                                        "-" + objEmpPro.ProgressionDate.Month.ToString() +
                                                        "-" + objEmpPro.NextincrementDate.Day.ToString()
                                                        );
                objEmpPro.CreationDate = DateTime.Now;
                objEmpPro.LastupdateDate = DateTime.Now;
                objEmpPro.Code = Code;
                // The old salary is the previous row's NEW_SALARY and the increment is zero, so
                // the new salary equals the old. A null column reads as empty text through
                // DBNull.ToString and becomes 0, here and in the numeric reads that follow.
                objEmpPro.Oldsalary = string.IsNullOrEmpty(myTable.Rows[0]["NEW_SALARY"].ToString()) ? 0 :Convert.ToDouble(myTable.Rows[0]["NEW_SALARY"]);
                objEmpPro.Incrementsalary = 0;
                objEmpPro.Newslary = objEmpPro.Oldsalary;
                objEmpPro.SalaryType.Value = myTable.Rows[0]["SALTYPE"].ToString();
                objEmpPro.SalarRange.Value = myTable.Rows[0]["SALARY_SCALE"].ToString();
                objEmpPro.Percent = 100;
                objEmpPro.Isdelete = "0";
                objEmpPro.Employee.PayGroup.Code = myTable.Rows[0]["PAY_GROUP"].ToString();
                objEmpPro.Mvc.nvc = string.IsNullOrEmpty(myTable.Rows[0]["NVC"].ToString()) ? 0 :Convert.ToDouble(myTable.Rows[0]["NVC"]);
                objEmpPro.Mvc.nvcaccum = string.IsNullOrEmpty(myTable.Rows[0]["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["NVCACCUM"]);
                objEmpPro.Mvc.nvcpercent = string.IsNullOrEmpty(myTable.Rows[0]["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["NVCPERCENT"]);
                objEmpPro.Mvc.annualIncPer = string.IsNullOrEmpty(myTable.Rows[0]["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["AIPERCENT"]);
                objEmpPro.Mvc.annualAmt = string.IsNullOrEmpty(myTable.Rows[0]["ANNUALINC"].ToString()) ? 0 :Convert.ToDouble(myTable.Rows[0]["ANNUALINC"]);
                objEmpPro.Mvc.nvcmax = string.IsNullOrEmpty(myTable.Rows[0]["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["NVCMAX"]);
                objEmpPro.Allow1 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY1"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY1"]);
                objEmpPro.Allow2 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY2"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY2"]);
                objEmpPro.Allow3 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY3"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY3"]);
                objEmpPro.Allow4 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY4"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY4"]);
                objEmpPro.Allow5 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY5"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY5"]);
                objEmpPro.Allow6 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY6"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY6"]);
                objEmpPro.Allow7 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY7"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY7"]);
                objEmpPro.Allow8 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY8"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY8"]);
                objEmpPro.Allow9 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY9"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY9"]);
                objEmpPro.Allow10 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY10"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY10"]);
                objEmpPro.Allow11 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY11"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY11"]);
                objEmpPro.Allow12 = string.IsNullOrEmpty(myTable.Rows[0]["EXTRA_SALARY12"].ToString()) ? 0 : Convert.ToDouble(myTable.Rows[0]["EXTRA_SALARY12"]);
                objEmpPro.GrossWage = string.IsNullOrEmpty(myTable.Rows[0]["GROSS_PAY"].ToString())? 0 :Convert.ToDouble(myTable.Rows[0]["GROSS_PAY"]);
                objEmpPro.IsTORMENEXApplication = true;
                // The column list and the VALUES list are built in matching order in three parts:
                // the common columns, the customize-only block, then the six NVC figures. The two
                // customize checks must stay in step or the column and value counts will differ.
                Sql = "INSERT INTO EMP_PROS " +
                    "\r\n        ([EMP_NO],[CODE],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[INCRE_REVIEW_DATE],[NEXT_INCR_DATE],[PERCENTAMT],[SALARY_SCALE],[IS_DELETE],"
                    + "\r\n        [COMPANYCODE],[CLASSIFICATION_CODE],[CREATION_DATE],[PAY_GROUP],[LASTUPDATEDATE]";
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                       
                     Sql += "\r\n ,[SCHEME],OLD_OCCUPATION,OLD_COST_CENTRE"
                        + "\r\n ,[COMPUTED_AMT]"
                        + "\r\n ,[DEPARTMENT]"
                        + "\r\n ,[COST_CENTRE]"
                        + "\r\n ,[SECTION]"
                        + "\r\n ,[EMPLOYMENT_TYPE]"
                        + "\r\n ,[DIVISION]"
                        + "\r\n ,[AWS_DATE]"
                        + "\r\n ,[NEXT_AWS_DATE]";

                }
                Sql = Sql
                + "\r\n ,[NVC],[NVCACCUM],[NVCPERCENT],[AIPERCENT],[ANNUALINC],[NVCMAX])"
                + "\r\n  VALUES(@EMP_NO,@CODE,@PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@INCRE_REVIEW_DATE,@NEXT_INCR_DATE,@PERCENTAMT, \r\n"
                + Query.Encrypt_Audit(objEmpPro.SalarRange.Value.ToString(), dbconn.IsEncrypt) + ",\r\n"
                + " @IS_DELETE,\r\n"
                + " @COMPANYCODE,@CLASSIFICATION_CODE,@CREATION_DATE, @PAY_GROUP,@LASTUPDATEDATE";
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    
                     Sql += "\r\n ,@SCHEME,@OLD_OCCUPATION,@OLD_COST_CENTRE"
                        + "\r\n ,@COMPUTED_AMT,@DEPARTMENT,@COST_CENTRE,@SECTION,@EmploymentTYpe,@DIVISION,@AWS_DATE,@NEXT_AWS_DATE";
                }
                Sql = Sql
                + ","
                + Query.Encrypt(objEmpPro.Mvc.nvc.ToString(), dbconn.IsEncrypt) + ",\r\n"
                + Query.Encrypt(objEmpPro.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + ",\r\n"
                + Query.Encrypt(objEmpPro.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + ",\r\n"
                + Query.Encrypt(objEmpPro.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + ",\r\n"
                + Query.Encrypt(objEmpPro.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + ",\r\n"
                + Query.Encrypt(objEmpPro.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + ")";
                Sql = Sql.Replace("@", dbconn.ParamSyntax);
                // The dictionary carries the customize-only keys whether or not the SQL uses them.
                // The key EmploymentTYpe must match the spelling of its @EmploymentTYpe
                // placeholder exactly.
                paramlist = new Dictionary<string, object>
             {
                { dbconn.ParamSyntax + "EMP_NO", objEmpPro.Employee.No},
                { dbconn.ParamSyntax + "CODE", objEmpPro.Code},
                { dbconn.ParamSyntax + "PERCENTAMT", objEmpPro.Percent},
                { dbconn.ParamSyntax + "IS_DELETE", objEmpPro.Isdelete},
                { dbconn.ParamSyntax + "COMPANYCODE", objemp.Company.Code},
                { dbconn.ParamSyntax + "CLASSIFICATION_CODE", objemp.Classification.Value},
                { dbconn.ParamSyntax + "CREATION_DATE", objEmpPro.CreationDate},
                { dbconn.ParamSyntax + "PAY_GROUP", objEmpPro.Employee.PayGroup.Code},
                { dbconn.ParamSyntax + "LASTUPDATEDATE", objEmpPro.LastupdateDate},
                { dbconn.ParamSyntax + "SCHEME", objEmpPro.Scheme},
                { dbconn.ParamSyntax + "COMPUTED_AMT", objEmpPro.ComputedAmount},
                { dbconn.ParamSyntax + "DEPARTMENT", objemp.Department.Value},
                { dbconn.ParamSyntax + "COST_CENTRE", objemp.CostCenter.Value},
                { dbconn.ParamSyntax + "SECTION", objemp.Section.Value},
                { dbconn.ParamSyntax + "DIVISION", objemp.Division.Value},
                { dbconn.ParamSyntax + "OLD_COST_CENTRE", objemp.Progression.OldCostCenter},
                { dbconn.ParamSyntax + "OLD_OCCUPATION", objemp.Progression.OldOccupation},
                { dbconn.ParamSyntax + "EmploymentTYpe", objEmpPro.EmploymentType}
            };
                // Each date still equal to the default DateTime is sent as DBNull, so an unset or
                // cleared date is stored as NULL rather than as year 1.
                if (objEmpPro.ProgressionDate == new DateTime())
                {
                    paramlist.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
                }
                else
                {
                    paramlist.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", objEmpPro.ProgressionDate);
                }
                if (objEmpPro.PayeffectiveDate == new DateTime())
                {
                    paramlist.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
                }
                else
                {
                    paramlist.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", objEmpPro.PayeffectiveDate);
                }
                if (objEmpPro.NextincrementDate == new DateTime())
                {
                    paramlist.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", DBNull.Value);
                }
                else
                {
                    paramlist.Add(dbconn.ParamSyntax + "NEXT_INCR_DATE", objEmpPro.NextincrementDate);
                }
                if (objEmpPro.IncrementReviewDate == new DateTime())
                {
                    paramlist.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", DBNull.Value);
                }
                else
                {
                    paramlist.Add(dbconn.ParamSyntax + "INCRE_REVIEW_DATE", objEmpPro.IncrementReviewDate);
                }
                if (objEmpPro.AWS_DATE == new DateTime())
                {
                    paramlist.Add(dbconn.ParamSyntax + "AWS_DATE", DBNull.Value);
                }
                else
                {
                    paramlist.Add(dbconn.ParamSyntax + "AWS_DATE", objEmpPro.AWS_DATE);
                }
                if (objEmpPro.NEXT_AWS_DATE == new DateTime())
                {
                    paramlist.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", DBNull.Value);
                }
                else
                {
                    paramlist.Add(dbconn.ParamSyntax + "NEXT_AWS_DATE", objEmpPro.NEXT_AWS_DATE);
                }
                try
                {
                    // The insert runs before the EMPLOYEE update, so an error here stops the
                    // method before the employee master is changed.
                    dbconn.ExecuteNonQuery(Sql, bWithTrans, paramlist);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                // Writes the organisation fields taken from the profile employee's latest row onto
                // EmpNo's EMPLOYEE record, keeping it in line with the inserted EMP_PROS row.
                Sql = "UPDATE EMPLOYEE SET "
                    + "\r\n DEPARTMENT_CODE=@DEPARTMENT_CODE, "
                    + "\r\n COST_CENTRE_CODE=@COST_CENTRE_CODE, "
                    + "\r\n SECTION_CODE=@SECTION_CODE, "
                    + "\r\n DIVISION_CODE =@DIVISION_CODE "
                    + "\r\n WHERE EMP_NO=@EMP_NO ";
                Sql = Sql.Replace("@", dbconn.ParamSyntax);
                paramlist = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "DEPARTMENT_CODE", objemp.Department.Value},
                    { dbconn.ParamSyntax + "COST_CENTRE_CODE", objemp.CostCenter.Value},
                    { dbconn.ParamSyntax + "SECTION_CODE", objemp.Section.Value},
                    { dbconn.ParamSyntax + "DIVISION_CODE", objemp.Division.Value},
                    { dbconn.ParamSyntax + "EMP_NO", objEmpPro.Employee.No}
                };
                try
                {
                    dbconn.ExecuteNonQuery(Sql, bWithTrans, paramlist);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
       
        /// <summary>
        /// Returns the EmployeePayGroupDetails week rows for one employee, pay group and year. The
        /// transaction argument is dbconn.dbTrans rather than a caller flag, and dbconn.ErrMsg is
        /// not checked here, so callers receive only the table.
        /// </summary>
        public DataTable LOAD_EMP_PG_DETAIL(PAYGROUP_OBJ obj, ref Lorrerex.DbUtil.DbConnect dbconn)
        {
            System.Data.DataTable pgTable = new System.Data.DataTable();
            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "YEAR", obj.YEAR},
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                 { dbconn.ParamSyntax + "PAYGROUP", obj.PAY_GROUP},
            };

            string query = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP FROM EmployeePayGroupDetails " +
                          "\r\n WHERE [YEAR]=@YEAR AND EMP_NO=@EMP_NO AND PAYGROUP=@PAYGROUP";
            // The dictionary keys already carry the prefix, so converting the three @ placeholders
            // here makes the names match.
            query = query.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, ref pgTable, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return pgTable;
        }
        /// <summary>
        /// Loads EMP_CLD_TEMP rows for a pay group and year into the connection under the table
        /// name sTblName instead of returning them. On false, the connection's error text is copied
        /// into this adapter's ErrMsg.
        /// </summary>
        public bool getAllEmployeeCalendarTemp(ref Lorrerex.DbUtil.DbConnect DbConn, string sTblName, string PayGroup, string Year)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DbConn.ParamSyntax + "PAY_GROUP", PayGroup);
            paramList.Add(DbConn.ParamSyntax + "YEAR", Year);

            // The parameter prefix is written straight into the text here, so no Replace pass is
            // needed.
            string sql = "SELECT * FROM EMP_CLD_TEMP WHERE PAY_GROUP=" + DbConn.ParamSyntax + "PAY_GROUP AND YEAR =" + DbConn.ParamSyntax + "YEAR";

            bool blnFill = DbConn.OpenTable(sql, sTblName, paramList);

            if (!blnFill) ErrMsg = DbConn.ErrMsg;

            return blnFill;
        }

        /// <summary>
        /// Returns PAYGROUPMASTER rows for a pay group and year. A failed fill still returns the
        /// table, possibly empty, and leaves the connection's message in ErrMsg for the caller to
        /// inspect.
        /// </summary>
        public System.Data.DataTable GetPayGroupMasterByPayGroupAndYear(ref DbUtil.DbConnect DbConn, string PayGroup, string Year, bool bWithTrans)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "SELECT * FROM PAYGROUPMASTER WHERE [YEAR] = @YEAR AND PAYGROUP =@PAYGROUP ";
            sql = sql.Replace("@", DbConn.ParamSyntax);

            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DbConn.ParamSyntax + "PAYGROUP", PayGroup);
            paramList.Add(DbConn.ParamSyntax + "YEAR", Year);

            bool blnFill = DbConn.FillTable(sql, bWithTrans, ref dt, paramList);

            if (!blnFill) ErrMsg = DbConn.ErrMsg;

            return dt;
        }
    }
}
