/*
 * Applies one ReDesignationAndPromotion request to an employee. It stores the request, builds a
 * new career progression row from the employee's current career row and the request, inserts that
 * row, and writes the new row's ID back onto the stored request. After that it runs follow-on
 * updates through zo: leave scheme, pay group, employee master, default tables, email, user access
 * rights and audits. When zo is null on entry, the method opens it, begins a transaction, and
 * later commits and closes it. On any exception it calls TransRollback on zo and rethrows. The
 * request object is changed along the way (PRO_DATE, IS_AWS, IS_INCREMENT and others), so each
 * later step sees the adjusted values.
 */
using System;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using System.ServiceModel;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.Class.PayrollCore.SalCalc;
using Lorrerex.eSolution.Class.PayrollCore.Misc;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL,EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Handles one request end to end. obj is changed in place: PRO_DATE, IS_AWS, IS_INCREMENT,
        /// NEW_ID and PayType are overwritten, and for some request types CpfAcNo, IncomeTaxNo,
        /// IsSemiMonth and MidMonthPercent are too. Callers therefore see the adjusted values
        /// afterwards.
        /// </summary>
        public void TansferLORREVEX(ReDesignationAndPromo obj, AccessTokenDB accesstoken)
        {
            // True only when this call set up zo itself. In that case this call owns the commit
            // and the CloseDB in finally. When the caller already set zo, the caller's transaction
            // is used and left open.
            bool IsClosedConn = false;
            // Receives the identity of the inserted progression row from
            // InsertEmpProsAndReturnIdentity; that value becomes obj.NEW_ID.
            int EmpPro_Id = 0;
            try
            {
                 DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

                // The assignment inside the test records whether zo was null before OpenDB runs.
                if (IsClosedConn = zo == null)
                {
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    // TransBegin comes after the IsEncrypt setting, so every write below, from the
                    // request insert to the access-right updates, falls in one transaction.
                    zo.TransBegin();
                }

                AccessToken usertoken = AccessTokenConvert(accesstoken);

                // Repeats the IsEncrypt setting for the case where the caller supplied zo, since
                // the branch above only runs when zo was null.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                EmployeeDAL dal = new EmployeeDAL();

                ReDesignationAndPromotionDAL ReDesignationAndPromotionDAL = new ReDesignationAndPromotionDAL();
                // The request is stored first. After the progression row is inserted,
                // UpdateByEmpNo writes the new row's ID back onto it.
                ReDesignationAndPromotionDAL.Insert(obj, zo);

                EmployeeProgressionDAL empProDAL = new EmployeeProgressionDAL();
                EmployeeProgression empPro = new EmployeeProgression();
                empPro.AutoID = obj.OLD_ID;
                empPro.Employee.Esetup0.Customize_Company = accesstoken.Customize_Company;
                empPro.Customize_Company = accesstoken.Customize_Company;
                // Loads the employee's current career row by OLD_ID. Every dt.Rows[0] read below
                // assumes one row; an empty table throws at the first read, and the catch then
                // rolls back and rethrows.
                DataTable dt = empProDAL.LoadCareerDataByAutoID(empPro, zo);

                // The current row's NEW_SALARY becomes the old salary of the new row. The
                // increment read on the next line is replaced near the end by new minus old.
                empPro.Oldsalary = Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]);
                empPro.Incrementsalary = Convert.ToDouble(dt.Rows[0]["INCREMENT_AMT"]);
                empPro.Employee.Category.Value = obj.CATEGORY;
                empPro.Employee.No = obj.EMP_NO;
                empPro.Code = obj.PRO;
                empPro.Employee.EmployeeCostCentre[0].CostCentre.Value = obj.CST;
                empPro.Employee.Division.Value = obj.DIV;
                empPro.Employee.Section.Value = obj.SEC;
                empPro.Newslary = Convert.ToDouble(obj.NEW_SAL);
                // Both dates keep the request's original PRO_DATE. DateTime is a value type, so
                // the later reassignments of obj.PRO_DATE for P, R and D do not reach these two
                // fields.
                empPro.ProgressionDate = obj.PRO_DATE;
                empPro.PayeffectiveDate = obj.PRO_DATE;
                empPro.ComputedAmount = obj.COMPUTE;
                // Increment and AWS dates default to the current row's values. The P, R and D
                // block recomputes them and may later restore these same stored values.
                empPro.NextincrementDate = ReturnDate(dt.Rows[0]["NEXT_INCR_DATE"]);
                empPro.IncrementReviewDate = ReturnDate(dt.Rows[0]["INCRE_REVIEW_DATE"]);
                empPro.AWS_DATE = ReturnDate(dt.Rows[0]["AWS_DATE"]);
                empPro.NEXT_AWS_DATE = ReturnDate(dt.Rows[0]["NEXT_AWS_DATE"]);

                empPro.LastAwsDate = ReturnDate(dt.Rows[0]["LAST_AWS_DATE"]);

                // Department, occupation, job grade, employment type, work group and scheme start
                // as the current stored values; only the request types handled below replace them.
                empPro.Employee.Department.Value = dt.Rows[0]["DEPARTMENT"].ToString();

                empPro.Employee.Occupation.Value = dt.Rows[0]["OCCUPATION"].ToString();
                empPro.Employee.JobGrade.Value = dt.Rows[0]["JOBGRADE"].ToString();
                empPro.EmploymentType = dt.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                empPro.WorkGroup = dt.Rows[0]["WORKGROUP"].ToString();
                empPro.Scheme = dt.Rows[0]["SCHEME"].ToString();

                // Trimmed employment type as stored before this change. Many rules below test it
                // instead of obj.EMP_TYPE, which comes from the request, so the two can lead to
                // different results when they differ.
                string preEmploymentType = dt.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();

                bool isChangeDept = false;

                // For T and C, any difference between the stored (trimmed) cost centre, division
                // or section and the request's untrimmed values sets isChangeDept, which feeds the
                // condition before UpdateTransferLORREVEX.
                if (obj.PROMO_TYPE == "T" || obj.PROMO_TYPE == "C")
                {
                    if (dt.Rows[0]["COST_CENTRE"].ToString().Trim() != obj.CST)
                        isChangeDept = true;
                    if (dt.Rows[0]["DIVISION"].ToString().Trim() != obj.DIV)
                        isChangeDept = true;
                    if (dt.Rows[0]["SECTION"].ToString().Trim() != obj.SEC)
                        isChangeDept = true;
                }

                if (obj.PROMO_TYPE == "T")
                {
                    empPro.Employee.Department.Value = obj.DEP;
                }

                // C takes the work group and scheme from the request, while T only replaces the
                // department above.
                if (obj.PROMO_TYPE == "C")
                {
                    empPro.WorkGroup = obj.WORKGROUP;
                    empPro.Scheme = obj.SCHEME;
                }

                // Old occupation and cost centre are stored on the new row from the current row,
                // before any branch below replaces the new values.
                empPro.OldOccupation = dt.Rows[0]["OCCUPATION"].ToString();
                empPro.OldCostCenter = dt.Rows[0]["COST_CENTRE"].ToString();

                // Captured before the P, R and D block moves obj.PRO_DATE, so the AWS rules and
                // the 202104 cut-offs below use the date as requested. The cut-off joins the year
                // and the zero-padded month: 2021-05-20 gives 202105, which is at least 202104.
                var day = obj.PRO_DATE.Day;
                var month = obj.PRO_DATE.Month;
                var year = obj.PRO_DATE.Year;


                // Only P records a progression type on the row.
                if (obj.PROMO_TYPE == "P")
                {
                    empPro.ProgressionType = obj.PROMO_TYPE;
                }

                // P, R and D share one rule block that sets dates and the IS_AWS and IS_INCREMENT
                // flags. Rules run in order and later assignments overwrite earlier ones, so
                // moving a rule changes results.
                if (obj.PROMO_TYPE == "P" || obj.PROMO_TYPE == "R" || obj.PROMO_TYPE == "D")
                {
                    // Code lists matched against obj.NEW_EMP_TYPE by the date rules. Contains on a
                    // string array compares exactly and case-sensitively, so an untrimmed or
                    // lower-case code falls through to later branches.
                    string[] PreEmpTypeHRFM_HRGE = { "HRFM", "HRGE" };
                    string[] PreEmpTypeMR = { "MRGE", "MRRT", "MRPE" };
                    string[] PreEmpTypeMRGE_MRRT = { "MRGE", "MRRT" };
                    string[] PreEmpTypeHRRT_HRNC_HRFM_HRGE = { "HRRT", "HRNC", "HRFM", "HRGE" };
                    string[] PreEmpTypeHRRT_HRNC = { "HRRT", "HRNC" };

                    string[] NewEmpTypeHRRT_HRNC_HRFM_HRGE = { "HRRT", "HRNC", "HRFM", "HRGE" };
                    string[] NewEmpTypeHRRT_HRNC = { "HRRT", "HRNC" };
                    string[] NewEmpTypeHRCO_HRRT_HRNC_HRFM_HRGE_MRRT = { "HRCO", "HRFM", "MRGE", "HRGE", "HRRT", "HRNC" };

                    // Starts at DateTime's default, 0001-01-01, which is also the value the code
                    // writes wherever it clears a date below.
                    DateTime nextIncrementDate = new DateTime();

                    // For P, R and D the work group always comes from the request.
                    empPro.WorkGroup = obj.WORKGROUP;
                    // These type and work-group pairs follow a 1 July cycle, and in both branches
                    // obj.PRO_DATE becomes 1 July of the same year. For example, 2021-09-10 gives
                    // PRO_DATE 2021-07-01 and a next increment of 2022-07-01, while 2021-03-10
                    // gives 2021-07-01 for both.
                    if ((PreEmpTypeHRFM_HRGE.Contains(obj.NEW_EMP_TYPE) && obj.WORKGROUP == "HL") || (PreEmpTypeMR.Contains(obj.NEW_EMP_TYPE) && obj.WORKGROUP == "ML")
                        || (PreEmpTypeMRGE_MRRT.Contains(obj.NEW_EMP_TYPE) && obj.WORKGROUP == "MF") || (PreEmpTypeHRRT_HRNC_HRFM_HRGE.Contains(obj.NEW_EMP_TYPE) && obj.WORKGROUP == "HF")
                        || (PreEmpTypeHRRT_HRNC.Contains(obj.NEW_EMP_TYPE) && (obj.WORKGROUP == "HLR" || obj.WORKGROUP == "HFR")))
                    {
                        if (obj.PRO_DATE.Month > 6)
                        {
                            obj.PRO_DATE = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-07-01");
                            nextIncrementDate = obj.PRO_DATE.AddYears(1);
                        }
                        else
                        {
                            obj.PRO_DATE = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-07-01");
                            nextIncrementDate = obj.PRO_DATE;
                        }
                    }
                    else if (PreEmpTypeHRRT_HRNC.Contains(obj.NEW_EMP_TYPE) && obj.WORKGROUP == "HL" && obj.SCHEME == "L")
                    {
                        if (obj.PRO_DATE.Month > 2)
                        {
                            obj.PRO_DATE = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-03-01");
                            nextIncrementDate = obj.PRO_DATE.AddYears(1);
                        }
                        else
                        {
                            obj.PRO_DATE = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-03-01");
                            nextIncrementDate = obj.PRO_DATE;
                        }
                    }
                    else if (NewEmpTypeHRCO_HRRT_HRNC_HRFM_HRGE_MRRT.Contains(obj.NEW_EMP_TYPE))
                    {
                        if (obj.PRO_DATE.Day > 15)
                        {
                            obj.PRO_DATE = obj.PRO_DATE.AddYears(1);
                            nextIncrementDate = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-" + obj.PRO_DATE.Month.ToString().PadLeft(2,'0') + "-16");

                        }
                        else
                        {
                            obj.PRO_DATE = obj.PRO_DATE.AddYears(1);
                            nextIncrementDate = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-" + obj.PRO_DATE.Month.ToString().PadLeft(2, '0') + "-01");
                        }
                    }
                    else
                    {
                        // && binds tighter than ||, so MRRT always takes this path while MRPE
                        // takes it only from year-month 202104 on. The dates then follow the same
                        // 16th-or-1st rule as the branch above.
                        if (obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "MRPE" && Convert.ToInt32(year.ToString() + month.ToString().PadLeft(2, '0')) >= 202104 )
                        {
                            if (obj.PRO_DATE.Day > 15)
                            {
                                obj.PRO_DATE = obj.PRO_DATE.AddYears(1);
                                nextIncrementDate = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-" + obj.PRO_DATE.Month.ToString().PadLeft(2, '0') + "-16");

                            }
                            else
                            {
                                obj.PRO_DATE = obj.PRO_DATE.AddYears(1);
                                nextIncrementDate = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-" + obj.PRO_DATE.Month.ToString().PadLeft(2, '0') + "-01");
                            }
                        }
                        else
                        {
                            // Remaining types use 1 March. After February, PRO_DATE moves one year
                            // on with its day kept and the next increment is 1 March of that new
                            // year (2021-05-20 gives 2022-05-20 and 2022-03-01). In January or
                            // February both become 1 March of the same year.
                            if (obj.PRO_DATE.Month > 2)
                            {
                                obj.PRO_DATE = obj.PRO_DATE.AddYears(1);
                                nextIncrementDate = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-03-01");
                            }
                            else
                            {
                                obj.PRO_DATE = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-03-01");
                                nextIncrementDate = obj.PRO_DATE;
                            }
                        }
                    }

                    // SATM, HRIC and HRCA get no next increment date, whichever branch ran above.
                    if (obj.NEW_EMP_TYPE == "SATM" || obj.NEW_EMP_TYPE == "HRIC" || obj.NEW_EMP_TYPE == "HRCA")
                        nextIncrementDate = new DateTime();

                    // IncrementReviewDate and AWS_DATE take the adjusted PRO_DATE, unlike
                    // ProgressionDate and PayeffectiveDate, which keep the requested one.
                    empPro.IncrementReviewDate = obj.PRO_DATE;
                    empPro.NextincrementDate = nextIncrementDate;
                    // Occupation, job grade, employment type and the AWS flag come from the
                    // request for P, R and D.
                    empPro.Employee.Occupation.Value = obj.OCU;
                    empPro.Employee.JobGrade.Value = obj.JOB;
                    empPro.EmploymentType = obj.NEW_EMP_TYPE;
                    empPro.IS_AWS = obj.IS_AWS;
                    empPro.AWS_DATE = obj.PRO_DATE;

                    // Next AWS date uses the requested day, month and year. For HRRT, HRCO, HRNC,
                    // HRIC and MRRT with occupation M-TITE, a day after the 15th gives the 1st
                    // plus 12 months (2021-05-20 gives 2022-05-01); otherwise it is the 16th plus
                    // 11 months (2021-05-10 gives 2022-04-16), and HRIC adds 6 or 5 months
                    // instead. Other types use 16 December of the adjusted PRO_DATE's year.
                    DateTime Next_AWS_Date = new DateTime();
                    if (obj.NEW_EMP_TYPE == "HRRT" || obj.NEW_EMP_TYPE == "HRCO" || obj.NEW_EMP_TYPE == "HRNC" || obj.NEW_EMP_TYPE == "HRIC" || (obj.NEW_EMP_TYPE == "MRRT" && empPro.Employee.Occupation.Value.Trim() == "M-TITE"))
                    {
                        if (day > 15)
                        {
                            Next_AWS_Date = Convert.ToDateTime(year.ToString() + "-" + month.ToString() + "-01");

                            if (obj.NEW_EMP_TYPE == "HRIC")
                                Next_AWS_Date = Next_AWS_Date.AddMonths(6);
                            else
                                Next_AWS_Date = Next_AWS_Date.AddMonths(12);

                        }
                        else
                        {
                            Next_AWS_Date = Convert.ToDateTime(year.ToString() + "-" + month.ToString() + "-16");

                            if (obj.NEW_EMP_TYPE == "HRIC") 
                                Next_AWS_Date = Next_AWS_Date.AddMonths(5);
                            else 
                                Next_AWS_Date = Next_AWS_Date.AddMonths(11);
                        }
                    }
                    else
                        Next_AWS_Date = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-12-16");

                    // HRGE and MRGE from 202104 on get no next AWS date, and MRRT keeps one only
                    // in work group ML.
                    if ((obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE") && Convert.ToInt32(year.ToString() + month.ToString().PadLeft(2, '0')) >= 202104)
                                empPro.NEXT_AWS_DATE = new DateTime();
                    else if(obj.NEW_EMP_TYPE == "MRRT")
                    {
                        if(obj.WORKGROUP == "ML")
                            empPro.NEXT_AWS_DATE = Next_AWS_Date;
                        else
                            empPro.NEXT_AWS_DATE = new DateTime();
                    }
                    else
                        empPro.NEXT_AWS_DATE = Next_AWS_Date;

                    // Because of the outer parentheses, the six type pairs apply only to R, but
                    // HRGE to MRGE and MRGE to HRGE set the flag for P, R and D alike. No rule in
                    // this block sets IS_INCREMENT to anything but Y, so a Y sent with the request
                    // is never undone.
                    if (
                        (obj.PROMO_TYPE == "R" &&
                        (
                        (obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "MRPO" || obj.NEW_EMP_TYPE == "MRPE") &&
                        (obj.EMP_TYPE == "MRRT" || obj.EMP_TYPE == "MRPO" || obj.EMP_TYPE == "MRPE")
                        ) ||
                         ((obj.EMP_TYPE == "HRGE" || obj.EMP_TYPE == "MRGE")
                        && (obj.NEW_EMP_TYPE == "HRFM" || obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE")) ||
                        ((obj.EMP_TYPE == "HRFM")
                        && (obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE")) ||
                        ((obj.EMP_TYPE == "HRRT")
                        && (obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE")) ||
                        ((obj.EMP_TYPE == "MRRT")
                        && (obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE")) ||
                        ((obj.EMP_TYPE == "MRPE" || obj.EMP_TYPE == "MRPO")
                        && (obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE"))
                        ) ||
                        (obj.EMP_TYPE == "HRGE" && obj.NEW_EMP_TYPE == "MRGE")
                        || (obj.EMP_TYPE == "MRGE" && obj.NEW_EMP_TYPE == "HRGE")
                        )
                    {
                        obj.IS_INCREMENT = "Y";
                    }
                    else if (
                        (obj.PROMO_TYPE == "R") &&
                        (
                        ((obj.EMP_TYPE == "HRRT" || obj.EMP_TYPE == "MRRT" || obj.EMP_TYPE == "MRPO" || obj.EMP_TYPE == "MRPE") &&
                        (obj.NEW_EMP_TYPE == "MRPE" || obj.NEW_EMP_TYPE == "MRPO" || obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "HRRT")) ||
                        ((obj.EMP_TYPE == "HRFM") && (obj.NEW_EMP_TYPE == "HRFM")) ||
                        ((obj.EMP_TYPE == "HRRT") && (obj.NEW_EMP_TYPE == "MRRT"))
                        )
                        )
                    {
                        obj.IS_INCREMENT = "Y";
                    }

                    // An R change from HRRT to HRCO turns on both increment and AWS.
                    if (obj.PROMO_TYPE == "R" && obj.EMP_TYPE == "HRRT" && obj.NEW_EMP_TYPE == "HRCO")
                    {
                        obj.IS_INCREMENT = "Y";
                        obj.IS_AWS = "Y";
                    }

                    // An R change from HRCO to HRCO has no AWS; IS_INCREMENT for the same pair is
                    // set a few rules further down.
                    if (obj.PROMO_TYPE == "R" && obj.EMP_TYPE == "HRCO" && obj.NEW_EMP_TYPE == "HRCO")
                    {
                        obj.IS_AWS = "N";
                    }

                    // An HRNC target has no AWS for P or R, and no later rule for P or R sets it
                    // back to Y for this target.
                    if ((obj.PROMO_TYPE == "P" || obj.PROMO_TYPE == "R") && obj.NEW_EMP_TYPE == "HRNC")
                    {
                        obj.IS_AWS = "N";
                    }

                    // P rules that turn AWS on, keyed on the request's EMP_TYPE and the new type.
                    if (obj.PROMO_TYPE == "P" && obj.EMP_TYPE == "HRCO" && obj.NEW_EMP_TYPE == "HRFM")
                    {
                        obj.IS_AWS = "Y";
                    }

                    if (obj.PROMO_TYPE == "P" && (obj.EMP_TYPE == "HRNC" || obj.EMP_TYPE == "HRCO") && obj.NEW_EMP_TYPE == "MRPE")
                        obj.IS_AWS = "Y";

                    if (obj.PROMO_TYPE == "P" && obj.EMP_TYPE == "HRCO" && (obj.NEW_EMP_TYPE == "HRRT" || obj.NEW_EMP_TYPE == "HRGE"))
                        obj.IS_AWS = "Y";

                    if (obj.PROMO_TYPE == "P" && obj.EMP_TYPE == "HRNC" && (obj.NEW_EMP_TYPE == "HRFM" || obj.NEW_EMP_TYPE == "HRRT" || obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "MRGE" || obj.NEW_EMP_TYPE == "HRGE"))
                        obj.IS_AWS = "Y";

                    if (obj.PROMO_TYPE == "P" && obj.EMP_TYPE == "MRPE" && (obj.NEW_EMP_TYPE == "HRRT" || obj.NEW_EMP_TYPE == "HRFM"))
                        obj.IS_AWS = "Y";

                    if (obj.PROMO_TYPE == "P" && obj.EMP_TYPE == "HRCO" && obj.NEW_EMP_TYPE == "MRGE")
                        obj.IS_AWS = "Y";

                    if (obj.PROMO_TYPE == "R" && obj.EMP_TYPE == "HRCO" && obj.NEW_EMP_TYPE == "HRCO")
                    {
                        obj.IS_INCREMENT = "Y";
                    }

                    // R pairs between the HRCO/HRNC group and the MRRT/MRPE/MRPO group switch the
                    // increment on in either direction, as do same-type HRCO and HRNC changes.
                    if (obj.PROMO_TYPE == "R")
                    {
                        if (obj.EMP_TYPE == "HRCO" && obj.NEW_EMP_TYPE == "HRCO" || obj.EMP_TYPE == "HRNC" && obj.NEW_EMP_TYPE == "HRNC")
                            obj.IS_INCREMENT = "Y";

                        if ((obj.EMP_TYPE == "HRCO" || obj.EMP_TYPE == "HRNC") && (obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "MRPE" || obj.NEW_EMP_TYPE == "MRPO"))
                            obj.IS_INCREMENT = "Y";

                        if ((obj.EMP_TYPE == "MRRT" && obj.NEW_EMP_TYPE == "HRCO") || ((obj.EMP_TYPE == "MRPE" || obj.EMP_TYPE == "MRPO") && obj.NEW_EMP_TYPE == "HRCO"))
                            obj.IS_INCREMENT = "Y";

                        if ((obj.EMP_TYPE == "MRRT" && obj.NEW_EMP_TYPE == "HRNC") || ((obj.EMP_TYPE == "MRPE" || obj.EMP_TYPE == "MRPO") && obj.NEW_EMP_TYPE == "HRNC"))
                            obj.IS_INCREMENT = "Y";

                        // These AWS rules compare preEmploymentType, the stored type, rather than
                        // obj.EMP_TYPE, so they follow the database when the two differ.
                        if (preEmploymentType == "HRCO" && (obj.NEW_EMP_TYPE == "HRRT" || obj.NEW_EMP_TYPE == "MRRT"))
                            obj.IS_AWS = "Y";

                        if ((preEmploymentType == "HRNC" && (obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "MRPE")) || (preEmploymentType == "HRNC" && (obj.NEW_EMP_TYPE == "MRPE")))
                            obj.IS_AWS = "Y";

                        if (preEmploymentType == "HRNC" && (obj.NEW_EMP_TYPE == "HRRT"))
                            obj.IS_AWS = "Y";
                    }

                    // D rules, all keyed on the stored type; when several match, the last
                    // assignment of each flag wins.
                    if (obj.PROMO_TYPE == "D")
                    {
                        if (preEmploymentType == "HRCO" && obj.NEW_EMP_TYPE == "HRRT")
                        {
                            obj.IS_AWS = "Y";
                            obj.IS_INCREMENT = "Y";
                        }

                        if ((preEmploymentType == "HRNC" || preEmploymentType == "HRCO") && obj.NEW_EMP_TYPE == "HRNC")
                        {
                            obj.IS_AWS = "N";
                            obj.IS_INCREMENT = "Y";
                        }

                        if ((preEmploymentType == "HRCO") && obj.NEW_EMP_TYPE == "HRCO")
                        {
                            obj.IS_AWS = "N";
                            obj.IS_INCREMENT = "Y";
                        }

                        if (preEmploymentType == "MRPE" && (obj.NEW_EMP_TYPE == "HRNC" || obj.NEW_EMP_TYPE == "HRCO"))
                        {
                            obj.IS_AWS = "Y";
                            obj.IS_INCREMENT = "Y";
                        }

                        if ((preEmploymentType == "MRRT" || preEmploymentType == "HRRT") && obj.NEW_EMP_TYPE == "HRCO")
                        {
                            obj.IS_AWS = "Y";
                            obj.IS_INCREMENT = "Y";
                        }

                        if (preEmploymentType == "MRPE" && obj.NEW_EMP_TYPE == "HRRT")
                        {
                            obj.IS_AWS = "Y";
                            obj.IS_INCREMENT = "Y";
                        }

                        if (preEmploymentType == "HRGE" && (obj.NEW_EMP_TYPE == "HRRT" || obj.NEW_EMP_TYPE == "HRNC" || obj.NEW_EMP_TYPE == "HRCO"))
                        {
                            obj.IS_AWS = "Y";
                            obj.IS_INCREMENT = "Y";
                        }

                        if (preEmploymentType == "MRGE" && (obj.NEW_EMP_TYPE == "MRRT" || obj.NEW_EMP_TYPE == "MRPE"))
                        {
                            obj.IS_AWS = "N";
                            obj.IS_INCREMENT = "Y";
                        }

                        // Any D from HRGE or MRGE increments, whatever the new type.
                        if (preEmploymentType == "MRGE" || preEmploymentType == "HRGE")
                            obj.IS_INCREMENT = "Y";

                        if (preEmploymentType == "HRFM" && obj.NEW_EMP_TYPE == "HRNC")
                            obj.IS_INCREMENT = "Y";

                        if (preEmploymentType == "HRFM" && obj.NEW_EMP_TYPE == "HRCO")
                            obj.IS_INCREMENT = "Y";

                        if (preEmploymentType == "HRFM" && obj.NEW_EMP_TYPE == "MRRT")
                            obj.IS_INCREMENT = "Y";

                        // D to MRRT from these stored types clears AWS, though the ML work-group
                        // rule below can set it again.
                        if ((preEmploymentType == "SATM" || preEmploymentType == "SAEE" || preEmploymentType == "HRFM" || preEmploymentType == "MRGE" || preEmploymentType == "HRGE" || preEmploymentType == "MRRT") && obj.NEW_EMP_TYPE == "MRRT")
                        {
                            obj.IS_AWS = "N";
                        }
                    }

                    // Runs after all P, R and D rules, so these types end without AWS, including
                    // pairs set to Y above, unless one of the two rules after it applies.
                    if (preEmploymentType == "HRGE" || preEmploymentType == "MRGE" || obj.NEW_EMP_TYPE == "HRGE")
                    {
                        obj.IS_AWS = "N";
                    }

                    // MRRT in work group ML always gets AWS, overriding every rule above except
                    // the SATM to SAEE case.
                    if (obj.NEW_EMP_TYPE == "MRRT" && obj.WORKGROUP == "ML")
                    {
                        obj.IS_AWS = "Y";
                    }

                    // A P change from SATM to SAEE sets both flags and recomputes all four dates
                    // from anchors in the adjusted PRO_DATE's year: the increment anchor is 1
                    // March and the AWS anchor is 16 December, with the years before and after
                    // kept for comparison.
                    if (obj.PROMO_TYPE == "P" && obj.EMP_TYPE == "SATM" && obj.NEW_EMP_TYPE == "SAEE")
                    {
                        obj.IS_INCREMENT = "Y";
                        obj.IS_AWS = "Y";


                        DateTime dtIncrementReview = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-03-01");
                        DateTime dtNextAWSDate = Convert.ToDateTime(obj.PRO_DATE.Year.ToString() + "-12-16");

                        DateTime dtIncrementReviewLast = dtIncrementReview.AddYears(-1);
                        DateTime dtAWSDateLast = dtNextAWSDate.AddYears(-1);

                        DateTime dtIncrementReviewNext = dtIncrementReview.AddYears(1);
                        DateTime dtAWSDateNext = dtNextAWSDate.AddYears(1);

                        DateTime hireDate = obj.HIRED_DATE;
                        // The employee's latest progression date, when one exists, replaces the
                        // request's hire date as the start of the current increment period.
                        DataTable dtProg = empProDAL.LoadLatestRecordByBonusCareerID(obj.EMP_NO, zo);

                        if (dtProg != null && dtProg.Rows.Count > 0)
                            hireDate = Convert.ToDateTime(dtProg.Rows[0]["PROGRESSION_DATE"]);

                        // Worked example with adjusted PRO_DATE 2022-05-20: the anchor is
                        // 2022-03-01, so the second branch runs. A start of 2022-04-01 becomes
                        // IncrementReviewDate, an earlier start gives 2022-03-01, and the next
                        // increment is 2023-03-01 either way.
                        if (obj.PRO_DATE < dtIncrementReview)
                        {
                            if (hireDate >= dtIncrementReviewLast)
                            {
                                empPro.IncrementReviewDate = hireDate;
                                empPro.NextincrementDate = dtIncrementReview;
                            } else
                            {
                                empPro.IncrementReviewDate = dtIncrementReviewLast;
                                empPro.NextincrementDate = dtIncrementReview;
                            }
                        }
                        else if (obj.PRO_DATE >= dtIncrementReview)
                        {
                            if (hireDate >= dtIncrementReview)
                            {
                                empPro.IncrementReviewDate = hireDate;
                                empPro.NextincrementDate = dtIncrementReviewNext;
                            } else
                            {
                                empPro.IncrementReviewDate = dtIncrementReview;
                                empPro.NextincrementDate = dtIncrementReviewNext;
                            }
                        }

                        // AWS_DATE is the adjusted PRO_DATE. NEXT_AWS_DATE is 16 December of that
                        // year, or of the next year when PRO_DATE is on or after it; for example,
                        // 2022-05-20 gives 2022-12-16.
                        if (obj.PRO_DATE < dtNextAWSDate)
                        {
                            empPro.AWS_DATE = obj.PRO_DATE;
                            empPro.NEXT_AWS_DATE = dtNextAWSDate;
                        }
                        else if (obj.PRO_DATE >= dtNextAWSDate)
                        {
                            empPro.AWS_DATE = obj.PRO_DATE;
                            empPro.NEXT_AWS_DATE = dtAWSDateNext;
                        }
                    }

                    //check new emp type
                    if (obj.IS_AWS != "Y" )
                    {
                        // Without AWS, MRRT to HRRT or HRFM keeps the newly computed AWS dates and
                        // MRRT to HRNC clears the next AWS date. Every other pair falls back to
                        // the current row's stored AWS dates.
                        if ((preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "HRRT") || (preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "HRFM"))
                        //AWS will be updated
                        {
                            
                        }
                        else if (preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "HRNC")
                        {
                            empPro.NEXT_AWS_DATE = new DateTime();
                        }
                        else
                        {
                            //maintain current value
                            empPro.AWS_DATE = ReturnDate(dt.Rows[0]["AWS_DATE"]);
                            empPro.NEXT_AWS_DATE = ReturnDate(dt.Rows[0]["NEXT_AWS_DATE"]);
                        }
                    }
                    else if (obj.IS_AWS == "Y")
                    {
                        // With AWS, an MRRT to MRRT change keeps the stored AWS date but the newly
                        // computed next AWS date.
                        if (preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "MRRT")
                        {
                            empPro.AWS_DATE = ReturnDate(dt.Rows[0]["AWS_DATE"]);
                        }
                    }
                        
                    // Without an increment, both increment dates go back to the current row's
                    // values, discarding the branch results above.
                    if (obj.IS_INCREMENT != "Y")
                    {
                        empPro.NextincrementDate = ReturnDate(dt.Rows[0]["NEXT_INCR_DATE"]);
                        empPro.IncrementReviewDate = ReturnDate(dt.Rows[0]["INCRE_REVIEW_DATE"]);
                    }

                    // The cut-off clears both AWS dates for HRGE and MRGE from 202104 on. It runs
                    // after the restores above, so it wins over them.
                    if ((obj.NEW_EMP_TYPE == "HRGE" || obj.NEW_EMP_TYPE == "MRGE") && (Convert.ToInt32(year.ToString() + month.ToString().PadLeft(2, '0')) >= 202104))
                    {
                        empPro.AWS_DATE = new DateTime(); ;
                        empPro.NEXT_AWS_DATE = new DateTime(); ;
                    }

                    // These clears also run after the restores, so a stored next AWS date cannot
                    // survive for SATM, HRCA, HRNC, or MRRT outside work group ML.
                    if (obj.NEW_EMP_TYPE == "SATM" || obj.NEW_EMP_TYPE == "HRCA" || obj.NEW_EMP_TYPE == "HRNC")
                        empPro.NEXT_AWS_DATE = new DateTime();

                    if (obj.NEW_EMP_TYPE == "MRRT" && obj.WORKGROUP != "ML")
                        empPro.NEXT_AWS_DATE = new DateTime();

                    empPro.PerformanceBonus = obj.PB_BONUS;

                    //App Remark/Reason
                    string empPromoted = "";
                    // Label for the reason text; within this block every request is P, R or D, so
                    // one of the three always applies.
                    if (obj.PROMO_TYPE == "P")
                        empPromoted = "Promotion";
                    if (obj.PROMO_TYPE == "R")
                        empPromoted = "Re-designation";
                    if (obj.PROMO_TYPE == "D")
                        empPromoted = "Demotion";

                    // When the type is unchanged, the reason names the old and new occupations;
                    // otherwise it names the old and new types. A positive bonus is appended with
                    // {0:n2}, so under en-US a bonus of 1234.5 on a promotion from GEL to FA reads
                    // Promotion from GEL to FA. PB:.[ 1,234.50 ].
                    if (obj.EMP_TYPE == obj.NEW_EMP_TYPE)
                        empPro.Reason = empPromoted + " from " + (dt.Rows[0]["OCCUPATION"].ToString().Trim()) + " to " + obj.OCU + "." + (empPro.PerformanceBonus > 0 ? " PB:.[ " + String.Format("{0:n2}", empPro.PerformanceBonus) + " ]" : "");
                    else
                        empPro.Reason = empPromoted + " from " + obj.EMP_TYPE + " to " + obj.NEW_EMP_TYPE + ". " + (empPro.PerformanceBonus > 0 ? " PB:.[ " + String.Format("{0:n2}", empPro.PerformanceBonus) + " ]" : "");

                    //New Rule, Must Not Have AWS (26-06-2017)
                    if (obj.PROMO_TYPE == "P")
                    {
                        // These P clears are the last word on the next AWS date, applying even
                        // when earlier steps computed or restored one.
                        if (preEmploymentType == "HRCO" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRNC" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if ((preEmploymentType == "HRRT" || preEmploymentType == "MRRT" || preEmploymentType == "MRPE") && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRNC" && (obj.NEW_EMP_TYPE == "HRCO" || obj.NEW_EMP_TYPE == "HRNC"))
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if ((preEmploymentType == "HRNC" || preEmploymentType == "HRCO") && obj.NEW_EMP_TYPE == "SATM")
                            empPro.NEXT_AWS_DATE = new DateTime();

                    }
                    else if (obj.PROMO_TYPE == "R")
                    {
                        // R pairs are cleared the same way. The last six also test the request's
                        // occupation codes, OLD_OCU and OCU, exactly as given.
                        if (preEmploymentType == "HRRT" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRNC" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "MRPE" && (obj.NEW_EMP_TYPE == "HRCO" || obj.NEW_EMP_TYPE == "HRNC"))
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "HRNC" && obj.OCU == "FA")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "MRRT" && obj.NEW_EMP_TYPE == "HRNC" && obj.OCU == "CRL")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRNC" && obj.NEW_EMP_TYPE == "HRNC" && obj.OLD_OCU == "CCRW" && obj.OCU == "CREW")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRCO" && obj.NEW_EMP_TYPE == "HRCO" && obj.OLD_OCU == "CCRW" && obj.OCU == "CREW")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRRT" && obj.NEW_EMP_TYPE == "HRNC" && obj.OLD_OCU == "GEL" && obj.OCU == "FA")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRRT" && obj.NEW_EMP_TYPE == "HRCO" && obj.OLD_OCU == "GEL" && obj.OCU == "FA")
                            empPro.NEXT_AWS_DATE = new DateTime();

                    }
                    else if (obj.PROMO_TYPE == "D")
                    {
                        // D pairs are cleared the same way, as the final step of the block.
                        if ((preEmploymentType == "HRNC" || preEmploymentType == "HRCO" || preEmploymentType == "MRPE") && obj.NEW_EMP_TYPE == "HRNC")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "MRPE" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if ((preEmploymentType == "MRRT" || preEmploymentType == "HRRT") && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if ((preEmploymentType == "HRGE" || preEmploymentType == "MRGE") && (obj.NEW_EMP_TYPE == "HRNC" || obj.NEW_EMP_TYPE == "HRCO"))
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRFM" && obj.NEW_EMP_TYPE == "HRNC")
                            empPro.NEXT_AWS_DATE = new DateTime();

                        if (preEmploymentType == "HRFM" && obj.NEW_EMP_TYPE == "HRCO")
                            empPro.NEXT_AWS_DATE = new DateTime();

                    }
                }

                // The increment is recomputed from the two salaries and replaces the stored
                // INCREMENT_AMT read earlier; for example, 3200 new minus 3000 old gives 200, and
                // a lower new salary gives a negative amount.
                empPro.Incrementsalary = empPro.Newslary - empPro.Oldsalary;
                empPro.CreationDate = DateTime.Now;
                empPro.LastupdateDate = DateTime.Now;
                // Salary scale, classification, company and salary type carry over from the
                // current row. The grade comes from the request, and the pay group code is fixed
                // to STD.
                empPro.Employee.SalaryRange = dt.Rows[0]["SALARY_SCALE"].ToString();
                empPro.Employee.Grade.Value = obj.APP_GRADE;
                empPro.Employee.Classification.Value = dt.Rows[0]["CLASSIFICATION_CODE"].ToString();
                empPro.Employee.Company.Code = dt.Rows[0]["COMPANYCODE"].ToString().Trim();
                empPro.SalaryType.Value = dt.Rows[0]["SALTYPE"].ToString();
                empPro.Percent = 100;
                empPro.Isdelete = "0";
                empPro.Employee.PayGroup.Code = "STD";
                // Empty or null columns read as 0, since DBNull's ToString gives an empty string;
                // any other text must parse as a number or the call throws.
                empPro.Mvc.nvc = string.IsNullOrEmpty(dt.Rows[0]["NVC"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVC"]);
                empPro.Mvc.nvcaccum = string.IsNullOrEmpty(dt.Rows[0]["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCACCUM"]);
                empPro.Mvc.nvcpercent = string.IsNullOrEmpty(dt.Rows[0]["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCPERCENT"]);
                empPro.Mvc.annualIncPer = string.IsNullOrEmpty(dt.Rows[0]["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["AIPERCENT"]);
                empPro.Mvc.annualAmt = string.IsNullOrEmpty(dt.Rows[0]["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["ANNUALINC"]);
                empPro.Mvc.nvcmax = string.IsNullOrEmpty(dt.Rows[0]["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCMAX"]);

                // Status_update takes the current row's creation date. Without one it uses
                // PayeffectiveDate, which is the date as originally requested.
                if (string.IsNullOrEmpty(dt.Rows[0]["CREATION_DATE"].ToString()))
                {
                    empPro.Status_update = empPro.PayeffectiveDate;
                }
                else
                {
                    empPro.Status_update = !string.IsNullOrEmpty(dt.Rows[0]["CREATION_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[0]["CREATION_DATE"]) : new DateTime();
                }

                // Allowances and gross wage start at zero on the new row.
                empPro.Allow1 = 0;
                empPro.Allow2 = 0;
                empPro.Allow3 = 0;
                empPro.Allow4 = 0;
                empPro.Allow5 = 0;
                empPro.Allow6 = 0;
                empPro.Allow7 = 0;
                empPro.Allow8 = 0;
                empPro.Allow9 = 0;
                empPro.Allow10 = 0;
                empPro.Allow11 = 0;
                empPro.Allow12 = 0;
                empPro.GrossWage = 0;

                empPro.IsTORMENEXApplication = true;

                // The insert returns the new identity through ref. That identity is written onto
                // obj and then onto the stored request, so this must follow the request insert at
                // the top.
                empProDAL.InsertEmpProsAndReturnIdentity(ref EmpPro_Id, empPro, zo);
                obj.NEW_ID = EmpPro_Id;
                ReDesignationAndPromotionDAL.UpdateByEmpNo(obj, zo);

                // Pay type is derived from the final new employment type and occupation.
                obj.PayType = GetPayTypeByEmploymentType(obj.NEW_EMP_TYPE, obj.OCU);

                // For C, the fund account is looked up only when the trimmed IC starts with S or
                // T; otherwise it stays blank. The IC also becomes the income tax number.
                if (obj.PROMO_TYPE == "C")
                {
                    obj.CpfAcNo = "";

                    if (obj.IC != string.Empty)
                        if (obj.IC.Trim().Substring(0, 1) == "S" || obj.IC.Trim().Substring(0, 1) == "T")
                        {
                            obj.CpfAcNo = GetFundAccNumber(obj.IC, "");
                        }
                    obj.IncomeTaxNo = obj.IC;

                    dal.UpdateConversionLORREVEX(obj, zo);
                }

                // The leave scheme changes only for P, R and D, and only when the two schemes
                // differ after trimming and upper-casing, so abc with a trailing space and ABC
                // count as equal.
                if (obj.New_Leave_Scheme.Trim().ToUpper() != obj.Old_Leave_Scheme.Trim().ToUpper()
                &&
                (obj.PROMO_TYPE == "P" || obj.PROMO_TYPE == "R" || obj.PROMO_TYPE == "D"))
                {
                    int leaveschemeID = 0;
                    LeaveBenefitScheme leaveScheme = new LeaveBenefitScheme();
                    LeaveBenefitSchemeDAL dalScheme = new LeaveBenefitSchemeDAL();
                    leaveScheme.Employee.No = obj.EMP_NO;
                    leaveScheme.LEAVE_SCHEME = obj.New_Leave_Scheme;
                    leaveScheme.ActionCode = "C";
                    leaveScheme.OLD_LV_SCHEME = obj.Old_Leave_Scheme;
                    // The effective date is the adjusted PRO_DATE, not the requested one.
                    leaveScheme.LV_EFF_DATE = obj.PRO_DATE;
                    leaveScheme.IS_DELETE = "0";
                    leaveScheme.TYPE = "L";
                    // Demotions store no old scheme.
                    if (obj.PROMO_TYPE == "D")
                        leaveScheme.OLD_LV_SCHEME = string.Empty;

                    // The returned scheme ID links the promote record inserted next through FK_LV.
                    leaveschemeID = dalScheme.InsertLeaveScheme(leaveScheme, zo);

                    LeaveBenefitScheme EmployeeLeave = new LeaveBenefitScheme();
                    LeavePromoteDAL LeavePromoteDAL = new LeavePromoteDAL();
                    EmployeeLeave.LV_EFF_DATE = leaveScheme.LV_EFF_DATE;
                    EmployeeLeave.Employee.No = leaveScheme.Employee.No;
                    EmployeeLeave.LEAVE_SCHEME = leaveScheme.LEAVE_SCHEME;
                    EmployeeLeave.FK_LV = leaveschemeID;

                    LeavePromoteDAL.Insert(EmployeeLeave, zo);
                    // The insert and this audit both use PRO_DATE as the effective date; only the
                    // employee update below sees the hire date for demotions.
                    AuditInsertLeaveBenefit(leaveScheme, usertoken, dbToken);

                    // For D, the effective date passed to the employee update becomes the hire
                    // date.
                    if(obj.PROMO_TYPE == "D")
                    {
                        Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL eDAL = new EmployeeDAL();
                        leaveScheme.LV_EFF_DATE = eDAL.GetHiredDateByEmpNo(obj.EMP_NO, zo);
                    }

                    // The company check is an exact, case-sensitive comparison; only LORREVEX uses
                    // UpdateLeaveScheme.
                    if (accesstoken.Customize_Company == "LORREVEX")
                        dal.UpdateLeaveScheme(leaveScheme, zo);
                    else
                        dal.UpdateLeaveSchemeNoChangeDate(leaveScheme, zo);
                }

                if (obj.PROMO_TYPE == "P" || obj.PROMO_TYPE == "R" || obj.PROMO_TYPE == "D")
                {
                    // The pay group change flag is the string T. The master row is looked up by
                    // the new group and the adjusted PRO_DATE year; dt is reused, so the career
                    // row is no longer available after this point.
                    if (obj.IsChangedPayGroup == "T")
                    {
                        Employee eg = new Employee();
                        PayGroup p = new PayGroup();
                        PayGroupMasterDAL paygroupDAL = new PayGroupMasterDAL();

                        eg.PayGroup.Code = obj.Pay_Group;
                        eg.Period.Year = obj.PRO_DATE.Year.ToString();
                        eg.No = obj.EMP_NO;
                        eg.IsChangePayGroup = false;

                        eg.PayGroup.Period.Year = obj.PRO_DATE.Year.ToString();
                        p.Code = obj.Pay_Group;
                        p.Period.Year = obj.PRO_DATE.Year.ToString();
                        dt = paygroupDAL.LoadPayGroupMasterByPayGroupAndYear(p, zo);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            DataRow dr = dt.Rows[0];
                            eg.PayGroup.Code = dr["PAYGROUP"].ToString();
                            eg.PayGroup.DailyRateFormula = dr["DAILYRATEFORMULA"].ToString();
                            eg.PayGroup.NplFormula = dr["NPLFORMULA"].ToString();
                            // Blank hour and day values become 0.
                            eg.PayGroup.HourWorkPerYear = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0f;
                            eg.PayGroup.DayWorkPerWeek = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0f;

                            // The employee pay group is written only when the master row exists,
                            // but the calendar is generated either way, with usertoken.
                            dal.UpdateEmployeePayGroup(eg, zo);
                        }

                        GenerateEmployeeCalendar(eg, usertoken);
                    }
                }

                // Every handled request type, plus S, rewrites the employee master and the default
                // tables.
                if (
                    obj.PROMO_TYPE == "T" || obj.PROMO_TYPE == "P" || obj.PROMO_TYPE == "R"
                    || obj.PROMO_TYPE == "D" || obj.PROMO_TYPE == "C" || isChangeDept || obj.PROMO_TYPE == "S"
                    )
                {
                    // Non-salaried new types are switched to semi-monthly pay with a 50 percent
                    // mid-month share.
                    if (!IsSalaryedEmployee(obj.NEW_EMP_TYPE))
                    {
                        obj.IsSemiMonth = "T";
                        obj.MidMonthPercent = 50;
                    }

                    dal.UpdateTransferLORREVEX(obj, zo);

                    // Default tables are fed from the new progression row, with CREATION_DATE
                    // carrying Status_update.
                    EMPPROS_OBJ emppro = new EMPPROS_OBJ();
                    emppro.EMP_NO = empPro.Employee.No;
                    emppro.CODE = empPro.Code;
                    emppro.NEW_SALARY = empPro.Newslary;
                    emppro.OLD_SALARY = empPro.Oldsalary;
                    emppro.INCREMENT_AMT = empPro.Incrementsalary;
                    emppro.COSTCENTRE = empPro.Employee.EmployeeCostCentre[0].CostCentre.Value;
                    emppro.CATEGORY = empPro.Employee.Category.Value;
                    emppro.COMPANYCODE = empPro.Employee.Company.Code;
                    emppro.DEPARTMENT = empPro.Employee.Department.Value;
                    emppro.OCCUPATION = empPro.Employee.Occupation.Value;
                    emppro.SECTION = empPro.Employee.Section.Value;
                    emppro.DIVISION = empPro.Employee.Division.Value;
                    emppro.GRADE = empPro.Employee.Grade.Value;
                    emppro.JOBGRADE = empPro.Employee.JobGrade.Value;
                    emppro.GROSSWAGE = empPro.GrossWage;
                    emppro.PROGRESSION_DATE = empPro.ProgressionDate;
                    emppro.PAY_EFFECTIVE_DATE = empPro.PayeffectiveDate;
                    emppro.CREATION_DATE = Convert.ToDateTime(empPro.Status_update);

                    // Employment type is passed only for LORREVEX.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        emppro.EmploymentType = empPro.EmploymentType;
                    }

                    emppro.PERIOD = obj.PERIOD.Value;

                    GenerateDefalultTable(emppro, accesstoken.Customize_Company, true, true, zo);
                }

                //BE Email
                if (obj.PROMO_TYPE == "T" && obj.StoreEmail != string.Empty)
                {
                    AddressDAL addDAL = new AddressDAL();
                    addDAL.UpdateEmail(obj.EMP_NO, obj.StoreEmail, zo);
                }

                // The request audit runs for every type, after all the data writes above.
                InsertAuditReDesignationAndPromtion(obj, accesstoken, dbToken);

                // For transfers, access rows matching the current user, this employee and the old
                // department get their value set to the new department. Rows with a positive
                // report ID also have their access query rebuilt by QueryBuilder and saved, and
                // one access-right audit is written per row.
                if (obj.PROMO_TYPE == "T")
                {
                    UserAccessDAL uDAL = new UserAccessDAL();
                    dt = uDAL.GetUserAccess(accesstoken.User, obj.EMP_NO, obj.OLD_DEP, zo);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        ReportDetailDAL dDAL = new ReportDetailDAL();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            int reportID = Convert.ToInt32(dt.Rows[i]["REPORTID"]);
                            string value = dt.Rows[i]["FIELDVALUE"].ToString().Trim();
                            string fieldName = string.Empty;
                            int ID = Convert.ToInt32(dt.Rows[i]["ID"]);

                            dDAL.UpdateValueByID(obj.DEP, ID, zo);

                            if (reportID > 0)
                            {
                                ReportDetailBAL dBAL = new ReportDetailBAL(zo);
                                ReportCodeM repCode = new ReportCodeM();
                                bool isGroup = false;
                                repCode.REPORTID = reportID;
                                fieldName = dBAL.QueryBuilder(repCode, ref isGroup, accesstoken);
                                uDAL.UpdateAccessQueryByReportID(fieldName, reportID, zo);
                            }

                            //2017-08-26 Insert Audit Log
                            InsertAuditAutoUpdateAccessRight(obj, accesstoken, dbToken);
                        }
                    }
                }


                // Commits only when this call began the transaction; otherwise the caller commits.
                if (IsClosedConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // TransRollback is called on zo whether or not this call began the transaction,
                // and the exception is then rethrown.
                zo.TransRollback();
                throw ex;
            }
            finally
            {
                // Closes only a connection that this call opened.
                if (IsClosedConn)
                {
                    CloseDB();
                }
            }
        }
    }
}
