/*
 * Assembles the tables for a report of pay-code totals (TOTAL_CPF, VOLCPF, CDAC, MOSQ, SINDA,
 * COMC, EUCF, SDF, FWL) for one payroll period and one statutory account. LoadDataCPFVol first
 * copies the period's pay transactions, year-to-date rows and employee status rows into per-user
 * work tables. It then builds one SQL text per report section, points most of them at those copies
 * by renaming tables inside the text, and fills each result into the connection's data set under a
 * fixed table name. CPFVolSqlNumber turns the three user-entered amounts into numeric literals
 * before they are spliced into the SQL. Every statement runs through one ReportFlexAdapter on the
 * same DbConnect, and each work table must exist before the queries that read it run.
 */
using System;
using System.Web;
using System.Globalization;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class csWebCPFReturn
    {
        /// <summary>
        /// Turns a user-entered amount into a numeric literal that the SQL texts carry unquoted, as
        /// in "+ 20 as FWL". Under an en-US culture "1,234.50" becomes "1234.5". Under a culture
        /// whose decimal mark is a comma, "12,5" becomes "12.5". Null, empty or unparsable text
        /// gives "0", so the spliced expressions still parse.
        /// </summary>
        private static string CPFVolSqlNumber(string value)
        {
            double number;
            // NumberStyles.Float accepts leading and trailing white space, a sign, a decimal point
            // and an exponent. AllowThousands adds the current culture's group separator. Parsing
            // with CultureInfo.CurrentCulture reads the figure the way the user's locale writes
            // it.
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number))
            {
                // Printing with the invariant culture always uses a point as the decimal mark and
                // no group separators, which is the form a SQL numeric literal needs, whatever
                // culture the request runs under.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // A failed parse returns "0" rather than throwing. The caller's arithmetic then adds
            // nothing, and its SELECT lists stay syntactically complete.
            return "0";
        }

        /// <summary>
        /// Produces the report data set for the session's selected period and the account given by
        /// sAccNo and sAccType. The steps run in a fixed order. First it drops and rebuilds three
        /// per-user copies (transactions, year-to-date, status) and builds the section texts. Next
        /// it builds the per-user transaction table strPayTrxZ and rewrites table names in the
        /// texts. Last it fills each result into dbConn.dbDataSet. ischkExcludeFWL decides whether
        /// the FWL count, title and total appear in the summary row. The session must hold
        /// period_selection and EPayrollToken, or the casts and Substring calls throw.
        /// </summary>
        private System.Data.DataSet LoadDataCPFVol(ref DbConnect dbConn, csWebCPFReturn.ReportType reportType, string sAccNo, string sAccType, string WebNumInterestCPF, string WebNumInterestFWL, string WebNumAddFWL, string DDLAccountNo, string ddlAccountType, bool ischkExcludeFWL)
        {
            string text = "20091201";
            // The session period is expected as yyyyMM. Appending "01" gives a yyyyMMdd string, so
            // "202403" becomes "20240301". Each query takes text.Substring(0, 6) to get "202403"
            // back, and the summary query casts the full string to DateTime. If the session value
            // is missing, only "01" is left, and Substring(0, 6) throws
            // ArgumentOutOfRangeException.
            text = (string)HttpContext.Current.Session["period_selection"] + "01";
            // The logon user id, upper-cased, becomes the suffix of every work table name, so
            // different users get separate tables. The cast throws if the session holds no
            // EPayrollToken.
            string logonUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // The unescaped account number and type are kept on the instance. Only the escaped
            // copies built next are placed inside SQL text.
            this.saccno = sAccNo;
            this.sacctype = sAccType;
            // Doubling each single quote keeps the value inside the '...' literal it is placed in,
            // so O'1 becomes O''1. Null becomes an empty string so the string building below does
            // not throw.
            string sqlAccNo = (sAccNo ?? string.Empty).Replace("'", "''");
            string sqlAccType = (sAccType ?? string.Empty).Replace("'", "''");
            // The three amounts go unquoted into SELECT lists (InterestCPF, InterestFWL, AddFWL
            // and the FWL sums). They are therefore turned into plain invariant numbers first, and
            // anything unparsable becomes 0.
            WebNumInterestCPF = CPFVolSqlNumber(WebNumInterestCPF);
            WebNumInterestFWL = CPFVolSqlNumber(WebNumInterestFWL);
            WebNumAddFWL = CPFVolSqlNumber(WebNumAddFWL);
            // One adapter and the same dbConn carry every statement. This matters for #-prefixed
            // work tables, which SQL Server keeps only for the connection that created them.
            ReportFlexAdapter reportFlexAdapter = new ReportFlexAdapter();
            // When Sql_Limit_Access is "1", the name gets a leading #, which SQL Server treats as
            // a local temporary table. Otherwise an ordinary table is created per user and stays
            // until it is dropped. For user JDOE this gives #PTRX_G_JDOE or PTRX_G_JDOE. This name
            // is for the filtered P_HTRX copy.
            string strPayTrxGroup = ((EPayrollSession.Sql_Limit_Access == "1")?"#PTRX_G_":"PTRX_G_") + logonUser;
            // Name of the per-user copy of the period's YTDEMPL rows, built with the same # rule
            // and user suffix.
            string strYTDEMPLGroup = ((EPayrollSession.Sql_Limit_Access == "1")?"#YEMPL_G_":"YEMPL_G_") + logonUser;
            // Name of the per-user copy of the V_EMPLOYEE_STATUS rows for the period.
            string strVStatus = ((EPayrollSession.Sql_Limit_Access == "1")?"#V_EMPSTAT_":"V_EMPSTAT_") + logonUser;
            // Name of the wider per-user transaction table that the summary and head-count queries
            // read. It is dropped and rebuilt later, just before those queries are filled.
            string strPayTrxZ = ((EPayrollSession.Sql_Limit_Access == "1")?"#Temp_PHTRX_Z_":"Temp_PHTRX_Z_") + logonUser;
            bool flag = false;
            // Each work table is dropped before it is created again, so a second run by the same
            // user starts from empty tables. The drop's result is not checked. When the table does
            // not exist, the statement fails and the method carries on to the CREATE.
            reportFlexAdapter.UpdateQuery2(ref dbConn, " drop table " + strPayTrxGroup + " ");
            reportFlexAdapter.UpdateQuery2(ref dbConn, " drop table " + strYTDEMPLGroup + " ");
            reportFlexAdapter.UpdateQuery2(ref dbConn, " drop table " + strVStatus + " ");
            // The transaction copy holds only the selected period and only employees with a VOLCPF
            // row in that period. It leaves out rows whose TRIAL_RUN is 'T'; isnull makes a null
            // TRIAL_RUN count as not 'T'. Amount and rate columns are read through the
            // Query.Decrypt expression for EPayrollSession.IsEncrypt and aliased back to their own
            // names. Queries later renamed to this table therefore read them under plain column
            // names. INSERT ... SELECT maps columns by position, so the SELECT must list them in
            // the CREATE's order.
            string text5 = "Create Table " + strPayTrxGroup + " ([ID] [int] NOT NULL,[PERIOD] [nchar](6) NULL,[CYCLE] [nchar](1) NULL,[EMPCODE] [nchar](12) NULL,[NO] [int] NULL,\r\n[PAYCODE] [nchar](20) NULL,[AMT_EE] [float] NULL,[AMT_ER] [float] NULL,[DEPARTMENT] [nchar](12) NULL,[COSTCENTER] [nchar](12) NULL,[CATEGORY] [nchar](12) NULL,\r\n[COMPANY] [nchar](12) NULL,[TRANSTYPE] [nchar](8) NULL,[CPFREFERENCE] [nvarchar](50) NULL,[CPFTYPE] [nchar](1) NULL,[CURR_CODE] [nchar](12) NULL,[FAMOUNT] [float] NULL,\r\n[RATE] [float] NULL,[FREQUENCY] [float] NULL,[OT_TYPE] [varchar](15) NULL,[DESCR] [nchar](50) NULL,[DAY] [float] NULL,[HOUR] [float] NULL,[HOURLYRATE] [float] NULL,\r\n[DAILYRATE] [float] NULL,[DAILYAMT] [float] NULL,[HOURLYAMT] [float] NULL,[SCURR_CODE] [nchar](12) NULL,[FCURR_CODE] [nchar](40) NULL,[EXCHANGE_RATE] [float] NULL,\r\n[FAMOUNT_EE] [float] NULL,[FAMOUNT_ER] [float] NULL,[CV_AMT_EE] [float] NULL,[CV_AMT_ER] [float] NULL,[BASE_EXCHANGE_RATE] [float] NULL,[FACTOR] [float] NULL,[BATCH_GROUP] [nvarchar](25) NULL,\r\n[TRIAL_RUN] [nvarchar](1) NULL,[SPLIT_AMT] [varchar](1) NULL,[SECTION] [nvarchar](12) NULL,[DIVISION] [nvarchar](12) NULL,[CLASSIFICATION_CODE] [nvarchar](12) NULL);\r\nINSERT INTO " + strPayTrxGroup + "\r\n" + 
                             "Select ID,PERIOD,CYCLE,EMPCODE,NO,PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE ," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER ,DEPARTMENT,COSTCENTER,CATEGORY, COMPANY,TRANSTYPE,CPFREFERENCE,CPFTYPE,CURR_CODE,FAMOUNT," + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE,FREQUENCY,OT_TYPE,DESCR, DAY,HOUR, " + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE ," + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + " DAILYRATE," + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) + " DAILYAMT ," + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + " HOURLYAMT, SCURR_CODE,FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + " FAMOUNT_EE ," + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt) + " FAMOUNT_ER ," + Query.Decrypt("CV_AMT_EE", EPayrollSession.IsEncrypt) + " CV_AMT_EE," + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) + " CV_AMT_ER ,BASE_EXCHANGE_RATE,FACTOR, BATCH_GROUP, TRIAL_RUN,SPLIT_AMT,SECTION,DIVISION,CLASSIFICATION_CODE \r\n" + 
                             "From P_HTRX Where period='" + text.Substring(0, 6) + "'  and EMPCODE in (Select EMPCODE from P_HTRX KKH Where PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD and isnull(KKH.TRIAL_RUN,space(0)) <> 'T')  and isnull(TRIAL_RUN,space(0)) <> 'T' ";
            flag = reportFlexAdapter.UpdateQuery2(ref dbConn, text5);
            // The year-to-date copy keeps the period's YTDEMPL rows for employees who have a
            // VOLCPF transaction in P_HTRX for the same period. This filter does not test
            // TRIAL_RUN. Each wage and contribution column goes through Query.Decrypt and keeps
            // its name. As above, the SELECT order must match the CREATE column order.
            text5 = "CREATE TABLE " + strYTDEMPLGroup + "([ID] [int] ,[EMP_CODE] [nchar](12) NOT NULL,[PERIOD] [nchar](6) NOT NULL,[CYCLE] [nchar](1) NOT NULL,\r\n[CPFOWWAGE] [float] NULL,[CPFAWWAGE] [float] NULL,[EMPLOYEECPF] [float] NULL,[EMPLOYERCPF] [float] NULL,[OTWAGE] [float] NULL,[NPLWAGE] [float] NULL,\r\n" +
                    "[NPLDAY] [float] NULL,[ABSENTDAY] [float] NULL,[WORKDAY] [float] NULL,[GROSSWAGE] [float] NULL,[GRP_BASIC] [float] NULL,[GRP_ALLOWANCE] [float] NULL,\r\n" +
                    "[GRP_TOTAL] [float] NULL,[GRP_C_SHIFT] [float] NULL,[GRP_1_SHIFT] [float] NULL,[GRP_2_SHIFT] [float] NULL,[GRP_3_SHIFT] [float] NULL,[GRP_4_SHIFT] [float] NULL,\r\n" +
                    "[GRP_5_SHIFT] [float] NULL,[GRP_6_SHIFT] [float] NULL,[GRP_AVG_SHIFT] [float] NULL,[GRP_D_RATE] [float] NULL,[GRP_H_RATE] [float] NULL,[ACTUAL_AW_PAID] [float] NULL,\r\n" +
                    "[OWCPFEMPEE] [float] NULL,[OWCPFEMPER] [float] NULL,[AWCPFEMPEE] [float] NULL,[AWCPFEMPER] [float] NULL,[NSPOT] [float] NULL,[NSPSHIFT] [float] NULL,[NSPALLW] [float] NULL,\r\n" +
                    "[NSPDAILY] [float] NULL,[NSPRATE] [float] NULL,[MSOWAGE] [float] NULL,[MSO] [float] NULL,[BONUSP] [float] NULL,[BONUSPEE] [float] NULL,[BONUSPER] [float] NULL,\r\n" +
                    "[ADJCPFWAGE] [float] NULL,[CPFMAXBAL] [float] NULL,[MSOADDWAGE] [float] NULL,[MSOADD] [float] NULL,[UNIONWAGE] [float] NULL,[ORI_OWWAGE] [float] NULL,[ORI_AWWAGE] [float] NULL);\r\n" +
                    "INSERT INTO " + strYTDEMPLGroup + "\r\n" + 
                    "Select ID,EMP_CODE,PERIOD,CYCLE," + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " CPFOWWAGE ," + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " CPFAWWAGE," + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + " EMPLOYEECPF, " + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + " EMPLOYERCPF," + Query.Decrypt("OTWAGE", EPayrollSession.IsEncrypt) + " OTWAGE , " + Query.Decrypt("NPLWAGE", EPayrollSession.IsEncrypt) + " NPLWAGE ," + Query.Decrypt("NPLDAY", EPayrollSession.IsEncrypt) + " NPLDAY ," + Query.Decrypt("ABSENTDAY", EPayrollSession.IsEncrypt) + " ABSENTDAY," + Query.Decrypt("WORKDAY", EPayrollSession.IsEncrypt) + " WORKDAY ," + Query.Decrypt("GROSSWAGE", EPayrollSession.IsEncrypt) + " GROSSWAGE , " + Query.Decrypt("GRP_BASIC", EPayrollSession.IsEncrypt) + " GRP_BASIC, " + Query.Decrypt("GRP_ALLOWANCE", EPayrollSession.IsEncrypt) + " GRP_ALLOWANCE," + Query.Decrypt("GRP_TOTAL", EPayrollSession.IsEncrypt) + " GRP_TOTAL," + Query.Decrypt("GRP_C_SHIFT", EPayrollSession.IsEncrypt) + " GRP_C_SHIFT," + Query.Decrypt("GRP_1_SHIFT", EPayrollSession.IsEncrypt) + " GRP_1_SHIFT," + Query.Decrypt("GRP_2_SHIFT", EPayrollSession.IsEncrypt) + " GRP_2_SHIFT ," + Query.Decrypt("GRP_3_SHIFT", EPayrollSession.IsEncrypt) + " GRP_3_SHIFT , " + Query.Decrypt("GRP_4_SHIFT", EPayrollSession.IsEncrypt) + " GRP_4_SHIFT ," + Query.Decrypt("GRP_5_SHIFT", EPayrollSession.IsEncrypt) + " GRP_5_SHIFT," + Query.Decrypt("GRP_6_SHIFT", EPayrollSession.IsEncrypt) + " GRP_6_SHIFT ," + Query.Decrypt("GRP_AVG_SHIFT", EPayrollSession.IsEncrypt) + " GRP_AVG_SHIFT ," + Query.Decrypt("GRP_D_RATE", EPayrollSession.IsEncrypt) + " GRP_D_RATE ," + Query.Decrypt("GRP_H_RATE", EPayrollSession.IsEncrypt) + " GRP_H_RATE ," + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ACTUAL_AW_PAID, " + Query.Decrypt("OWCPFEMPEE", EPayrollSession.IsEncrypt) + " OWCPFEMPEE," + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + " OWCPFEMPER ," + Query.Decrypt("AWCPFEMPEE", EPayrollSession.IsEncrypt) + " AWCPFEMPEE," + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + " AWCPFEMPER," + Query.Decrypt("NSPOT", EPayrollSession.IsEncrypt) + " NSPOT," + Query.Decrypt("NSPSHIFT", EPayrollSession.IsEncrypt) + " NSPSHIFT, " + Query.Decrypt("NSPALLW", EPayrollSession.IsEncrypt) + " NSPALLW," + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + " NSPDAILY ," + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + " NSPRATE," + Query.Decrypt("MSOWAGE", EPayrollSession.IsEncrypt) + " MSOWAGE ," + Query.Decrypt("MSO", EPayrollSession.IsEncrypt) + " MSO ," + Query.Decrypt("BONUSP", EPayrollSession.IsEncrypt) + " BONUSP," + Query.Decrypt("BONUSPEE", EPayrollSession.IsEncrypt) + " BONUSPEE ," + Query.Decrypt("BONUSPER", EPayrollSession.IsEncrypt) + " BONUSPER," + Query.Decrypt("ADJCPFWAGE", EPayrollSession.IsEncrypt) + " ADJCPFWAGE," + Query.Decrypt("CPFMAXBAL", EPayrollSession.IsEncrypt) + " CPFMAXBAL," + Query.Decrypt("MSOADDWAGE", EPayrollSession.IsEncrypt) + " MSOADDWAGE," + Query.Decrypt("MSOADD", EPayrollSession.IsEncrypt) + " MSOADD," + Query.Decrypt("UNIONWAGE", EPayrollSession.IsEncrypt) + " UNIONWAGE," + Query.Decrypt("ORI_OWWAGE", EPayrollSession.IsEncrypt) + " ORI_OWWAGE," + Query.Decrypt("ORI_AWWAGE", EPayrollSession.IsEncrypt) + " ORI_AWWAGE\r\n" + 
                    "from YTDEMPL Where period='" + text.Substring(0, 6) + "'  and EMP_CODE in (Select EMPCODE from P_HTRX KKH Where PAYCODE='VOLCPF' and KKH.PERIOD=YTDEMPL.PERIOD)   ";
            flag = reportFlexAdapter.UpdateQuery2(ref dbConn, text5);
            // The status copy takes every V_EMPLOYEE_STATUS row of the period with SELECT *. The
            // view's column count and order must therefore match this CREATE list exactly. A
            // column added to or moved in the view makes the INSERT fail or puts values in the
            // wrong columns.
            text5 = "Create Table " + strVStatus + " (EMP_Status nvarchar(1),PERIOD nchar(6) NOT NULL,Start_Date datetime,End_Date datetime,\r\n" +
                    "Mid_Date datetime,LStart_Date datetime,LEnd_Date datetime,LMid_Date datetime,cLperiod int,cTperiod int,cPeriod int,EMP_NO nchar(12) NOT NULL,\r\n" +
                    "EMP_NAME nchar(50),SURNAME nvarchar(20),MIDDLENAME nvarchar(20),FIRSTNAME nvarchar(20),EMP_ALIAS nchar(30),EMP_NATIVE_NAME nvarchar(50),\r\n" +
                    "BLOOD_TYPE nchar(4),FWL_TO_PR_DATE datetime,DOB datetime,SEX nchar(1),MARITAL_STATUS nchar(1),SEX_TITLE nchar(8),DEPENDENT_CHILD int,RACE_CODE nchar(12),\r\n" +
                    "NATIONAL_CODE nchar(12),RELIGION_CODE nchar(12),OLD_IC nchar(18),NEW_IC nchar(18),PASSPORT_NO nchar(18),PASSPORT_ISSUE_DATE datetime,PASSPORT_EXPIRE_DATE datetime,\r\n" +
                    "PASSPORT_VALIDITY datetime,IC_COLOR nchar(1),IC_CHECK_NO nchar(2),PR_APPROVE_DATE datetime,PAY_GROUP nchar(8),MESSAGE1 nchar(50),MESSAGE2 nchar(50),IC_EXPIRED_DATE datetime,\r\n" +
                    "SPOUSE_MARRIED_DATE datetime,E_PASS nchar(250),DOBCTRY nchar(16),HIRED_DATE datetime,SUPERVISORCODE2 nchar(12),SUPERVISORNAME2 nchar(50),CITIZEN_CODE nchar(8),CLASSIFICATION_CODE nchar(12),\r\n" +
                    "EDUCATION_CODE nchar(12),PHOTOGRAPH image,HIDE_WAGE nchar(40),PAY_TYPE nchar(25),MID_MTH_AMT float,MID_MTH_PERCENT float,BONUS_FACTOR float,BASE_WAGE float,INCREMENT float,FUND_AC_NO nchar(18),\r\n" +
                    "FUND_LEVY nchar(12),BATCH_NO nchar(12),INCOME_TAX_AC_NO nchar(18),IS_CHG_FUND nchar(40),CATEGORY nchar(8),WP_TYPE nchar(40),EMP_PASS_ISSUE_DATE datetime,EMP_PASS_EFFECTIVE datetime,WORKPERMIT_DURATION int,\r\n" +
                    "EMP_PASS_EXPIRY datetime,EMP_PASS_CANCEL datetime,RENEWAL nchar(40),TERMINATION_STATUS nchar(2),TERMINATION_DATE datetime,IS_SEMI_MTH nchar(1),LAST_PAYMENT_DATE datetime,BRANCH_CODE nchar(12),LOCATION_CODE nchar(12),\r\n" +
                    "EMP_PASS_AC_NO nchar(18),BENEFIT_SCHEME nchar(12),LOCAL_CURR_CODE nchar(8),FCURR_CODE nchar(8),STOP_STDATE datetime,STOP_ENDDATE datetime,NK_NO nchar(2),RFUND_CODE1 nchar(8),RFUND_CODE2 nchar(8),HRS_WORK_PERYEAR float,DAY_WORK_PERWEEK float, \r\n" +
                    "NPLRATE_FMLR_CODE nchar(2),IS_CP22A_OLD nchar(2),FUND_INITIAL nchar(3),JOB_GRADE_CODE nchar(12),DAYRATE_FMLR_CODE nchar(2),SERVICE_CODE nchar(8),SVS_PERIOD nchar(1),SERVICE_POINT float,POINT_AMT float,SVS_PERCENT float,LEAVE_SCHEME nchar(8), \r\n" +
                    "TOTAL_SERVAMT float,SUPERVISOR_CODE nvarchar(12),SUPERVISOR_CODE2 nvarchar(12),SUPERVISOR_CODE3 nvarchar(12),STIN nvarchar(12),STIN2 nvarchar(12),STIN3 nvarchar(12),INC_DATE datetime,IS_SOCSO_OLD nchar(1),CATEGORY_CODE nvarchar(12),FUND_CLASS nchar(1));" +
                    "Insert into " + strVStatus + "\r\nSelect * From V_EMPLOYEE_STATUS " +
                    " AA Where period='" + text.Substring(0, 6) + "' ";
            // After these three statements the per-user copies exist for this period. The texts
            // below are written against the base table names and only point at the copies once the
            // Replace chains further down have run.
            flag = reportFlexAdapter.UpdateQuery2(ref dbConn, text5);

            // Section A: employees with status 'E'; a null status reads as 'F' and drops out. Each
            // money column is a correlated P_HTRX sum for one pay code, employee and period, and
            // Isnull turns no rows into 0. TOTAL_CPF is the absolute value of the TOTAL_CPF sum
            // minus the VOLCPF sum, so 1500 and 200 give 1300. FWL is the absolute employer FWL
            // sum plus AddFWL. A row needs a non-zero VOLCPF sum or a category, plus a P_HTRX row
            // in a company that STATUTORY lists for the account. The UNION adds one constant ct =
            // 0 row, so the table is never empty.
            string text65 = " Select *  " +
                                "from " +
                                " ( " +
                                "SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='FWL')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )  " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) + " + WebNumAddFWL + " as FWL ,   " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                 (PAYCODE='SDF')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as SDF,    " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='CPF_WAGE')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as CPF_WAGE,   " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='NETT_WAGE')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                                "as NETT_WAGE,   " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='VOLCPF')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )    " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) as VOLCPF,  " +

                                "Abs(isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='TOTAL_CPF')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                                " - isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +
                                "                  (PAYCODE='VOLCPF')  " +
                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +
                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +
                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) ) " +
                                " as TOTAL_CPF,   " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='CDAC')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as CDAC,  " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='SINDA')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as SINDA,  " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='COMC')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as COMC,  " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='MOSQ')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as MOSQ,  " +

                                "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='EUCF')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                                " as EUCF,dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash,   " +

                                "Abs(SUM(isnull(YTDEMPL.CPFOWWAGE,0))) AS CPFOWWAGE,   " +

                                "Abs(SUM(Isnull(YTDEMPL.CPFAWWAGE,0))) AS CPFAWWAGE   " +

                                "FROM    " +

                                "V_Employee_Status " +
                                " AA,    " +
                                "YTDEMPL   " +
                                " WHERE    " +
                                "( (Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                                "                  (PAYCODE='VOLCPF')  " +

                                "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )  " +

                                "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                                "                  and (AA.Period=P_HTRX.PERIOD) ),0)  <> 0)    " +

                                "  or (not AA.category is null) ) " +

                                "  and   " +

                                "( YTDEMPL.EMP_CODE = AA.EMP_NO )     " +

                                "	 and (YTDEMPL.PERIOD= " + text.Substring(0, 6) + ")     " +

                                "	 and (AA.Period=YTDEMPL.PERIOD)     " +

                                "and Isnull(Emp_Status,'F') in ('E')" +

                                "and EMP_CODE in (Select EMPCODE From P_HTRX Where Period=" + text.Substring(0, 6) + " and " +

                                "Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )) " + 

                                ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "  " +

                                " GROUP BY         " +

                                "	 YTDEMPL.PERIOD ,     " +
                                "	 YTDEMPL.EMP_CODE,        " +
                                "	 AA.EMP_NO ,        " +
                                "	 AA.EMP_NAME ,    " +
                                "	 AA.FUND_AC_NO ,      " +
                                "	 AA.HIRED_DATE ,      " +
                                "	 AA.IS_SOCSO_OLD,    " +
                                "	 AA.PR_APPROVE_DATE, AA.INC_DATE,      " +
                                "	 AA.TERMINATION_DATE ,    " +
                                "	 AA.LAST_PAYMENT_DATE ,        " +
                                "	 AA.PAY_GROUP ,       " +
                                "	 AA.FUND_LEVY ,     " +
                                "	 AA.NATIONAL_CODE ,        " +
                                "	 AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,      " +
                                "    AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,     " +
                                "	 CLPeriod,     " +
                                "	 CTPeriod  ,     " +
                                "	 cPeriod , EMP_STATUS ,   " +
                                "   AA.PERIOD  " +

                                "Union " +

                                "SELECT  top 1  '' as CType, 0 as ct,   null Start_Date,   null End_Date,   null Mid_Date,   null LStart_Date,  null LEnd_Date,   null LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     null as EMP_Status,	 '" + text.Substring(0, 6) + "' as Prd,  	 '" + text.Substring(0, 6) + "' as Period,  	 '' AS EMPCODE,     '' as EMP_NO ,      space(0) as EMP_NAME ,     space(0) as FUND_AC_NO ,      null as HIRED_DATE ,          null as TERMINATION_DATE ,         null as IS_SOCSO_OLD,         null as PR_APPROVE_DATE, null as INC_DATE,       null as LAST_PAYMENT_DATE ,     '' as PAY_GROUP ,         '' as FUND_LEVY ,        '' as National_Code ,       '' as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     null  as FWL ,    null  as SDF,      null as CPF_WAGE,     null  as NETT_WAGE,     null  as VOLCPF,    null  as TOTAL_CPF,      null  as CDAC,    null  as SINDA,   null  as COMC,   null as MOSQ,    null  as EUCF,  null as TotalHash,     null AS CPFOWWAGE,      null AS CPFAWWAGE    " +

                                ") RRRR order By EMP_NAME ";

            // Section C has the same shape for statuses 'N' and 'O'. SDF, CPF_WAGE and NETT_WAGE
            // add the employee and employer sums before taking Abs. CPFOWWAGE and CPFAWWAGE are
            // plain sums. ''='' holds for every row, so TOTAL_CPF again comes out as |TOTAL_CPF −
            // VOLCPF|. The session XQuery sits between the last WHERE condition and GROUP BY, so
            // it must be empty or a fragment starting with a connector such as AND. The constant
            // ct = 0 row here is selected FROM PAYPARA1, so it appears only when PAYPARA1 has at
            // least one row.
            string text6 = "Select * from (" +
                           " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     " +
                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +
                           "                  (PAYCODE='FWL')  " +
                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )  " +
                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +
                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) + " + WebNumAddFWL + " as FWL ,   " +
                           "Abs(Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) ) +  SUM(ISNULL(P_HTRX.AMT_EE ,0) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +
                           "                  (PAYCODE='SDF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)) " +

                           " as SDF,    " +

                           "Abs(Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) + SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='CPF_WAGE')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) ) " +

                           " as CPF_WAGE,   " +

                           "Abs(  Isnull((Select SUM(ISNULL(P_HTRX.AMT_EE ,0)) +  SUM(ISNULL(P_HTRX.AMT_ER ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='NETT_WAGE')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) )  " +

                           "as NETT_WAGE,   " +

                           "Abs( Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='VOLCPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )    " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) ) as VOLCPF,  " +

                           "Abs(case when (''='') then " +

                           "isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='TOTAL_CPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                           " - isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='VOLCPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                           " Else isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='TOTAL_CPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                           " end ) as TOTAL_CPF,   " +

                           "Abs(Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='CDAC')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)) " +

                           " as CDAC,  " +

                           "Abs(Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='SINDA')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)) " +

                           " as SINDA,  " +

                           "Abs(Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='COMC')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)) " +

                           " as COMC,  " +

                           "Abs(Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))  from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='MOSQ')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)) " +

                           " as MOSQ,  " +

                           "Abs( Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0)) +  SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='EUCF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) ) " +

                           " as EUCF,dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash,   " +

                           "SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,   " +

                           "SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE   " +

                           "FROM    " +

                           "V_Employee_Status " +
                           " AA,    " +
                           "YTDEMPL   " +
                           " WHERE    " +
                           "( (Isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='VOLCPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )  " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  <> 0)    " +

                           "  or (not AA.category is null) ) " +

                           "  and     " +

                           "	( YTDEMPL.EMP_CODE = AA.EMP_NO )     " +

                           "	 and (YTDEMPL.PERIOD= " + text.Substring(0, 6) + ")     " +

                           "	 and (AA.Period=YTDEMPL.PERIOD )     " +

                           "and Isnull(Emp_Status,'F') in ('N','O')" +

                           "and EMP_CODE in (Select EMPCODE From P_HTRX Where Period=" + text.Substring(0, 6) + " and " +

                           "Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )) " + 

                           ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "  " +

                           " GROUP BY         " +

                           "	 YTDEMPL.PERIOD ,     " +

                           "	 YTDEMPL.EMP_CODE,        " +

                           "	 AA.EMP_NO ,        " +

                           "	 AA.EMP_NAME ,    " +

                           "	 AA.FUND_AC_NO ,      " +

                           "	 AA.HIRED_DATE ,      " +

                           "	 AA.IS_SOCSO_OLD,    " +

                           "	 AA.PR_APPROVE_DATE, AA.INC_DATE,      " +

                           "	 AA.TERMINATION_DATE ,    " +

                           "	 AA.LAST_PAYMENT_DATE ,        " +

                           "	 AA.PAY_GROUP ,       " +

                           "	 AA.FUND_LEVY ,     " +

                           "	 AA.NATIONAL_CODE ,        " +

                           "	 AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,      " +

                           "    AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,     " +

                           "	 CLPeriod,     " +

                           "	 CTPeriod  ,     " +

                           "	 cPeriod , EMP_STATUS    ,   " +

                           "   AA.PERIOD  " +

                           "Union " +

                           "SELECT  top 1  '' as CType, 0 as ct,   null Start_Date,   null End_Date,   null Mid_Date,   null LStart_Date,  null LEnd_Date,   null LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     null as EMP_Status,	 '" + text.Substring(0, 6) + "' as Prd,  	 '" + text.Substring(0, 6) + "' as Period,  	 '' AS EMPCODE,     '' as EMP_NO ,      space(0) as EMP_NAME ,     space(0) as FUND_AC_NO ,      null as HIRED_DATE ,          null as TERMINATION_DATE ,         null as IS_SOCSO_OLD,         null as PR_APPROVE_DATE, null as INC_DATE,       null as LAST_PAYMENT_DATE ,     '' as PAY_GROUP ,         '' as FUND_LEVY ,        '' as National_Code ,       '' as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     null  as FWL ,    null  as SDF,      null as CPF_WAGE,     null  as NETT_WAGE,     null  as VOLCPF,    null  as TOTAL_CPF,      null  as CDAC,    null  as SINDA,   null  as COMC,   null as MOSQ,    null  as EUCF,  null as TotalHash,     null AS CPFOWWAGE,      null AS CPFAWWAGE     From PAYPARA1 " +

                           ") RRRR order By EMP_NAME ";

            // Section B covers statuses 'L', 'S' and 'Z'. Each per-code column applies Abs inside
            // the subquery to the combined employee-plus-employer sum, FWL included. FWL here is
            // |ER + EE| + AddFWL, where sections A and C use only the employer side: ER −80, EE 0
            // and AddFWL 20 give 100. As in section C, the constant ct = 0 row needs a row in
            // PAYPARA1, and ORDER BY EMP_NAME puts empty and null names first.
            string text7 = "Select * from " +
                           " (  SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 YTDEMPL.PERIOD ,    AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='FWL')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )  " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) + " + WebNumAddFWL + " as FWL ,   " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) ) + SUM(ISNULL(P_HTRX.AMT_EE ,0)) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='SDF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as SDF,    " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0)) + SUM(ISNULL(P_HTRX.AMT_ER ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='CPF_WAGE')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as CPF_WAGE,   " +

                           "Isnull((Select Abs( SUM(ISNULL(P_HTRX.AMT_EE ,0)) + SUM(ISNULL(P_HTRX.AMT_ER ,0)) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='NETT_WAGE')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as NETT_WAGE,   " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='VOLCPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )    " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) as VOLCPF,  " +

                           "Abs(case when (''='') then " +

                           "isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='TOTAL_CPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                           " - isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='VOLCPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                           " Else isnull((Select SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0)) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='TOTAL_CPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  " +

                           " end ) as TOTAL_CPF,   " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='CDAC')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as CDAC,  " +

                           "Isnull((Select Abs( SUM(ISNULL(P_HTRX.AMT_ER ,0)) +  SUM(ISNULL(P_HTRX.AMT_EE ,0)) ) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='SINDA')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as SINDA,  " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='COMC')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as COMC,  " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='MOSQ')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as MOSQ,  " +

                           "Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0)) + SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='EUCF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )   " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0) " +

                           " as EUCF,dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash,   " +

                           "SUM(isnull(YTDEMPL.CPFOWWAGE,0)) AS CPFOWWAGE,   " +

                           "SUM(Isnull(YTDEMPL.CPFAWWAGE,0)) AS CPFAWWAGE   " +

                           "FROM    " +

                           "V_Employee_Status " +
                           " AA,    " +
                           "YTDEMPL   " +
                           " WHERE    " +
                           "( (Isnull((Select Abs(SUM(ISNULL(P_HTRX.AMT_ER ,0) )+ SUM(ISNULL(P_HTRX.AMT_EE ,0))) from P_HTRX Where P_HTRX.EMPCODE=AA.EMP_NO and  " +

                           "                  (PAYCODE='VOLCPF')  " +

                           "                  and ( P_HTRX.EMPCODE = YTDEMPL.EMP_CODE )  " +

                           "	 and ( P_HTRX.PERIOD = YTDEMPL.PERIOD )   " +

                           "                  and (AA.Period=P_HTRX.PERIOD) ),0)  <> 0)    " +

                           "  or (not AA.category is null) ) " +

                           "  and   " +

                           "( YTDEMPL.EMP_CODE = AA.EMP_NO )     " +

                           "	 and (YTDEMPL.PERIOD= " + text.Substring(0, 6) + ")     " +

                           "	 and (AA.Period=YTDEMPL.PERIOD)     " +

                           "and Isnull(Emp_Status,'F') in ('L','S','Z')" +

                           "and EMP_CODE in (Select EMPCODE From P_HTRX Where Period=" + text.Substring(0, 6) + " and " +

                           "Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )) " + 

                           ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "  " +

                           " GROUP BY         " +

                           "	 YTDEMPL.PERIOD ,     " +

                           "	 YTDEMPL.EMP_CODE,        " +

                           "	 AA.EMP_NO ,        " +

                           "	 AA.EMP_NAME ,    " +

                           "	 AA.FUND_AC_NO ,      " +

                           "	 AA.HIRED_DATE ,      " +

                           "	 AA.IS_SOCSO_OLD,    " +

                           "	 AA.PR_APPROVE_DATE, AA.INC_DATE,      " +

                           "	 AA.TERMINATION_DATE ,    " +

                           "	 AA.LAST_PAYMENT_DATE ,        " +

                           "	 AA.PAY_GROUP ,       " +

                           "	 AA.FUND_LEVY ,     " +

                           "	 AA.NATIONAL_CODE ,        " +

                           "	 AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,      " +

                           "    AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,     " +

                           "	 CLPeriod,     " +

                           "	 CTPeriod  ,     " +

                           "	 cPeriod , EMP_STATUS  ,    AA.PERIOD  " +

                           "Union " +

                           "SELECT  top 1  '' as CType, 0 as ct,   null Start_Date,   null End_Date,   null Mid_Date,   null LStart_Date,  null LEnd_Date,   null LMid_Date,   0 as CLPERIOD,   0 as CTPERIOD,   0 as cPeriod,     null as EMP_Status,	 '" + text.Substring(0, 6) + "' as Prd,  	 '" + text.Substring(0, 6) + "' as Period,  	 '' AS EMPCODE,     '' as EMP_NO ,      space(0) as EMP_NAME ,     space(0) as FUND_AC_NO ,      null as HIRED_DATE ,          null as TERMINATION_DATE ,         null as IS_SOCSO_OLD,         null as PR_APPROVE_DATE, null as INC_DATE,       null as LAST_PAYMENT_DATE ,     '' as PAY_GROUP ,         '' as FUND_LEVY ,        '' as National_Code ,       '' as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,     null  as FWL ,    null  as SDF,      null as CPF_WAGE,     null  as NETT_WAGE,     null  as VOLCPF,    null  as TOTAL_CPF,      null  as CDAC,    null  as SINDA,   null  as COMC,   null as MOSQ,    null  as EUCF,  null as TotalHash,     null AS CPFOWWAGE,      null AS CPFAWWAGE    From PAYPARA1 " +

                           ") RRRR order By EMP_NAME ";

            // The five fund listings share one shape: CDAC here, then MOSQ, EUCF, SINDA and COMC
            // below. Each joins the status view with P_HTRX rows of a single pay code in the
            // period, across statuses E, N, O, L, S and Z. It keeps only rows with a non-zero
            // employee amount and a company that STATUTORY lists for the account. Amount is |sum
            // EE + sum ER| per employee, so EE −2 and ER 0 give 2. There is no constant row, so a
            // fund nobody pays gives an empty table.
            string text8 = " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,   " +

                           "Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0)) " +

                           " + SUM(ISNULL(P_HTRX.AMT_ER ,0))) " +

                           " as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash      FROM       V_Employee_Status " +
                           "  AA, P_HTRX       WHERE   AA.EMP_NO in (Select CCD.EMPCODE From P_HTRX CCD where isnull(CCD.AMT_ER,0) + isnull(CCD.AMT_EE,0) <> 0  and (CCD.Period=P_HTRX.PERIOD and CCD.Period=AA.Period) or (not AA.Category is null))  and     ( P_HTRX.EMPCODE = AA.EMP_NO )        and PAYCODE='CDAC'       and P_HTRX.Period=AA.Period       and (AA.Period=" + text.Substring(0, 6) + ")        and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z')       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "      GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD        ORDER BY          AA.EMP_NAME  ";

            // MOSQ listing. In the EMP_NO IN subquery, AND binds before OR. An employee therefore
            // qualifies either through any non-zero row of any pay code in the same period, or
            // just by having a non-null category. The subquery is correlated with both the outer
            // P_HTRX row and the status row.
            string text9 = " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,   " +

                           "Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0)) " +

                           " + SUM(ISNULL(P_HTRX.AMT_ER ,0))) " +

                           " as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash      FROM       V_Employee_Status " +
                           "  AA, P_HTRX      WHERE   AA.EMP_NO in (Select CCD.EMPCODE From P_HTRX CCD where isnull(CCD.AMT_ER,0) + isnull(CCD.AMT_EE,0) <> 0  and (CCD.Period=P_HTRX.PERIOD and CCD.Period=AA.Period) or (not AA.Category is null))  and     ( P_HTRX.EMPCODE = AA.EMP_NO )        and PAYCODE='MOSQ'       and P_HTRX.Period=AA.Period       and (AA.Period=" + text.Substring(0, 6) + ")        and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z')       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   and Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "      GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD        ORDER BY          AA.EMP_NAME  ";

            // EUCF listing. PAYCODE appears in the GROUP BY but is fixed by the WHERE clause, so
            // each status row still yields one result row. Rows are ordered by AA.EMP_NAME, with
            // nulls first as SQL Server sorts them.
            string text10 = " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,  " +

                            "Abs (SUM(ISNULL(P_HTRX.AMT_EE ,0)) " +

                           " + SUM(ISNULL(P_HTRX.AMT_ER ,0))) " +

                           " as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash      FROM       V_Employee_Status " +
                           "  AA, P_HTRX       WHERE   AA.EMP_NO in (Select CCD.EMPCODE From P_HTRX CCD where isnull(CCD.AMT_ER,0) + isnull(CCD.AMT_EE,0) <> 0  and (CCD.Period=P_HTRX.PERIOD and CCD.Period=AA.Period) or (not AA.Category is null))  and     ( P_HTRX.EMPCODE = AA.EMP_NO )        and PAYCODE='EUCF'       and P_HTRX.Period=AA.Period       and (AA.Period=" + text.Substring(0, 6) + ")        and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z')       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   and  Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "      GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD        ORDER BY          AA.EMP_NAME  ";

            // SINDA listing. Like the other fund texts, it spells the view as V_Employee_Status in
            // mixed case. The later rename is an ordinal, case-sensitive String.Replace and leaves
            // that spelling alone, so these listings read the view itself while their P_HTRX
            // references move to the per-user copy.
            string text18 = " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,   " +

                           "Abs(SUM(ISNULL(P_HTRX.AMT_EE ,0)) " +

                           " + SUM(ISNULL(P_HTRX.AMT_ER ,0)))  " +

                           " as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash      FROM       V_Employee_Status " +
                           "  AA, P_HTRX       WHERE   AA.EMP_NO in (Select CCD.EMPCODE From P_HTRX CCD where isnull(CCD.AMT_ER,0) + isnull(CCD.AMT_EE,0) <> 0  and (CCD.Period=P_HTRX.PERIOD and CCD.Period=AA.Period) or (not AA.Category is null))  and     ( P_HTRX.EMPCODE = AA.EMP_NO )        and PAYCODE='SINDA'       and P_HTRX.Period=AA.Period       and (AA.Period=" + text.Substring(0, 6) + ")        and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z')       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   and  Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "      GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD        ORDER BY          AA.EMP_NAME  ";

            // COMC listing. Amount includes the employer sum, but the row filter asks only for a
            // non-zero employee amount. A row with EE 0 and ER 5 is therefore dropped before
            // summing and adds nothing.
            string text11 = " SELECT    '' as CType,  1 as ct,   AA.Start_Date,   AA.End_Date,   AA.Mid_Date,   AA.LStart_Date,  AA.LEnd_Date,   AA.LMid_Date,   isnull(CLPeriod,0) as CLPERIOD,   isnull(CTPeriod,0) as CTPERIOD,   isnull(cPeriod,0) as cPeriod,     Isnull(Emp_Status,'F') as EMP_Status,	 AA.PERIOD as Prd,  	 AA.EMP_NO AS EMPCODE,     AA.EMP_NO ,      isnull(AA.EMP_NAME,space(0)) as EMP_NAME ,     Isnull(AA.FUND_AC_NO,space(0)) as FUND_AC_NO ,      AA.HIRED_DATE ,          AA.TERMINATION_DATE ,         AA.IS_SOCSO_OLD,         AA.PR_APPROVE_DATE, AA.INC_DATE,       AA.LAST_PAYMENT_DATE ,     AA.PAY_GROUP ,         isnull(AA.FUND_LEVY,space(0)) as FUND_LEVY ,        isnull(AA.NATIONAL_CODE,space(0)) as National_Code ,       isnull(AA.NEW_IC,space(0)) as NEW_IC , " + WebNumInterestCPF + " as InterestCPF, " + WebNumInterestFWL + " as InterestFWL, " + WebNumAddFWL + " as AddFWL,   " +

                           "Abs( SUM(ISNULL(P_HTRX.AMT_EE ,0)) " +

                           " + SUM(ISNULL(P_HTRX.AMT_ER ,0)) ) " +

                           " as Amount,   dbo.udf_gettokenstring(Fund_AC_NO) as TotalHash      FROM       V_Employee_Status " +
                           "  AA, P_HTRX       WHERE   AA.EMP_NO in (Select CCD.EMPCODE From P_HTRX CCD where isnull(CCD.AMT_ER,0) + isnull(CCD.AMT_EE,0) <> 0  and (CCD.Period=P_HTRX.PERIOD and CCD.Period=AA.Period) or (not AA.Category is null))  and     ( P_HTRX.EMPCODE = AA.EMP_NO )        and PAYCODE='COMC'       and P_HTRX.Period=AA.Period       and (AA.Period=" + text.Substring(0, 6) + ")        and Isnull(Emp_Status,'F') in ('E','N','O','L','S','Z')       and ISNULL(P_HTRX.AMT_EE ,0) <> 0   and  Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' )" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + "      GROUP BY        PAYCODE ,       AA.PERIOD ,        AA.EMP_NO ,           AA.EMP_NAME ,       AA.FUND_AC_NO ,         AA.HIRED_DATE ,         AA.IS_SOCSO_OLD,       AA.PR_APPROVE_DATE, AA.INC_DATE,         AA.TERMINATION_DATE ,       AA.LAST_PAYMENT_DATE ,           AA.PAY_GROUP ,          AA.FUND_LEVY ,        AA.NATIONAL_CODE ,           AA.NEW_IC   , AA.Start_Date, AA.End_Date  , AA.Mid_Date   ,         AA.LStart_Date  ,AA.LEnd_Date , AA.LMid_Date ,        CLPeriod,        CTPeriod  ,        cPeriod , EMP_STATUS ,      AA.PERIOD        ORDER BY          AA.EMP_NAME  ";

            // Counts distinct employees in strPayTrxZ who have a non-zero TOTAL_CPF row and either
            // a non-zero VOLCPF sum or a category. totCPF is |TOTAL_CPF total − VOLCPF total| over
            // the whole table, so 5000 and 300 give 4700. The VOLCPF test reads the base P_HTRX,
            // which is why its amounts go through Query.Decrypt here. strPayTrxZ must exist before
            // this text runs; the fill order below guarantees that.
            string text12 = " Select Count(Distinct(AA.EMPCODE)) as CountEmp,   Abs(Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + strPayTrxZ + " Where PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + strPayTrxZ + " Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)   ) as totCPF  from " + strPayTrxZ + " AA  Where ( (Isnull((Select Abs(SUM(ISNULL(" + Query.Decrypt("CDC.AMT_ER", EPayrollSession.IsEncrypt) + "  ,0) )+ SUM(ISNULL(" + Query.Decrypt("CDC.AMT_EE", EPayrollSession.IsEncrypt) + ",0))) from P_HTRX CDC  Where CDC.EMPCODE=AA.EMPCODE and (CDC.PAYCODE='VOLCPF') and ( CDC.EMPCODE = AA.EMPCODE )  and ( CDC.PERIOD = AA.PERIOD ) and (AA.Period=CDC.PERIOD) ),0) <> 0) or (not AA.category is null) )  and         AA.PayCode='TOTAL_CPF'         and ( isnull(AA.AMT_EE,0) + isnull(AA.AMT_ER,0) <> 0 ) ";

            text12 = text12.Replace("$LOGON_PERIOD$", text.Substring(0, 6));

            string text13 = string.Empty;
           
            // text13 carries the FWL switch into SQL, where the summary query compares it with
            // 'Total FWL'. When ischkExcludeFWL is true, noFWL, TitleFWL and totFWL can be filled.
            // When it is false, those three columns are always null.
            if (ischkExcludeFWL)
            {
               text13 = "Total FWL";
            }
            else
            {
               text13 = "";
            }
            // Upper-cased profile id, used for any $PROFCODE$ token in the texts below.
            string sProfileID = EPayrollSession.sProfileID.ToUpper();
            string text14 = "";
            // XQuery is the session's extra row filter. A null value becomes empty text, so the
            // SQL gets nothing added for it.
            text14 = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (text14 == null)
            {
               text14 = "";
            }

            // strPayTrxZ holds every P_HTRX row of the period for employees whose status row in
            // the same period is E, O, N, L, S or Z. It is limited to companies STATUTORY lists
            // for the account and to the session XQuery filter, and copies each employee's status
            // into EMP_Status. It applies no TRIAL_RUN or VOLCPF filter, so the summary counts
            // cover the whole account. Amount columns pass through Query.Decrypt on the way in and
            // keep their names.
            string text15 = "Create Table " + strPayTrxZ + "([ID] [int] NOT NULL,[PERIOD] [nchar](6) NULL,[CYCLE] [nchar](1) NULL,[EMPCODE] [nchar](12) NULL,[NO] [int] NULL,\r\n[PAYCODE] [nchar](20) NULL,[AMT_EE] [float] NULL,[AMT_ER] [float] NULL,[DEPARTMENT] [nchar](12) NULL,[COSTCENTER] [nchar](12) NULL,[CATEGORY] [nchar](12) NULL,\r\n[COMPANY] [nchar](12) NULL,[TRANSTYPE] [nchar](8) NULL,[CPFREFERENCE] [nvarchar](50) NULL,[CPFTYPE] [nchar](1) NULL,[CURR_CODE] [nchar](12) NULL,[FAMOUNT] [float] NULL,\r\n[RATE] [float] NULL,[FREQUENCY] [float] NULL,[OT_TYPE] [varchar](15) NULL,[DESCR] [nchar](50) NULL,[DAY] [float] NULL,[HOUR] [float] NULL,[HOURLYRATE] [float] NULL,\r\n[DAILYRATE] [float] NULL,[DAILYAMT] [float] NULL,[HOURLYAMT] [float] NULL,[SCURR_CODE] [nchar](12) NULL,[FCURR_CODE] [nchar](40) NULL,[EXCHANGE_RATE] [float] NULL,\r\n[FAMOUNT_EE] [float] NULL,[FAMOUNT_ER] [float] NULL,[CV_AMT_EE] [float] NULL,[CV_AMT_ER] [float] NULL,[BASE_EXCHANGE_RATE] [float] NULL,[FACTOR] [float] NULL,[BATCH_GROUP] [nvarchar](25) NULL,\r\n[TRIAL_RUN] [nvarchar](1) NULL,[SPLIT_AMT] [varchar](1) NULL,[SECTION] [nvarchar](12) NULL,[DIVISION] [nvarchar](12) NULL,[CLASSIFICATION_CODE] [nvarchar](12) NULL,EMP_Status nvarchar(1));\r\n" + 
                                "INSERT INTO " + strPayTrxZ + "\r\n" + 
                                "Select P_HTRX.ID,P_HTRX.PERIOD,CYCLE,EMPCODE,NO," +
                                "PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE ," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER ," +
                                "DEPARTMENT,COSTCENTER,P_HTRX.CATEGORY, COMPANY,TRANSTYPE,CPFREFERENCE,CPFTYPE,CURR_CODE,FAMOUNT," + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE,FREQUENCY,OT_TYPE,DESCR, DAY,HOUR, " + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE ," + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + " DAILYRATE," + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) + " DAILYAMT ," + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + " HOURLYAMT, SCURR_CODE,P_HTRX.FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + " FAMOUNT_EE ," + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt) + " FAMOUNT_ER ," + Query.Decrypt("CV_AMT_EE", EPayrollSession.IsEncrypt) + " CV_AMT_EE," + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) + " CV_AMT_ER ,BASE_EXCHANGE_RATE,FACTOR, BATCH_GROUP, TRIAL_RUN,SPLIT_AMT,SECTION,DIVISION,P_HTRX.CLASSIFICATION_CODE \r\n" + 
                                ", AA.EMP_STATUS as EMP_STATUS from P_HTRX, V_Employee_Status AA where EMPCODE=EMP_NO and P_HTRX.PERIOD=AA.PERIOD and " +
                                " Company in (Select COMPANYCODE from STATUTORY Where TRANSTYPE='" + sqlAccType + "' and TRANSVALUE='" + sqlAccNo + "' ) \r\n" + 
                                ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + 
                                " and AA.EMP_STATUS in ('E','O','N','L','S','Z') " +
                                " and AA.Period='" + text.Substring(0, 6) + "'   and  P_HTRX.Period='" + text.Substring(0, 6) + "' ";

            // Fills any $…$ tokens in the CREATE/INSERT text: the quoted period, the profile id,
            // the escaped account value and type, and the session filter.
            text15 = (text15.Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", EPayrollSession.sProfileID.ToUpper())
                                                 .Replace("$TVALUE$", sqlAccNo)
                                                 .Replace("$TTYPE$", sqlAccType)
                                                 .Replace("$QueryString$", text14);

            // The drop must come before the create, and the create must come before text12 and
            // text17, which read strPayTrxZ. If no table exists yet, the drop fails and that
            // failure is ignored.
            flag = reportFlexAdapter.UpdateQuery2(ref dbConn, "Drop table " + strPayTrxZ);
            flag = reportFlexAdapter.UpdateQuery2(ref dbConn, text15);

            // Builds one summary row: a fixed title, the period cast from the yyyyMMdd string, the
            // escaped account number as REFNO and the FWL switch. Counts, titles and totals per
            // pay code over strPayTrxZ follow, each shown only when its total is non-zero.
            // TOTAL_CPF less VOLCPF drives noCPF, TitleCPF and totCPF: 1500 and 200 give 'Total
            // CPF' and 1300, while 200 and 200 give nulls. Fund totals use employee amounts only.
            // SDF and FWL use both sides, and FWL also adds AddFWL. TOP 1 FROM companies yields a
            // row only when that table has one.
            string text17 = " Select top 1 '" + Convert.ToString("DISKETTE") + "' as cType,  cast('" + text + "' as DateTime) as Period, '" + sqlAccNo + "'  as REFNO,  '" + 
                            text13 + "' as IsFWL,  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where PAYCODE in ('TOTAL_CPF','VOLCPF', 'CDAC','MOSQ','SINDA','COMC','SDF','FWL','SDF') and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noEmployee,   case when (Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + strPayTrxZ + " AA   Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    <> 0) then  isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA , V_EMPLOYEE_STATUS  BB  Where BB.PERIOD=AA.PERIOD and EMP_NO=EMPCODE and AA.EMP_STATUS in  ('E','N','O','L','S') and  PAYCODE in ('TOTAL_CPF','VOLCPF') and ( isnull(AMT_EE,0)  <> 0 )),0) else null end as noCPF,  case when (isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then   isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noCDAC,  case when (isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where  PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noMBMF,  case when (isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noSINDA,  case when (isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where  PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noECF,  case when (isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA   Where  PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else 0 end as noCOMC,  case when (isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)<>0) then  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where PAYCODE='SDF' and ( isnull(AMT_ER,0) <> 0 )),0) else 0 end as noSDF,  case when ((isnull((Select count(Distinct AA.EMPCODE) from " + 
                            strPayTrxZ + " AA   Where  PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0)  and ('" + text13.ToString().TrimEnd(new char[0]) + "' = 'Total FWL' )) then  isnull((Select count(Distinct AA.EMPCODE) from " + strPayTrxZ + " AA   Where PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as noFWL,   case when (Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + strPayTrxZ + " AA   Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    <> 0) then   'Total CPF'    else null end as TitleCPF,  case when (isnull((Select sum(isnull(AMT_EE,0))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then  'Total CDAC' else null end as TitleCDAC,  case when (isnull((Select sum(isnull(AMT_EE,0))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <>0) then  'Total MBMF' else null end as TitleMBMF,  case when (isnull((Select sum(isnull(AMT_EE,0))  from " + 
                            strPayTrxZ + " AA   Where  PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then  'Total SINDA' else null end as TitleSINDA,  case when (isnull((Select sum(isnull(AMT_EE,0))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then  'Total EUCF' else null end as TitleECF,  case when ( isnull((Select sum(isnull(AMT_EE,0))  from " + 
                            strPayTrxZ + " AA   Where  PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)  <> 0) then  'Total COMC' else null end as TitleCOMC,  case when (isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)<>0) then  'Total SDF' else null end as TitleSDF,  case when (('" + text13.ToString().TrimEnd(new char[]
                            {
            }) + "' = 'Total FWL') and (isnull((Select sum(isnull(AMT_ER,0)) from " + strPayTrxZ + " AA   Where PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) + " + WebNumAddFWL + " <> 0)) then  'Total FWL' else null end as TitleFWL,   Abs(case when (Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + strPayTrxZ + " AA   Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    <> 0) then   Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + 
                            strPayTrxZ + " AA   Where PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    -  isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from " + strPayTrxZ + " AA   Where PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)    else null end ) as totCPF,  case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))   from " + 
                            strPayTrxZ + " AA   Where  PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))   from " + 
                            strPayTrxZ + " AA     Where PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as totCDAC,  case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA     Where PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <>0) then  isnull((Select Abs( sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as totMBMF,  case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where  PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as totSINDA,  case when (isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) <> 0 ) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as totECF,  case when ( isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)  <> 0) then  isnull((Select Abs(sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as totCOMC,  case when (isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)<>0) then  isnull((Select Abs(sum(isnull(AMT_EE,0)) + sum(isnull(AMT_ER,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) else null end as totSDF,  case when (('" + text13.ToString().TrimEnd(new char[]
                            {
            }) + "' = 'Total FWL') and (isnull((Select Abs(sum(isnull(AMT_ER,0)) + sum(isnull(AMT_EE,0)))  from " + strPayTrxZ + " AA   Where PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) + " + WebNumAddFWL + " <> 0)) then  isnull((Select Abs(sum(isnull(AMT_ER,0)) + sum(isnull(AMT_EE,0)))  from " + 
                            strPayTrxZ + " AA   Where PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) + " + WebNumAddFWL + " else null end as totFWL, " + WebNumAddFWL + " as AddFWL, " + WebNumInterestFWL + " as totFWLp, " + WebNumInterestCPF + " as totCPFp  from companies ";
            // String.Replace is ordinal and case-sensitive, so only names spelled exactly P_HTRX,
            // YTDEMPL and V_EMPLOYEE_STATUS are swapped. In this text, that points the noCPF join
            // at the per-user status copy.
            text17 = (text17.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("P_HTRX", strPayTrxGroup).Replace("YTDEMPL", strYTDEMPLGroup).Replace("V_EMPLOYEE_STATUS", strVStatus);

            sProfileID = EPayrollSession.sProfileID.ToUpper();
            text14 = "";
            // XQuery is read from the session again for the chains below, and a null value again
            // becomes empty text.
            text14 = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (text14 == null)
            {
               text14 = "";
            }
            // Section A text: the $…$ tokens are filled first, then the table names are swapped.
            // The swap also rewrites column qualifiers such as P_HTRX.AMT_ER and YTDEMPL.EMP_CODE,
            // so the sums and joins read the filtered per-user copies built at the start. Those
            // copies already hold decrypted amounts and only employees with a VOLCPF row.
            text65 = (((((((text65.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            // Section C gets the same substitutions. Its mixed-case V_Employee_Status is left as
            // written, so the status filter reads the view while transaction and year-to-date
            // figures come from the copies.
            text6 = (((((((text6.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            // Section B gets the same substitutions as sections A and C.
            text7 = (((((((text7.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            // The fund listings have no YTDEMPL reference. Here the chain moves P_HTRX, including
            // the CCD subquery, onto the PTRX_G_ copy. Only employees with a VOLCPF row in the
            // period, and only non-trial rows, can therefore appear in them.
            text10 = (((((((text10.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            text8 = (((((((text8.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            text11 = (((((((text11.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            text9 = (((((((text9.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            text18 = (((((((text18.Replace("$LOGON_PERIOD$", text.Substring(0, 6))).Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'")).Replace("$PROFCODE$", sProfileID))
                .Replace("$TVALUE$", sqlAccNo))
                .Replace("$TTYPE$", sqlAccType))
                .Replace("$QueryString$", text14))
                .Replace("P_HTRX", strPayTrxGroup))
                .Replace("YTDEMPL", strYTDEMPLGroup)
                .Replace("V_EMPLOYEE_STATUS", strVStatus);
            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();
            DataTable dataTable2 = new DataTable();
            DataTable dataTable3 = new DataTable();
            DataTable dataTable4 = new DataTable();
            DataTable dataTable5 = new DataTable();
            DataTable dataTable6 = new DataTable();
            DataTable dataTable7 = new DataTable();
            DataTable dataTable8 = new DataTable();
            DataTable dataTable9 = new DataTable();
            DataTable dataTable10 = new DataTable();
            DataTable dataTable11 = new DataTable();
            DataTable dataTable12 = new DataTable();
            DataTable dataTable13 = new DataTable();

            // Fill order is the three status sections, then the five fund listings. A is text65
            // (status E), B is text7 (L, S, Z) and C is text6 (N, O). Each result is read back
            // from dbConn.dbDataSet under the name passed here, and those names are how the report
            // finds its data.
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text65, "QueryEmpTrxA");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text7, "QueryEmpTrxB");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text6, "QueryEmpTrxC");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text11, "QueryALWCOMC");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text8, "QueryALWCDAC");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text10, "QueryALWEUCF");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text9, "QueryALWMOSQ");
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text18, "QueryALWSINDA");
            dataTable = dbConn.dbDataSet.Tables["QueryEmpTrxA"];
            dataTable2 = dbConn.dbDataSet.Tables["QueryEmpTrxB"];
            dataTable3 = dbConn.dbDataSet.Tables["QueryEmpTrxC"];
            dataTable4 = dbConn.dbDataSet.Tables["QueryALWCOMC"];
            dataTable5 = dbConn.dbDataSet.Tables["QueryALWCDAC"];
            dataTable6 = dbConn.dbDataSet.Tables["QueryALWEUCF"];
            dataTable7 = dbConn.dbDataSet.Tables["QueryALWMOSQ"];
            dataTable8 = dbConn.dbDataSet.Tables["QueryALWSINDA"];
            // text12 gets only token filling, not the table rename, so it keeps reading strPayTrxZ
            // and the base P_HTRX.
            text12 = text12.Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'").Replace("$PROFCODE$", sProfileID).Replace("$TVALUE$", sqlAccNo).Replace("$TTYPE$", sqlAccType).Replace("$QueryString$", text14);
            // Runs after strPayTrxZ was rebuilt, which the head count and totCPF depend on.
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text12, "QueryTotalEmp");
            dataTable9 = dbConn.dbDataSet.Tables["QueryTotalEmp"];
            // The summary text gets the same token filling; its table names were already swapped
            // when it was built.
            text17 = text17.Replace("$LOGON_PERIOD$", "'" + text.Substring(0, 6) + "'").Replace("$PROFCODE$", sProfileID).Replace("$TVALUE$", sqlAccNo).Replace("$TTYPE$", sqlAccType).Replace("$QueryString$", text14);
            // QueryTotalTrans holds the single summary row, or no row when companies is empty.
            reportFlexAdapter.FillDataSetForReport(ref dbConn, text17, "QueryTotalTrans");
            dataTable10 = dbConn.dbDataSet.Tables["QueryTotalTrans"];
            // The same company lookup for the account type is stored twice, as QueryTitle1 and
            // CompanyTable. Only CompanyTable gets its CompanyName trimmed below.
            reportFlexAdapter.GetCompanyInfoCPFinTable(ref dbConn, sAccType, "QueryTitle1");
            dataTable11 = dbConn.dbDataSet.Tables["QueryTitle1"];
            reportFlexAdapter.GetCompanyInfoCPFinTable(ref dbConn, sAccType, "CompanyTable");
            dataTable12 = dbConn.dbDataSet.Tables["CompanyTable"];
            // The logon user's details go into the UserID table for the report header.
            reportFlexAdapter.GetUserLogoninTable(ref dbConn, "UserID");
            dataTable13 = dbConn.dbDataSet.Tables["UserID"];
            // TrimEnd with an empty char array removes trailing white space, such as the padding
            // fixed-width nchar columns carry. The rows belong to dbConn.dbDataSet, so the change
            // is made in the returned data.
            foreach (DataRow dataRow in dataTable13.Rows)
            {
               dataRow["UserID"] = dataRow["UserID"].ToString().TrimEnd(new char[]
               {
               });
            }
            // Same trailing-space trim for CompanyName in CompanyTable. QueryTitle1 keeps its
            // padded value.
            foreach (DataRow dataRow2 in dataTable12.Rows)
            {
               dataRow2["CompanyName"] = dataRow2["CompanyName"].ToString().TrimEnd(new char[]
               {
               });

            }
            // The caller gets the connection's own DataSet, holding each table filled above under
            // the name it was given.
            return dbConn.dbDataSet;
        }
    }
}
