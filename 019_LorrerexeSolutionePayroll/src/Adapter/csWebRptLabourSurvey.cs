/*
 * Builds a labour market survey workbook from payroll employee data, and checks that the code
 * mappings the survey depends on are filled in. Each isValid method runs one SQL query over the
 * employees in scope at a date. It returns a text block listing codes or employee numbers whose
 * mapping column is empty, or an empty string when there are none. PopulateWeeklyPattern adds
 * missing weekly pattern codes so they can then be mapped. CreateReport and CreateReport_New open
 * a FlexCel template, fill it from LoadData or LoadData_New, and return the filled workbook or
 * null. Query results land in the dataset of the DbConnect passed by reference, and the caller's
 * uQuery and xQuery fragments are appended as raw SQL to the employee filters.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using Lorrerex.DbUtil;
using System.Security;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Holds no fields: each method creates its own ReportFlexAdapter, and all state passes through
    /// the DbConnect argument, whose dbDataSet collects every table the queries fill. Table names
    /// are fixed per method, so two methods that share a connection only keep their results apart
    /// because their names differ. The uQuery and xQuery arguments are appended right after a
    /// complete SQL condition everywhere they appear, so each must be empty or a condition that
    /// starts with a conjunction such as AND.
    /// </summary>
    public class csWebRptLabourSurvey
    {

        /// <summary>
        /// Lists termination reason codes used by in-scope employees whose TER code row has a null
        /// or empty APY_MSG. APY_MSG values C1 to C8 on TER codes select the PART1c1 to PART1c8
        /// columns in LoadData, and C4, C5, C9 and C10 select the PART3 and annex tables in
        /// LoadData_New, so employees holding a code listed here drop out of those counts.
        /// WebDateBC2 fills #DATE2 and WebDateA fills #DATEAT. Returns an empty string when nothing
        /// is unmapped. Otherwise it returns a header line, one code per line and the header again
        /// as a footer.
        /// </summary>
        public string isValidResign(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to verify validity of resignation code
            /// </summary>
            string strMsg = "";
            // Both dates become yyyy-MM-dd text. That text is spliced into the SQL in place of the
            // #DATE2 and #DATEAT tokens and then cast to datetime by the server.
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // Because the WHERE tests code.category, the LEFT JOIN keeps only employees whose
            // REASON_TERMINATE_CODE has a TER row, so a code with no code row at all is never
            // listed. isnull(APY_MSG, space(0)) = space(0) picks codes whose mapping is null or
            // empty. An employee is in scope when hired on or before #DATEAT and either has no
            // termination date, was terminated on or after #DATEAT, or was terminated after
            // #DATE2. The isnull(TERMINATION_DATE,0)=0 test also treats the datetime value 0 as
            // none. DISTINCT gives each code once, however many employees share it.
            sql = @"Select distinct Code.Code as Code from employee left join Code on Code.code=employee.REASON_TERMINATE_CODE where code.category='TER' and isnull(APY_MSG,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            // The tokens can be replaced in either order because neither token text contains the
            // other.
            sql = sql.Replace("#DATE2", sPaydateB);
            // String.Replace substitutes every occurrence. #DATEAT appears four times in the scope
            // test and #DATE2 once.
            sql = sql.Replace("#DATEAT", sPaydateA);

            // Runs the query into table TBLRSGNCODE of dbConn.dbDataSet. The loop below reads the
            // rows from that table, not from a return value; the boolean result of the fill is not
            // checked here.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLRSGNCODE");

            // With no rows the block is skipped and the method returns the empty string it started
            // with. Callers can therefore join the results of all the isValid methods and treat
            // empty text as all codes mapped.
            if (dbConn.dbDataSet.Tables["TBLRSGNCODE"].Rows.Count > 0)
            {
                // Example: unmapped codes R1 and R2 give four lines, '==Resignation Code==', 'R1',
                // 'R2', '==Resignation Code==', each ending in Environment.NewLine.
                strMsg = strMsg + "==Resignation Code==" + Environment.NewLine;
                
                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLRSGNCODE"].Rows.Count; i++)
                {
                    // Codes that are blank after trimming are skipped, and a DBNull value converts
                    // to an empty string through ToString, so it is skipped too. A query that
                    // returns only blank codes still produces the header and footer with nothing
                    // between them.
                    if (dbConn.dbDataSet.Tables["TBLRSGNCODE"].Rows[i]["Code"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLRSGNCODE"].Rows[i]["Code"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLRSGNCODE"].Rows[i]["Code"].ToString().Trim() + Environment.NewLine;
                    }
                }
                // The footer repeats the header text, so each block stays delimited on both sides
                // when the outputs of several checks are shown together.
                strMsg = strMsg + "==Resignation Code==" + Environment.NewLine;

            }



            return strMsg;
        }


        /// <summary>
        /// Same check as isValidResign, applied to occupation codes. It lists OCU codes held by
        /// in-scope employees whose APY_MSG is null or empty. LoadData and LoadData_New count an
        /// employee in an occupation column only when that code's APY_MSG is one of COL_VAL1 to
        /// COL_VAL4, so each code listed here marks employees missing from those counts. The result
        /// table is TBLOCUCODE and the header is '==Occupation Code=='.
        /// </summary>
        public string isValidOccu(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to verify validity of occupation code
            /// </summary>
            string strMsg = "";
            // WebDateBC2 becomes #DATE2 and WebDateA becomes #DATEAT. A caller that passes the
            // same two dates to every isValid method checks the same employee population in each.
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // The scope test and the empty-mapping test match isValidResign. Only the joined
            // column (OCCUPATION_CODE) and the category (OCU) differ.
            sql = @"Select distinct code.Code as Code from employee left join code on code.code=employee.OCCUPATION_CODE where code.category='OCU' and isnull(APY_MSG,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            sql = sql.Replace("#DATE2", sPaydateB);
            sql = sql.Replace("#DATEAT", sPaydateA);

            // The rows land in TBLOCUCODE, a name separate from the other checks, so running
            // several checks on one connection keeps their results apart.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLOCUCODE");

            // An empty result leaves strMsg empty, which the caller reads as no unmapped
            // occupation codes.
            if (dbConn.dbDataSet.Tables["TBLOCUCODE"].Rows.Count > 0)
            {
                // Example: unmapped OCU codes X1 and X2 yield '==Occupation Code==', 'X1', 'X2',
                // '==Occupation Code==', each on its own line.
                strMsg = strMsg + "==Occupation Code==" + Environment.NewLine;

                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLOCUCODE"].Rows.Count; i++)
                {
                    // Rows whose trimmed Code is empty, including DBNull values, add no line
                    // between header and footer.
                    if (dbConn.dbDataSet.Tables["TBLOCUCODE"].Rows[i]["Code"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLOCUCODE"].Rows[i]["Code"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLOCUCODE"].Rows[i]["Code"].ToString().Trim() + Environment.NewLine;
                    }
                }

                // The footer closes the block with the same text as the header.
                strMsg = strMsg + "==Occupation Code==" + Environment.NewLine;
            }



            return strMsg;
        }


        /// <summary>
        /// Checks N1CLAIM instead of APY_MSG on OCU codes. LoadData_New's ANNEXA list reads N1CLAIM
        /// from the employee's OCU code as OCC_GROUP, so for employees holding a code listed here
        /// that column comes out null. The output uses the '(Annex A)' header and the table
        /// TBLOCUCODE_ANNEXA.
        /// </summary>
        public string isValidOccu_AnnexA(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to verify validity of occupation code
            /// </summary>
            string strMsg = "";
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // The mapping test here is isnull(N1CLAIM, space(0)) = space(0). The join, the OCU
            // category and the date scope are the same as in isValidOccu, so a code can be mapped
            // for the survey counts and still appear here.
            sql = @"Select distinct code.Code as Code from employee left join code on code.code=employee.OCCUPATION_CODE where code.category='OCU' and isnull(N1CLAIM,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            // The date tokens are filled exactly as in the other checks: WebDateBC2 for #DATE2 and
            // WebDateA for the four #DATEAT occurrences.
            sql = sql.Replace("#DATE2", sPaydateB);
            sql = sql.Replace("#DATEAT", sPaydateA);

            // A separate table name lets this run on the same connection as isValidOccu without
            // reading that method's TBLOCUCODE rows.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLOCUCODE_ANNEXA");

            if (dbConn.dbDataSet.Tables["TBLOCUCODE_ANNEXA"].Rows.Count > 0)
            {
                // Example: N1CLAIM left empty on code X1 gives '==Occupation Code (Annex A)==',
                // 'X1', '==Occupation Code (Annex A)=='.
                strMsg = strMsg + "==Occupation Code (Annex A)==" + Environment.NewLine;

                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLOCUCODE_ANNEXA"].Rows.Count; i++)
                {
                    // Blank and DBNull codes are skipped as in the other checks.
                    if (dbConn.dbDataSet.Tables["TBLOCUCODE_ANNEXA"].Rows[i]["Code"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLOCUCODE_ANNEXA"].Rows[i]["Code"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLOCUCODE_ANNEXA"].Rows[i]["Code"].ToString().Trim() + Environment.NewLine;
                    }
                }

                strMsg = strMsg + "==Occupation Code (Annex A)==" + Environment.NewLine;
            }

            return strMsg;
        }

        /// <summary>
        /// Lists EDU codes held by in-scope employees whose APY_MSG is null or empty.
        /// LoadData_New's ANNEXA list shows the APY_MSG of the employee's EDU code as EDUCATION, so
        /// a code listed here leaves that column null for its holders. The header reads
        /// '==Education Code (ANNEX)==' and the rows go to table TBLEDUCODE_A.
        /// </summary>
        public string isValidEdu(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to verify validity of education code
            /// </summary>
            string strMsg = "";
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // Joins EDUCATION_CODE to code rows of category EDU. The date scope is the same
            // three-branch test that the other checks use.
            sql = @"Select distinct code.Code as Code from employee left join code on code.code=employee.EDUCATION_CODE where code.category='EDU' and isnull(APY_MSG,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            sql = sql.Replace("#DATE2", sPaydateB);
            sql = sql.Replace("#DATEAT", sPaydateA);

            // TBLEDUCODE_A is kept apart from TBLEDUCODE, which isValidHighEdu fills with the
            // N1CLAIM check on the same codes.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLEDUCODE_A");

            if (dbConn.dbDataSet.Tables["TBLEDUCODE_A"].Rows.Count > 0)
            {
                // Example: education code E1 with no APY_MSG gives '==Education Code (ANNEX)==',
                // 'E1', '==Education Code (ANNEX)=='.
                strMsg = strMsg + "==Education Code (ANNEX)==" + Environment.NewLine;

                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLEDUCODE_A"].Rows.Count; i++)
                {
                    // Blank and DBNull codes contribute no line.
                    if (dbConn.dbDataSet.Tables["TBLEDUCODE_A"].Rows[i]["Code"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLEDUCODE_A"].Rows[i]["Code"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLEDUCODE_A"].Rows[i]["Code"].ToString().Trim() + Environment.NewLine;
                    }
                }

                strMsg = strMsg + "==Education Code (ANNEX)==" + Environment.NewLine;
            }

            return strMsg;
        }

        /// <summary>
        /// Checks N1CLAIM on EDU codes. LoadData_New's PART2A query copies N1CLAIM into its APY_MSG
        /// column and counts only the values COL_VAL1 to COL_VAL5. An employee whose education code
        /// is listed here is therefore left out of every PART2A column. The header reads
        /// '==Education Code==' and the table is TBLEDUCODE.
        /// </summary>
        public string isValidHighEdu(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to verify validity of education code
            /// </summary>
            string strMsg = "";
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // Only the mapping column differs from isValidEdu: N1CLAIM instead of APY_MSG. Join,
            // category and scope are the same.
            sql = @"Select distinct code.Code as Code from employee left join code on code.code=employee.EDUCATION_CODE where code.category='EDU' and isnull(N1CLAIM,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            sql = sql.Replace("#DATE2", sPaydateB);
            sql = sql.Replace("#DATEAT", sPaydateA);

            // Fills TBLEDUCODE, a name distinct from isValidEdu's TBLEDUCODE_A, so both education
            // checks can run on one connection.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLEDUCODE");

            if (dbConn.dbDataSet.Tables["TBLEDUCODE"].Rows.Count > 0)
            {
                // Example: education code E2 with an empty N1CLAIM gives '==Education Code==',
                // 'E2', '==Education Code=='.
                strMsg = strMsg + "==Education Code==" + Environment.NewLine;

                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLEDUCODE"].Rows.Count; i++)
                {
                    if (dbConn.dbDataSet.Tables["TBLEDUCODE"].Rows[i]["Code"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLEDUCODE"].Rows[i]["Code"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLEDUCODE"].Rows[i]["Code"].ToString().Trim() + Environment.NewLine;
                    }
                }

                strMsg = strMsg + "==Education Code==" + Environment.NewLine;
            }

            return strMsg;
        }

        /// <summary>
        /// Lists employee numbers, not codes. For each in-scope employee it takes the EMPLOYMT row
        /// or rows with the latest EFFECTIVE_DATE. The employee is reported when that row's
        /// TENURE_SERV matches no TEN code, or matches one whose APY_MSG is empty. LoadData's
        /// Total2 columns count only employees whose tenure code maps to COL_VAL1 or COL_VAL2, but
        /// they choose the employment row by latest LASTUPDATEDATE rather than EFFECTIVE_DATE.
        /// </summary>
        public string isValidTen(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to list employees whose latest employment record has no mapped tenure of service
            /// </summary>
            string strMsg = "";
            // As in the other checks, sPaydateB is the WebDateBC2 text for #DATE2 and sPaydateA
            // the WebDateA text for #DATEAT.
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // Derived table Y groups in-scope employees by EMP_NO and takes MAX(EFFECTIVE_DATE).
            // Joining Z back on both EMP_NO and that date keeps only the latest row per employee.
            // An employee with no EMPLOYMT rows gets a null EFF, which equals nothing, so that
            // employee drops out. The TEN category test sits in the ON clause, so unmatched rows
            // survive the LEFT JOIN and their null APY_MSG passes the isnull test. The scope
            // filter and uQuery/xQuery appear both inside Y and in the outer WHERE.
            sql = @"Select distinct code.Code as Code, EMPLOYEE.EMP_NO from employee LEFT JOIN EMPLOYMT on employmt.emp_no=employee.emp_no INNER JOIN (SELECT EMP_NO,EFF FROM (select EMPLOYEE.EMP_NO,MAX(EMPLOYMT.EFFECTIVE_DATE) AS EFF from employee left join EMPLOYMT on EMPLOYMT.EMP_NO=employee.EMP_NO WHERE 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" GROUP BY EMPLOYEE.EMP_NO )Y)Z ON Z.EMP_NO=EMPLOYMT.EMP_NO AND Z.EFF=EMPLOYMT.EFFECTIVE_DATE left join code on code.code=employmt.TENURE_SERV and code.category='TEN' where isnull(APY_MSG,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            // Each of the two copies of the scope test holds four #DATEAT and one #DATE2, so
            // Replace fills eight and two occurrences.
            sql = sql.Replace("#DATE2", sPaydateB);
            sql = sql.Replace("#DATEAT", sPaydateA);

            // Rows go to TBLTENCODE and carry both Code and EMP_NO. An employee whose latest row
            // has two different unmapped tenure values can appear in two rows.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLTENCODE");

            // Example: an employee whose later-effective EMPLOYMT row holds a tenure code with
            // empty APY_MSG is listed even when an earlier row's code is mapped, because only the
            // latest effective date is checked.
            if (dbConn.dbDataSet.Tables["TBLTENCODE"].Rows.Count > 0)
            {
                // The header states what is missing, because the lines below are employee numbers
                // rather than codes.
                strMsg = strMsg + "==Employment Tenure of Service Missing==" + Environment.NewLine;

                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLTENCODE"].Rows.Count; i++)
                {
                    // The loop reads EMP_NO instead of Code, because a missing tenure mapping may
                    // have no Code value to show. Employees with a blank number are skipped.
                    if (dbConn.dbDataSet.Tables["TBLTENCODE"].Rows[i]["EMP_NO"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLTENCODE"].Rows[i]["EMP_NO"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLTENCODE"].Rows[i]["EMP_NO"].ToString().Trim() + Environment.NewLine;
                    }
                }

                strMsg = strMsg + "==Employment Tenure of Service Missing==" + Environment.NewLine;
            }

            return strMsg;
        }

        /// <summary>
        /// Lists pay group values of in-scope employees that exist as GR# codes but have an empty
        /// APY_MSG. LoadData's Part4_1a to Part4_1g columns count employees whose PAY_GROUP maps to
        /// GR# APY_MSG '1' to '7', so a code listed here keeps its employees out of all seven.
        /// PopulateWeeklyPattern creates missing GR# rows; this check then shows which of them
        /// still need an APY_MSG.
        /// </summary>
        public string isValidGR(ref DbConnect dbConn, DateTime WebDateBC2, DateTime WebDateA ,string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to verify validity of grouping pattern of working weeks code
            /// </summary>
            string strMsg = "";
            // WebDateBC2 fills #DATE2 and WebDateA fills #DATEAT, as in the other checks.
            string sPaydateB = WebDateBC2.ToString("yyyy-MM-dd");
            string sPaydateA = WebDateA.ToString("yyyy-MM-dd");
            string sql = "";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // Pay groups with no GR# code row at all are not reported, because the WHERE on
            // code.category discards the unmatched LEFT JOIN rows. PopulateWeeklyPattern has to
            // run first to bring them into this check.
            sql = @"Select distinct code.Code as Code from employee left join code on code.code=employee.Pay_Group where code.category='GR#' and isnull(APY_MSG,space(0)) = space(0) and 
 (( HIRED_DATE <= cast('#DATEAT' as datetime) 
    and isnull(TERMINATION_DATE ,0) = 0) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >= 
 cast('#DATEAT' as datetime)) 
    or 
( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE > 
 cast('#DATE2' as datetime)) 
  ) AND Employee.EMP_NO<> '' " + uQuery + xQuery;

            sql = sql.Replace("#DATE2", sPaydateB);
            sql = sql.Replace("#DATEAT", sPaydateA);

            // Rows go to TBLGRCODE, a name separate from the other checks.
            adpRA.FillDataSetForReport(ref dbConn, sql, "TBLGRCODE");

            if (dbConn.dbDataSet.Tables["TBLGRCODE"].Rows.Count > 0)
            {
                // Example: pay group codes G1 and G2 with empty APY_MSG give '==Weekly Pattern==',
                // 'G1', 'G2', '==Weekly Pattern=='.
                strMsg = strMsg + "==Weekly Pattern==" + Environment.NewLine;

                for (int i = 0; i < dbConn.dbDataSet.Tables["TBLGRCODE"].Rows.Count; i++)
                {
                    // Blank and DBNull codes add no line.
                    if (dbConn.dbDataSet.Tables["TBLGRCODE"].Rows[i]["Code"].ToString().Trim() != "" && dbConn.dbDataSet.Tables["TBLGRCODE"].Rows[i]["Code"].ToString() != null)
                    {
                        strMsg = strMsg + dbConn.dbDataSet.Tables["TBLGRCODE"].Rows[i]["Code"].ToString().Trim() + Environment.NewLine;
                    }
                }

                strMsg = strMsg + "==Weekly Pattern==" + Environment.NewLine;
            }

            return strMsg;
        }

        /// <summary>
        /// Inserts one GR# code row for each PayGroupMaster PayGroup whose right-trimmed value is
        /// not already a GR# code. Each new row uses the pay group as both Code and [desc], with
        /// IsActive 1 and an empty GROUPCODE. A second run inserts nothing for groups added by the
        /// first, since NOT IN now finds them. If any GR# row has a null Code, NOT IN yields
        /// unknown for every candidate and nothing is inserted. Returns UpdateQuery2's result.
        /// </summary>
        public bool PopulateWeeklyPattern(ref DbConnect dbConn)
        {
            /// <summary>
            /// this function is to add missing weekly pattern codes from the pay groups
            /// </summary>
            bool rslt = false;
         
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // APY_MSG is not in the column list, so each new row gets the column's default. While
            // that value is null or empty, the new code shows up in isValidGR's output until it is
            // mapped to one of '1' to '7'.
            rslt = adpRA.UpdateQuery2(ref dbConn, "insert into code (Code, category, [desc], IsActive, GROUPCODE ) " +
                " select PayGroup, 'GR#', PayGroup,1, SPACE(0)  from PayGroupMaster " +
                " where RTRIM(PAYGroup) not in (Select RTRIM(Code) from code where code.category='GR#' ) ");
                                             
            adpRA = null;
            return rslt;

        }

        /// <summary>
        /// Builds the survey data for the older layout. One SQL statement of scalar subqueries,
        /// each column a count or a sum, is split by splitProcessReportFormatQuery and merged into
        /// the single-row table LMSTable. That table is added to dbConn.dbDataSet together with
        /// CompanyTable and UserID. WebDateBC1 and WebDateBC2 bound the period (#DATE1, #DATE2),
        /// WebDateA is the census date (#DATEAT), and SickDate1/SickDate2 bound the leave window.
        /// Returns the whole shared dataset, not only the tables made here.
        /// </summary>
        public DataSet LoadData(ref DbConnect dbConn, DateTime WebDateBC1, DateTime WebDateBC2, DateTime WebDateA, DateTime SickDate1, DateTime SickDate2, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to load labour market survey report
            /// </summary>
            DateTime hiredDate = WebDateBC1; 
            // hiredDate and terminationDate hold the period start and end. They feed #DATE1,
            // #DATE2 and the titles; they are not compared with any one employee's own hire or
            // termination date in C#.
            DateTime terminationDate = WebDateBC2;
            // DateAt is the census date. Column names read part, group, column. SG counts
            // FUND_LEVY CLASS1, PR counts PR or PR_ER, and Foreign counts any other non-null
            // FUND_LEVY, since NOT IN never matches null. Col1 to Col4 take employees whose
            // occupation code has APY_MSG COL_VAL1 to COL_VAL4. In PART1b, PART1c and the PART1c1
            // to PART1c8 rows, the PR columns also include CLASS1.
            DateTime DateAt = WebDateA;
            // Here sPaydateB is the period start and sPaydateA the period end. In the isValid
            // methods sPaydateA is the census date instead, so the same names carry different
            // dates.
            string sPaydateB = hiredDate.ToString("yyyy-MM-dd");
            string sPaydateA = terminationDate.ToString("yyyy-MM-dd");

            // The sick window dates are written into SickDateRange as start, a dash, then end. The
            // column therefore holds two ten-character yyyy-MM-dd strings joined by '-'. The same
            // texts replace #DATESICK1 and #DATESICK2.
            string Sickdate1 = SickDate1.ToString("yyyy-MM-dd");
            string Sickdate2 = SickDate2.ToString("yyyy-MM-dd");

            // sPaydateAt is spliced directly into the DateAt column and also replaces #DATEAT. In
            // the Part4_2 rows, dbo.udf_GetAlloc_Lv(hire date, census date, employee) sorts
            // employees with a COL_VAL1 tenure row into bands. Up to 6 goes to Part4_2b, 7 to 14
            // to Part4_2c, 15 to 21 to Part4_2d and above 21 to Part4_2e, so 14 lands in 2c and 22
            // in 2e. Part4_2a and Part4_5a are constant zeros.
            string sPaydateAt = DateAt.ToString("yyyy-MM-dd");
            // reportTitle1 is the period as dd/MM/yyyy to dd/MM/yyyy for DateDuring.
            string reportTitle1 = hiredDate.ToString("dd/MM/yyyy") + " to " + terminationDate.ToString("dd/MM/yyyy");
            // reportTitle2 uses the current culture's full month names for ReportTitle. For a
            // period running from January to March of one year it reads 'January yyyy to March
            // yyyy', prefixed by 'LABOUR MARKET SURVEY,'.
            string reportTitle2 = hiredDate.ToString("MMMM yyyy") + " to " + terminationDate.ToString("MMMM yyyy");
            // period is the end date's year and month as six digits, for example yyyy03 for an end
            // date in March. It decides which P_HTRX month the overtime columns read.
            string period = terminationDate.ToString("yyyyMM");

            // The statement is one SELECT with no FROM, so it yields exactly one row. Each column
            // is isnull((subquery),0), so an empty SUM shows 0 instead of null. A comma, then a
            // blank line, marks each split point for splitProcessReportFormatQuery. Keep that
            // pattern wherever a new chunk should begin, and keep every alias unique across the
            // whole text, because all chunks are merged into one table.
            string sql = @"Select  
 'LABOUR MARKET SURVEY," + reportTitle2 + @"' as ReportTitle,
 cast ('" + sPaydateAt + @"' as DateTime) as DateAt,
 '" + reportTitle1 + @"' as DateDuring , 
 '" + Sickdate1 + @"' + '-' + '" + Sickdate2 + @"' as SickDateRange, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('CLASS1')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1A_SGCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as  PART1A_SGCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1A_SGCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1A_SGCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('PR','PR_ER')  and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1A_PRCol1, 
 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('PR','PR_ER')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as  PART1A_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('PR','PR_ER')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1A_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY in ('PR','PR_ER')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1A_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY not in ('PR','PR_ER','CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1A_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY not in ('PR','PR_ER','CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as  PART1A_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 

and FUND_LEVY not in ('PR','PR_ER','CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as  PART1A_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where   
 (HIRED_DATE <= cast('#DATEAT' as datetime))  AND  
 (TERMINATION_DATE>=cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL 
 or (TERMINATION_DATE between cast('#DATE1' as datetime) and  
 cast('#DATEAT' as datetime)) 
 ) AND (HIRED_DATE NOT between cast('#DATE1' as datetime) and cast('#DATE2' as datetime) 
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and FUND_LEVY not in ('PR','PR_ER','CLASS1')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as  PART1A_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU' )),0) as PART1b_PRCol1, 
 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU' )),0) as PART1b_PRCol2, 
 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1b_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1b_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1b_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1b_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1b_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (HIRED_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1b_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c1_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c1_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c1_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c1_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c1_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c1_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c1_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C1' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c1_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c2_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c2_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c2_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c2_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c2_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c2_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c2_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C2' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c2_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c3_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c3_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c3_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c3_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c3_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c3_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c3_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C3' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c3_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c4_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c4_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c4_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c4_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c4_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c4_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c4_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C4' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c4_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c5_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c5_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c5_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c5_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c5_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c5_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c5_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C5' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c5_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c6_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c6_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c6_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c6_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c6_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c6_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c6_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C6' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c6_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c7_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c7_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c7_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c7_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c7_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c7_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU')),0) as PART1c7_ForeignCol3, 
isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C7' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU')),0) as PART1c7_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8' and code.category='TER')    
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU')),0) as PART1c8_PRCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8' and code.category='TER')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU')),0) as PART1c8_PRCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as PART1c8_PRCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8') 
 and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as PART1c8_PRCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))   
 and FUND_LEVY  not  in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @"
 and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8') 
 and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1')),0) as PART1c8_ForeignCol1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2')),0) as PART1c8_ForeignCol2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as PART1c8_ForeignCol3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where  (TERMINATION_DATE between cast('#DATE1' as datetime) and cast('#DATE2' as datetime))    
and FUND_LEVY not in ('PR','PR_ER','CLASS1')   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and REASON_TERMINATE_CODE in (Select CODE from code where APY_MSG = 'C8')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as PART1c8_ForeignCol4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      
( 
(HIRED_DATE <= cast('#DATEAT' as datetime))  AND   
(TERMINATION_DATE>cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL) 
) 
 AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1'  
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2aFT, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      
( 
(HIRED_DATE <= cast('#DATEAT' as datetime))  AND   
(TERMINATION_DATE>cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL) 
) 
   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL2' 
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2aPT, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where     
( 
HIRED_DATE <= cast('#DATE2' as datetime) OR HIRED_DATE BETWEEN CAST('#DATEAT'AS DATETIME)AND CAST('#DATE2'AS DATETIME)    
) 
   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMPCODE from P_HTRX Where TRANSTYPE='OVERTIME' and AMT_EE<>'0' and PERIOD='201012')    
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1' 
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2cFTOT, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where     
( 
HIRED_DATE <= cast('#DATE2' as datetime) OR HIRED_DATE BETWEEN CAST('#DATEAT'AS DATETIME)AND CAST('#DATE2'AS DATETIME)    
) 
   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMPCODE from P_HTRX Where TRANSTYPE='OVERTIME' and AMT_EE<>'0' and PERIOD='201012')    
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL2' 
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2cPTOT, 
isnull((Select SUM(DAY_WORK_PERWEEK*8)  from EMPLOYEE Where      
( 
(HIRED_DATE <= cast('#DATEAT' as datetime))  AND   
(TERMINATION_DATE>cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL) 
) 
   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1' 
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2bFT, 

 isnull((Select SUM(DAY_WORK_PERWEEK*8)  from EMPLOYEE Where      
( 
(HIRED_DATE <= cast('#DATEAT' as datetime))  AND   
(TERMINATION_DATE>cast('#DATEAT' as datetime) OR TERMINATION_DATE IS NULL) 
) 
   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL2' 
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2bPT, 

 isnull((Select  SUM(ISNULL(FREQUENCY,0)) from P_HTRX ,  EMPLOYEE Where  
( 
HIRED_DATE <= cast('#DATE2' as datetime) OR HIRED_DATE BETWEEN CAST('#DATEAT'AS DATETIME)AND CAST('#DATE2'AS DATETIME)    
) 
 AND EMPCODE=EMP_NO and AMT_EE<>'0' and PERIOD='201012' and TRANSTYPE='OVERTIME'   
 AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1' 
and LASTUPDATEDATE= (SELECT  MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2dFT, 

 isnull((Select SUM(ISNULL(FREQUENCY,0)) from P_HTRX,Employee Where  
 ( 
HIRED_DATE <= cast('#DATE2' as datetime) OR HIRED_DATE BETWEEN CAST('#DATEAT'AS DATETIME) AND CAST('#DATE2'AS DATETIME)    
 ) 
 AND EMPCODE=EMP_NO and PERIOD='201012' and AMT_EE<>'0' AND TRANSTYPE='OVERTIME'  
 AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL2'  
and LASTUPDATEDATE= (SELECT MAX(LASTUPDATEDATE) FROM EMPLOYMT A WHERE A.EMP_NO=EMPLOYMT.EMP_NO) 
AND CATEGORY='TEN')),0)  Total2dPT, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      
((HIRED_DATE <= cast('#DATEAT' as datetime)    
and isnull(TERMINATION_DATE ,0) = 0)    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))   
  )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  
 and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL1')),0) as Part4_1_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where     
 ((HIRED_DATE <= cast('#DATEAT' as datetime)   
 and isnull(TERMINATION_DATE ,0) = 0)   
 or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1') 
 and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL2')),0) as  Part4_1_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      
((HIRED_DATE <= cast('#DATEAT' as datetime)    
and isnull(TERMINATION_DATE ,0) = 0)    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1_Col3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      
((HIRED_DATE <= cast('#DATEAT' as datetime)    
and isnull(TERMINATION_DATE ,0) = 0)    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    
or    
(HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    
)   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1_Col4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where       ((HIRED_DATE <= cast('#DATEAT' as datetime)     and isnull(TERMINATION_DATE ,0) = 0)     or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))     )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   
and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '1' )  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1a_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '1' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1a_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '1' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1a_Col3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '1' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1a_Col4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '2' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1b_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '2' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1b_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '2' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1b_Col3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '2' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1b_Col4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '3' )  
and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1c_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  
 and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '3' )    
 and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1c_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '3' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1c_Col3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '3' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1c_Col4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '4' )  and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1d_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '4')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1d_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '4')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL3'))),0) as  Part4_1d_Col3, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '4' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1d_Col4, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '5' )  and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1e_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '5')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1e_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '5' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1e_Col3 , 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '5' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1e_Col4 , 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '6' )  and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1f_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '6')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1f_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '6' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1f_Col3 , 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '6' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1f_Col4 , 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '7' )  and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))),0) as Part4_1g_Col1, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    )   AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '7')    and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))),0) as  Part4_1g_Col2, 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '7' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')),0) as Part4_1g_Col3 , 

 isnull((Select COUNT(distinct EMP_NO)  from EMPLOYEE Where      ((HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    (HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')   and PAY_GROUP in ( Select Code from code where code.category='GR#' and APY_MSG = '7' )    and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')),0) as Part4_1g_Col4 , 
  CAST(0 as float) as Part4_2a_Col1,   CAST(0 as float) as Part4_2a_Col2,  CAST(0 as float) as Part4_2a_Col3,  CAST(0 as float) as Part4_2a_Col4, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) <= 6)     
 and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))     ),0) as Part4_2b_Col1, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) <= 6)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))     ),0) as Part4_2b_Col2 , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) <= 6)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')     ),0) as Part4_2b_Col3, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) <= 6)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')     ),0) as Part4_2b_Col4, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 7 and 14)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))     ),0) as Part4_2c_Col1, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 7 and 14)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))    ),0) as Part4_2c_Col2 , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 7 and 14)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')    ),0) as Part4_2c_Col3     , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 7 and 14)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')    ),0) as Part4_2c_Col4     , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 15 and 21)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))    ),0) as Part4_2d_Col1, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 15 and 21)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2'))     ),0) as Part4_2d_Col2 , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 15 and 21)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')     ),0) as Part4_2d_Col3     , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) between 15 and 21)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')     ),0) as Part4_2d_Col4     , 
 
 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) > 21)    and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1'))    ),0) as Part4_2e_Col1, 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) > 21)     and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG  in ('COL_VAL2'))    ),0) as Part4_2e_Col2 , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) > 21)      and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3')      ),0) as Part4_2e_Col3 , 

 isnull((Select count(distinct EMP_NO) from EMPLOYEE Where (dbo.udf_GetAlloc_Lv(Hired_date,cast('#DATEAT' as DateTime),emp_no) > 21)      and EMP_NO in (Select EMP_NO from EMPLOYMT , code Where TENURE_SERV=CODE and APY_MSG='COL_VAL1')  and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" 
   and OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4')      ),0) as Part4_2e_Col4 , 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a1_Col1, 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a1_Col2, 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a1_Col3, 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a1_Col4, 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a2_Col1, 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a2_Col2, 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a2_Col3 , 

 isnull((Select COUNT(distinct(EMP_NO)) from EMPLOYEE  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO in (Select EMPCODE from LEAV_TRX where LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime))),0) as Part4_4a2_Col4 , 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b1_Col1, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b1_Col2, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b1_Col3, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='SICK' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b1_Col4, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL1')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b2_Col1, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG in ('COL_VAL2')) 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b2_Col2, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL3') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b2_Col3, 

 isnull((Select SUM(Isnull([Day],0)) from EMPLOYEE, LEAV_TRX  Where 
    OCCUPATION_CODE in (Select CODE from code where APY_MSG = 'COL_VAL4') 
    and (( HIRED_DATE <= cast('#DATEAT' as datetime)    and isnull(TERMINATION_DATE ,0) = 0)    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATEAT' as datetime))    or    ( HIRED_DATE <= cast('#DATEAT' as datetime) and TERMINATION_DATE >=  cast('#DATE2' as datetime))    ) AND Employee.EMP_NO<> '' " + uQuery + xQuery + @" and  EMP_NO=empcode and LEAVE_CODE='HOSP' and [DATE] between cast('#DATESICK1' as datetime) and cast('#DATESICK2' as datetime)),0) as Part4_4b2_Col4 , 

 CAST(0.00 as Float) Part4_5a_Col1, 

 CAST(0.00 as Float) Part4_5a_Col2, 

 CAST(0.00 as Float) Part4_5a_Col3, 

 CAST(0.00 as Float) Part4_5a_Col4   ";

            // The six-digit period text inside the overtime subqueries is overwritten with the
            // period's yyyyMM. Total2cFTOT/PTOT then count employees with a nonzero OVERTIME
            // transaction in P_HTRX for that month, and Total2dFT/PT sum its FREQUENCY, counting
            // null as 0. Example: one full-time employee with two overtime rows of frequency 3 and
            // 4 adds 7 to Total2dFT but only 1 to Total2cFTOT.
            sql = sql.Replace("201012", period);
            // #DATE1 is the period start. PART1A counts staff in post at #DATEAT who were not
            // hired within #DATE1 to #DATE2; in post means termination on or after #DATEAT, none,
            // or between #DATE1 and #DATEAT. PART1b counts hires and PART1c leavers within #DATE1
            // to #DATE2. PART1c1 to PART1c8 split leavers by the TER code's APY_MSG C1 to C8.
            // Example: someone hired inside the period appears in PART1b and never in PART1A, even
            // if still in post at the census date.
            sql = sql.Replace("#DATE1", sPaydateB);
            // #DATE2 is the period end and closes the PART1b and PART1c ranges. In Part4 it forms
            // the third scope branch: hired by #DATEAT, and either not terminated, terminated on
            // or after #DATEAT, or terminated after #DATE2 (on or after in Part4_2 and Part4_4).
            // Part4_1_ColN counts such employees with any EMPLOYMT tenure row mapped to COL_VAL1
            // and an occupation mapped to COL_VALN. Part4_1a to Part4_1g narrow this to pay groups
            // whose GR# APY_MSG is '1' to '7', letter a for '1' through g for '7'.
            sql = sql.Replace("#DATE2", sPaydateA);
            // #DATEAT is the census date. Total2aFT and Total2aPT count employees in post on it
            // (hired by then, termination after it or none) whose EMPLOYMT row with the latest
            // LASTUPDATEDATE has a TEN code mapped to COL_VAL1 or COL_VAL2. Total2bFT/PT sum
            // DAY_WORK_PERWEEK*8 over the same people, so two full-time staff working 5 and 6 days
            // give 40 + 48 = 88.
            sql = sql.Replace("#DATEAT", sPaydateAt);
            // #DATESICK1 and #DATESICK2 bound the LEAV_TRX dates for Part4_4. Part4_4a1 counts
            // in-scope employees with at least one SICK leave row in the window, and Part4_4a2
            // those with a HOSP row, by occupation group. An employee with both kinds of leave is
            // counted once in each.
            sql = sql.Replace("#DATESICK1", Sickdate1);
            // Part4_4b1 and Part4_4b2 sum [Day] over the matching SICK or HOSP rows instead,
            // counting null days as 0. Two SICK rows of 2 and 3 days add 5 to the employee's
            // occupation column of Part4_4b1.
            sql = sql.Replace("#DATESICK2", Sickdate2);
            // year takes the first four characters of the session LoginToken's Period,
            // upper-cased. A missing LoginToken in session, or a Period shorter than four
            // characters, makes the lines below throw.
            string year = "2009";
            ReportFlexAdapter adpRA = new ReportFlexAdapter();
            // date holds the current year and month as yyyyMM; its first four characters are the
            // other value year can take.
            string date = DateTime.Now.ToString("yyyyMM");
            if (((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4) == null)
            {
                year = date.Substring(0, 4);
            }
            else
            {
                year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4);
            }

            //define
            string oCompanyName = csReportFlex.GetCompanyNameLogon();
            // Company code and country come from the EPayrollToken in session, right-trimmed.
            // Without that token in session the member access throws.
            string oCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            string oCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();

            // An empty company code falls back to a CompanyCode looked up from Companies where the
            // code is not null. Which row DlookUpStr2 picks is left to that method.
            if (oCompanyCode == "")
            {
                oCompanyCode = adpRA.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");
            }
            if (oCountry == "")
            {
                oCountry = "SINGAPORE";
            }
            // Fetches the chosen company's name into CompanyTable below. Apostrophes in the code
            // are doubled so the value stays inside the SQL string literal, and ?? turns a null
            // lookup into an empty code.
            string DBCompany = "select Top 1 CompanyName " +
                            "  from Companies where CompanyCode='" + (oCompanyCode ?? "").Replace("'", "''") + "' ";
            // The user id comes from the session token, upper-cased.
            string userId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Selects the user id as a literal from the first Companies row with a non-empty name.
            // UserID therefore has one row when such a company exists and none otherwise, and the
            // id is quoted the same way as the company code.
            string DBUserID = "select Top 1 '" + userId.Replace("'", "''") + "' as UserID " +
                                "from Companies " +
                                "Where (IsNull(CompanyName,'') <> '') " +
                                "order by CompanyName asc";



            DataTable myData = null;
            // splitProcessReportFormatQuery runs the big statement chunk by chunk and returns
            // LMSTable with one row holding every column. A failing chunk throws with the
            // connection's error message. LoadData does not catch it, so CreateReport's catch
            // turns it into a null workbook.
            myData = splitProcessReportFormatQuery(ref dbConn, sql, ref adpRA);

            // Tables.Add throws if dbConn.dbDataSet already holds a table named LMSTable, so each
            // LoadData call needs a dataset without one. FlexCel later finds the merged row under
            // that name.
            dbConn.dbDataSet.Tables.Add(myData);

            DataSet data = new DataSet();
            DataTable _SourceTable = new System.Data.DataTable();
            DataTable _TableCompany = new System.Data.DataTable();
            DataTable _TableUserID = new System.Data.DataTable();

            // Fills CompanyTable and UserID in the same shared dataset, next to LMSTable, so the
            // template can reach all three by name.
            adpRA.FillDataSetForReport(ref dbConn, DBCompany, "CompanyTable");
            adpRA.FillDataSetForReport(ref dbConn, DBUserID, "UserID");

            // Fetches the filled tables by name so the loops below can edit their rows in place.
            _SourceTable = dbConn.dbDataSet.Tables["LMSTable"];
            _TableCompany = dbConn.dbDataSet.Tables["CompanyTable"];
            _TableUserID = dbConn.dbDataSet.Tables["UserID"];

            // Right-trims each UserID value in place. The edit changes the rows of the dataset
            // that is returned, so the template sees the trimmed text.
            foreach (DataRow row in _TableUserID.Rows)
            {
                row["UserID"] = row["UserID"].ToString().TrimEnd();
            }
            // Trims CompanyName in the same way before the dataset is handed back.
            foreach (DataRow row in _TableCompany.Rows)
            {
                row["CompanyName"] = row["CompanyName"].ToString().TrimEnd();
            }

            // Returns dbConn.dbDataSet itself. Anything else already in that dataset, such as the
            // isValid tables, also reaches FlexCel when CreateReport passes it to AddTable.
            return dbConn.dbDataSet;
        }


        /// <summary>
        /// Opens the template at fileName, fills it from LoadData's dataset with FlexCelReport, and
        /// returns the filled workbook in memory; it does not save it. Returns null when fileName
        /// is null or empty, and also when any exception is raised, including a SQL failure in
        /// LoadData. A caller cannot tell an error from an empty file name.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport(ref DbConnect dbConn, string fileName, DateTime WebDateBC1, DateTime WebDateBC2,
            DateTime WebDateA, DateTime SickDate1, DateTime SickDate2, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to create report
            /// </summary>
            try
            {
                // The XlsFile is created before the file-name check, but it is only opened and
                // filled when a name is given.
                FlexCel.XlsAdapter.XlsFile xlsfile = new FlexCel.XlsAdapter.XlsFile(true);

                // An empty or null fileName skips all work, including every database query.
                if (!string.IsNullOrEmpty(fileName))
                {
                    xlsfile.Open(fileName);

                    // The FlexCelReport is disposed when the using block ends. The returned
                    // xlsfile is a separate object and keeps the generated content.
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        System.Data.DataSet dtSource = new System.Data.DataSet();
                        // The new DataSet made on the line above is replaced by LoadData's result,
                        // which is the connection's shared dataset.
                        dtSource = LoadData(ref dbConn, WebDateBC1, WebDateBC2, WebDateA, SickDate1, SickDate2, uQuery, xQuery);

                        if (dtSource != null)
                        {
                            // AddTable with a DataSet makes all its tables available to the
                            // template under their table names, such as LMSTable, CompanyTable and
                            // UserID.
                            fr.AddTable(dtSource);
                        }

                        // Run expands the template's tags into the opened workbook itself, which
                        // is then returned.
                        fr.Run(xlsfile);
                        return xlsfile;
                    }//end using
                }
                return null;
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text containing
                // 'OutOfMemoryException'. That branch forces a garbage collection before returning
                // null; every other exception returns null directly.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }//end try
        }

        /// <summary>
        /// Loads the company profile into CompanyTable of the shared dataset through
        /// CompanynameAdapter. Returns the trimmed COMPANY value of its first row, or an empty
        /// string when the adapter reports failure.
        /// </summary>
        private string GetCompanyName(ref DbConnect dbconn)
        {
            /// <summary>
            /// this function is to get company name
            /// </summary>
            string oCompanyName = string.Empty;

            CompanynameAdapter adpC = new CompanynameAdapter();
            // CompanyTable is the same table name LoadData fills with its own company query. Here
            // it is filled by OpenTableCompanyProfile and read through the COMPANY column.
            bool blnRslt = adpC.OpenTableCompanyProfile(ref dbconn, false, "CompanyTable");
            if (blnRslt == false)
            {
                return "";
            }
            else
            {
                // Rows[0] needs at least one profile row. An empty table after a successful open
                // throws IndexOutOfRangeException, which CreateReport_New's catch turns into null.
                DataRow r = dbconn.dbDataSet.Tables["CompanyTable"].Rows[0];
                oCompanyName = r["COMPANY"].ToString().Trim();

                return oCompanyName;

            }
        }

        /// <summary>
        /// New-layout counterpart of CreateReport. LoadData_New fills the PART and ANNEX tables,
        /// and the title, company and date labels go in as report variables rather than table
        /// columns. WebDateA_New and WebDateB_New are two census dates, and WebDateRange_From/To
        /// bound the window for leavers. Return rules match CreateReport: the filled workbook, or
        /// null for an empty file name or any exception.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport_New(ref DbConnect dbConn, string fileName, DateTime WebDateA_New, DateTime WebDateB_New, DateTime WebDateRange_From, DateTime WebDateRange_To, string uQuery, string xQuery)
        {
            /// <summary>
            /// this function is to create report
            /// </summary>
            try
            {
                FlexCel.XlsAdapter.XlsFile xlsfile = new FlexCel.XlsAdapter.XlsFile(true);

                // Without a file name nothing is queried and null is returned.
                if (!string.IsNullOrEmpty(fileName))
                {
                    xlsfile.Open(fileName);

                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        System.Data.DataSet dtSource = new System.Data.DataSet();
                        dtSource = LoadData_New(ref dbConn, WebDateA_New, WebDateB_New, WebDateRange_From, WebDateRange_To, uQuery, xQuery);
                        // The variables are set only inside this check, so without data the
                        // template runs with neither tables nor labels.
                        if (dtSource != null)
                        {
                            fr.AddTable(dtSource);
                            // ReportTitle joins the start month name with the end month and year.
                            // A range from January to March of one year gives 'Labour Market
                            // Survey,January - March yyyy' in the current culture's month names.
                            fr.SetValue("ReportTitle", "Labour Market Survey," + WebDateRange_From.ToString("MMMM") + " - " + WebDateRange_To.ToString("MMMM yyyy"));
                            // GetCompanyName runs its own query on the same connection, so the
                            // company name comes from the profile table, not from LoadData_New's
                            // tables.
                            fr.SetValue("CompanyName", GetCompanyName(ref dbConn));
                            // DATEA and DATEB use dd.MM.yy, so the workbook shows two-digit years.
                            fr.SetValue("DATEA", WebDateA_New.ToString("dd.MM.yy"));
                            fr.SetValue("DATEB", WebDateB_New.ToString("dd.MM.yy"));
                            // DATERANGE shows both range ends as dd.MM.yy joined by ' to '.
                            fr.SetValue("DATERANGE", WebDateRange_From.ToString("dd.MM.yy") + " to " + WebDateRange_To.ToString("dd.MM.yy"));
                            // Label is the title's month range in upper case, for example 'JANUARY
                            // - MARCH yyyy' for a range from January to March.
                            fr.SetValue("Label", WebDateRange_From.ToString("MMMM").ToUpper() + " - " + WebDateRange_To.ToString("MMMM yyyy").ToUpper());
                        }

                        fr.Run(xlsfile);
                        return xlsfile;
                    }//end using
                }
                return null;
            }
            catch (Exception ex)
            {
                // Same handling as CreateReport: the message text decides whether a garbage
                // collection is forced, and both branches return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }//end try
        }
        /// <summary>
        /// Runs nine separate batches, each filling one named table in dbConn.dbDataSet. PART1A and
        /// PART1B are headcounts by occupation group and citizenship at two census dates, and
        /// PART2A is a headcount by education group at the second date. PART3A to PART3D count
        /// leavers in the date range for four termination-reason groups, and ANNEXA and ANNEXB list
        /// individual leavers. Nothing is split or merged: each batch result is its own table, and
        /// the whole dataset is returned.
        /// </summary>
        private System.Data.DataSet LoadData_New(ref DbConnect dbConn, DateTime WebDateA_New, DateTime WebDateB_New, DateTime WebDateRange_From, DateTime WebDateRange_To, string uQuery, string xQuery)
        {
            // One adapter serves all nine fills, and their results all go into the connection's
            // dataset.
            ReportFlexAdapter adpRFA = new ReportFlexAdapter();

            // Each batch first copies the in-scope employees into the table variable @RESULTS and
            // then counts from it, so EMPLOYEE is scanned once per batch. In scope at WebDateA_New
            // means hired on or before it and either not terminated or terminated after it, so
            // someone leaving on that very day is not counted. With CATEGORY='OCU' in the WHERE,
            // only employees whose OCU code has APY_MSG COL_VAL1 to COL_VAL4 are kept.
            string list1 = @"DECLARE @RESULTS TABLE 
(EMP_NO varchar(30), OCCUPATION_CODE varchar(100),FUND_LEVY varchar(100),APY_MSG VARCHAR(30)) 
INSERT INTO @RESULTS 
SELECT EMP_NO,OCCUPATION_CODE,FUND_LEVY,APY_MSG FROM EMPLOYEE LEFT JOIN CODE  
ON OCCUPATION_CODE=CODE 
WHERE ( 
(HIRED_DATE<=CAST('" + WebDateA_New.ToString("yyyy-MM-dd") + @"'AS DATETIME)) AND 
(TERMINATION_DATE>CAST('" + WebDateA_New.ToString("yyyy-MM-dd") + @"'AS DATETIME) OR TERMINATION_DATE IS NULL) 
) AND EMPLOYEE.EMP_NO<>'' and CODE.CATEGORY='OCU' AND APY_MSG IN ('COL_VAL1','COL_VAL2','COL_VAL3','COL_VAL4')" + uQuery + xQuery + @" 

SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY = 'CLASS1'),0)AS SGCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY = 'CLASS1'),0)AS SGCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY = 'CLASS1'),0)AS SGCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY = 'CLASS1'),0)AS SGCol4, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol4, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol4";
            // SGCol1 to SGCol4, PRCol1 to PRCol4 and ForeignCol1 to ForeignCol4 each count
            // distinct employees for one group and column, and an empty group yields 0 through
            // isnull. Example: three CLASS1 employees and one PR_ER employee, all in COL_VAL2
            // occupations, give SGCol2 = 3, PRCol2 = 1 and ForeignCol2 = 0.
            adpRFA.FillDataSetForReport(ref dbConn, list1, "PART1A");
            // Same query as PART1A, but at the second census date WebDateB_New. It fills PART1B
            // with identically named columns, and the template tells the two apart by table name.
            string list2 = @"DECLARE @RESULTS TABLE 
(EMP_NO varchar(30), OCCUPATION_CODE varchar(100),FUND_LEVY varchar(100),APY_MSG VARCHAR(30)) 
INSERT INTO @RESULTS 
SELECT EMP_NO,OCCUPATION_CODE,FUND_LEVY,APY_MSG FROM EMPLOYEE LEFT JOIN CODE  
ON OCCUPATION_CODE=CODE 
WHERE ( 
(HIRED_DATE<=CAST('" + WebDateB_New.ToString("yyyy-MM-dd") + @"'AS DATETIME)) AND 
(TERMINATION_DATE>CAST('" + WebDateB_New.ToString("yyyy-MM-dd") + @"'AS DATETIME) OR TERMINATION_DATE IS NULL) 
) AND EMPLOYEE.EMP_NO<>'' and CODE.CATEGORY='OCU' AND APY_MSG IN('COL_VAL1','COL_VAL2','COL_VAL3','COL_VAL4')" + uQuery + xQuery + @" 

SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY = 'CLASS1'),0)AS SGCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY = 'CLASS1'),0)AS SGCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY = 'CLASS1'),0)AS SGCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY = 'CLASS1'),0)AS SGCol4, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol4, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY NOT IN('PR', 'PR_ER', 'CLASS1')),0)AS ForeignCol4";
            // After this fill the dataset holds PART1A and PART1B side by side.
            adpRFA.FillDataSetForReport(ref dbConn, list2, "PART1B");

            // Education batch at WebDateB_New. It copies N1CLAIM of the employee's EDU code into
            // the APY_MSG column of @RESULTS, so the counts group by N1CLAIM values COL_VAL1 to
            // COL_VAL5. Only SG and PR columns are produced: employees with other FUND_LEVY values
            // are loaded into @RESULTS but counted in no column. isValidHighEdu lists the EDU
            // codes whose N1CLAIM is empty.
            string list3 = @"DECLARE @RESULTS TABLE 
(EMP_NO varchar(30), EDUCATION_CODE varchar(100),FUND_LEVY varchar(100),APY_MSG VARCHAR(30)) 
INSERT INTO @RESULTS 
SELECT EMP_NO,EDUCATION_CODE,FUND_LEVY,N1CLAIM FROM EMPLOYEE LEFT JOIN CODE  
ON EDUCATION_CODE=CODE 
WHERE ( 
(HIRED_DATE<=CAST('" + WebDateB_New.ToString("yyyy-MM-dd") + @"'AS DATETIME)) AND 
(TERMINATION_DATE>CAST('" + WebDateB_New.ToString("yyyy-MM-dd") + @"'AS DATETIME) OR TERMINATION_DATE IS NULL) 
) AND EMPLOYEE.EMP_NO<>'' and CODE.CATEGORY='EDU' AND N1CLAIM IN('COL_VAL1','COL_VAL2','COL_VAL3','COL_VAL4','COL_VAL5')" + uQuery + xQuery + @" 

SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY = 'CLASS1'),0)AS SGCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY = 'CLASS1'),0)AS SGCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY = 'CLASS1'),0)AS SGCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY = 'CLASS1'),0)AS SGCol4, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL5' AND FUND_LEVY = 'CLASS1'),0)AS SGCol5, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL1' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol1, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL2' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol2, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL3' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol3, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL4' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol4, 
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE APY_MSG = 'COL_VAL5' AND FUND_LEVY IN('PR', 'PR_ER')),0)AS PRCol5";
            // PART2A holds ten columns, five education groups for each of SG and PR.
            adpRFA.FillDataSetForReport(ref dbConn, list3, "PART2A");

            // Leaver batches differ from the headcounts. @RESULTS takes employees terminated
            // between WebDateRange_From and WebDateRange_To (BETWEEN includes both ends) whose
            // REASON_TERMINATE_CODE is a TER code with APY_MSG C4. The occupation group is looked
            // up inside each count. This batch fills PART3A; list5, list6 and list7 repeat it for
            // C5, C9 and C10.
            string list4 = @"DECLARE @RESULTS TABLE
 (EMP_NO varchar(30), FUND_LEVY varchar(100),OCCUPATION_CODE VARCHAR(30))
INSERT INTO @RESULTS
SELECT EMP_NO,FUND_LEVY,OCCUPATION_CODE
FROM EMPLOYEE 
WHERE
TERMINATION_DATE BETWEEN CAST ('" + WebDateRange_From.ToString("yyyy-MM-dd") + @"' AS DATETIME) AND CAST ('" + WebDateRange_To.ToString("yyyy-MM-dd") + @"' AS DATETIME)
AND REASON_TERMINATE_CODE IN (SELECT CODE FROM CODE WHERE APY_MSG='C4' AND CATEGORY='TER') AND
 EMPLOYEE.EMP_NO<>''" + uQuery + xQuery + @"
SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol4";
            // An employee whose occupation code maps to no COL_VAL group is held in @RESULTS but
            // counted in none of the twelve columns.
            adpRFA.FillDataSetForReport(ref dbConn, list4, "PART3A");

            // Same leaver count for reason group C5, filling PART3B.
            string list5 = @"DECLARE @RESULTS TABLE
 (EMP_NO varchar(30), FUND_LEVY varchar(100),OCCUPATION_CODE VARCHAR(30))
INSERT INTO @RESULTS
SELECT EMP_NO,FUND_LEVY,OCCUPATION_CODE
FROM EMPLOYEE 
WHERE
TERMINATION_DATE BETWEEN CAST ('" + WebDateRange_From.ToString("yyyy-MM-dd") + @"' AS DATETIME) AND CAST ('" + WebDateRange_To.ToString("yyyy-MM-dd") + @"' AS DATETIME)
AND REASON_TERMINATE_CODE IN (SELECT CODE FROM CODE WHERE APY_MSG='C5' AND CATEGORY='TER') AND
 EMPLOYEE.EMP_NO<>''" + uQuery + xQuery + @"
SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol4";
            adpRFA.FillDataSetForReport(ref dbConn, list5, "PART3B");

            // Same leaver count for reason group C9, filling PART3C.
            string list6 = @"DECLARE @RESULTS TABLE
 (EMP_NO varchar(30), FUND_LEVY varchar(100),OCCUPATION_CODE VARCHAR(30))
INSERT INTO @RESULTS
SELECT EMP_NO,FUND_LEVY,OCCUPATION_CODE
FROM EMPLOYEE 
WHERE
TERMINATION_DATE BETWEEN CAST ('" + WebDateRange_From.ToString("yyyy-MM-dd") + @"' AS DATETIME) AND CAST ('" + WebDateRange_To.ToString("yyyy-MM-dd") + @"' AS DATETIME)
AND REASON_TERMINATE_CODE IN (SELECT CODE FROM CODE WHERE APY_MSG='C9' AND CATEGORY='TER') AND
 EMPLOYEE.EMP_NO<>''" + uQuery + xQuery + @"
SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol4";
            adpRFA.FillDataSetForReport(ref dbConn, list6, "PART3C");

            // Same leaver count for reason group C10, filling PART3D.
            string list7 = @"DECLARE @RESULTS TABLE
 (EMP_NO varchar(30), FUND_LEVY varchar(100),OCCUPATION_CODE VARCHAR(30))
INSERT INTO @RESULTS
SELECT EMP_NO,FUND_LEVY,OCCUPATION_CODE
FROM EMPLOYEE 
WHERE
TERMINATION_DATE BETWEEN CAST ('" + WebDateRange_From.ToString("yyyy-MM-dd") + @"' AS DATETIME) AND CAST ('" + WebDateRange_To.ToString("yyyy-MM-dd") + @"' AS DATETIME)
AND REASON_TERMINATE_CODE IN (SELECT CODE FROM CODE WHERE APY_MSG='C10' AND CATEGORY='TER') AND
 EMPLOYEE.EMP_NO<>''" + uQuery + xQuery + @"
SELECT isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY='CLASS1'),0)AS SGCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY IN('PR','PR_ER')),0)AS PRCol4,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol1,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol2,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol3,
isnull((Select COUNT(distinct EMP_NO)  from @RESULTS 
WHERE OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') AND FUND_LEVY NOT IN ('PR','PR_ER','CLASS1')),0)AS ForeignCol4";
            adpRFA.FillDataSetForReport(ref dbConn, list7, "PART3D");

            // Lists each leaver in the range whose reason group is C4 or C5 and whose FUND_LEVY is
            // CLASS1, PR or PR_ER. UEN is the TRANSVALUE of the employer's STATUTORY row with
            // TRANSTYPE CPFACCNO. Because TRANSTYPE is tested in the WHERE, an employee whose
            // company has no such row is left out. CITIZENSHIP reads 'SINGAPORE CITIZEN' for
            // CLASS1 and 'PR' otherwise, and rows are ordered by OCC_GROUP.
            string list8 = @"SELECT 
 TRANSVALUE AS UEN,
 TERMINATION_DATE,EMP_NAME,
 CASE 
 WHEN FUND_LEVY='CLASS1' THEN 'SINGAPORE CITIZEN'
 ELSE 'PR' END AS CITIZENSHIP,
 NEW_IC,SEX,
 (SELECT DISTINCT N1CLAIM FROM CODE WHERE CATEGORY='OCU' AND CODE.CODE=OCCUPATION_CODE) AS OCC_GROUP,
 CASE WHEN
 (SELECT TOP 1 TENURE_SERV FROM EMPLOYMT C WHERE EMP_NO = EMPLOYEE.EMP_NO ORDER BY ID DESC) IN
 (Select DISTINCT CODE from code where APYMSG = 'COL_VAL1' and code.category = 'TEN')
 THEN 'Permanent'
 WHEN
 (SELECT TOP 1 TENURE_SERV FROM EMPLOYMT C WHERE EMP_NO = EMPLOYEE.EMP_NO ORDER BY ID DESC) IN
 (Select CODE from code where APYMSG = 'COL_VAL2' and code.category = 'TEN') THEN 'Contract'
 ELSE '' END AS EMPLOYEE_TYPE,
 (SELECT DISTINCT APY_MSG FROM CODE WHERE EDUCATION_CODE=CODE AND CATEGORY='EDU')AS EDUCATION,
 (SELECT MobileNumber FROM Addresses where ISDEFAULT='T' AND EMPLOYEE.EMP_NO=Addresses.EMP_NO)AS TELNO
 FROM EMPLOYEE LEFT JOIN STATUTORY ON COMPANY_CODE=STATUTORY.COMPANYCODE
 WHERE
 TRANSTYPE='CPFACCNO'AND 
TERMINATION_DATE BETWEEN CAST ('" + WebDateRange_From.ToString("yyyy-MM-dd") + @"' AS DATETIME) AND CAST ('" + WebDateRange_To.ToString("yyyy-MM-dd") + @"' AS DATETIME)
 AND REASON_TERMINATE_CODE IN (SELECT CODE FROM CODE WHERE APY_MSG IN('C4','C5') AND CATEGORY='TER') AND
 EMPLOYEE.EMP_NO<>'' AND FUND_LEVY IN ('CLASS1','PR','PR_ER')" + uQuery + xQuery + @"
 ORDER BY OCC_GROUP";
            // OCC_GROUP is the N1CLAIM of the employee's OCU code, the column isValidOccu_AnnexA
            // checks. EMPLOYEE_TYPE comes from the tenure code of the EMPLOYMT row with the
            // highest ID: 'Permanent', 'Contract' or empty. EDUCATION is the APY_MSG of the EDU
            // code, checked by isValidEdu, and TELNO is the mobile number of the default address.
            // The DISTINCT and address subqueries must each return at most one row per employee,
            // or the batch fails.
            adpRFA.FillDataSetForReport(ref dbConn, list8, "ANNEXA");

            // ANNEXB lists only reason group C5 leavers, with the same UEN, citizenship and
            // STATUTORY rules as ANNEXA. Here OCC_GROUP is '1' to '4', taken from the OCU code's
            // APY_MSG COL_VAL1 to COL_VAL4 and tested in that order, and it is null when none
            // matches. EDUCATION is the EDU code's [DESC] text. Ascending order puts null groups
            // first, since SQL Server sorts nulls lowest.
            string list9 = @"SELECT 
 TRANSVALUE AS UEN,
 TERMINATION_DATE,EMP_NAME,
 CASE 
 WHEN FUND_LEVY='CLASS1' THEN 'SINGAPORE CITIZEN'
 ELSE 'PR' END AS CITIZENSHIP,
 NEW_IC,SEX,
 CASE 
 WHEN OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL1' and code.category='OCU') THEN '1'
 WHEN OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL2' and code.category='OCU') THEN '2'
 WHEN OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL3' and code.category='OCU') THEN '3'
 WHEN OCCUPATION_CODE IN(Select CODE from code where APY_MSG = 'COL_VAL4' and code.category='OCU') THEN '4'
 END AS OCC_GROUP,
 (SELECT [DESC] FROM CODE WHERE EDUCATION_CODE=CODE AND CATEGORY='EDU')AS EDUCATION,
 (SELECT MobileNumber FROM Addresses where ISDEFAULT='T' AND EMPLOYEE.EMP_NO=Addresses.EMP_NO)AS TELNO
 FROM EMPLOYEE LEFT JOIN STATUTORY ON COMPANY_CODE=STATUTORY.COMPANYCODE
 WHERE
 TRANSTYPE='CPFACCNO'AND 
TERMINATION_DATE BETWEEN CAST ('" + WebDateRange_From.ToString("yyyy-MM-dd") + @"' AS DATETIME) AND CAST ('" + WebDateRange_To.ToString("yyyy-MM-dd") + @"' AS DATETIME)
 AND REASON_TERMINATE_CODE IN (SELECT CODE FROM CODE WHERE APY_MSG='C5' AND CATEGORY='TER') AND
 EMPLOYEE.EMP_NO<>'' AND FUND_LEVY IN ('CLASS1','PR','PR_ER')" + uQuery + xQuery + @"
 ORDER BY OCC_GROUP";
            adpRFA.FillDataSetForReport(ref dbConn, list9, "ANNEXB");
            // Returns the shared dataset, which now holds PART1A, PART1B, PART2A, PART3A to
            // PART3D, ANNEXA and ANNEXB alongside anything it held before.
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Breaks one long SELECT into separately executed chunks and merges their single result
        /// rows into a new table named LMSTable. The separator is a comma, a space, two CRLF line
        /// breaks and a space, which matches the blank lines between column groups in LoadData's
        /// verbatim SQL. A chunk that no longer begins with 'Select' gets 'Select ' put in front,
        /// turning its column list into a statement of its own.
        /// </summary>
        private DataTable splitProcessReportFormatQuery(ref DbConnect dbconn, string SQL, ref ReportFlexAdapter adpRFA)
        {
            // Because the separator holds \r\n, it matches only where the SQL text has CRLF line
            // breaks. With other line endings nothing splits, and the whole statement runs as one
            // chunk.
            string[] splitQuery = new string[] { ", \r\n\r\n " };
            // Example: 'Select a as X, \r\n\r\n isnull(b,0) as Y' splits into 'Select a as X' and
            // 'isnull(b,0) as Y', and the second becomes 'Select isnull(b,0) as Y'.
            // StringSplitOptions.None keeps empty pieces, so two separators in a row would give a
            // bare 'Select ' statement.
            string[] queries = SQL.Split(splitQuery, StringSplitOptions.None);
            int queriesNo = 0;
            foreach (string q in queries)
            {
                string sql = q;
                // The StartsWith test is case-sensitive, so a chunk beginning with lower-case
                // 'select' would still be prefixed.
                if (!q.StartsWith("Select")) sql = "Select " + q;
                // Each chunk fills its own SplitTableN in the shared dataset, with N counting from
                // 0, so the merge below can find the tables in order.
                bool rslt = adpRFA.FillDataSetForReport(ref dbconn, sql, "SplitTable" + queriesNo.ToString().Trim());
                // A failed chunk stops the method with an exception carrying the connection's
                // error text. Chunks already filled stay in the dataset under their SplitTable
                // names, because they are only removed in the merge loop.
                if (!rslt) { throw new Exception(dbconn.ErrMsg.ToString().Trim()); }
                queriesNo++;
            }

            // output starts with no columns and one empty row. Each chunk's columns are appended
            // in chunk order, and their values are copied into that single row.
            DataTable output = new DataTable("LMSTable");
            output.Rows.Add(output.NewRow());
            for (int i = 0; i < queriesNo; i++)
            {
                DataTable temp = dbconn.dbDataSet.Tables["SplitTable" + i.ToString().Trim()];
                foreach (DataColumn column in temp.Columns)
                {

                    // Columns.Add throws DuplicateNameException when two chunks use the same
                    // alias, so aliases must be unique across the whole statement. Only row 0 of
                    // each chunk is read, and a chunk built from scalar subqueries with no FROM
                    // returns exactly one row.
                    output.Columns.Add(column.ColumnName, column.DataType);
                    output.Rows[0][column.ColumnName] = temp.Rows[0][column.ColumnName];


                }
                // Each SplitTable is removed once copied. This leaves the dataset free of those
                // names, so the next call can reuse them without clashing.
                dbconn.dbDataSet.Tables.Remove("SplitTable" + i.ToString().Trim());
            }

            // AcceptChanges marks the merged row as unchanged before the table is returned and
            // added to the dataset.
            output.AcceptChanges();
            return output;
        }

    }
}
