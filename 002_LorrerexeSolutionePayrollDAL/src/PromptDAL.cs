/*
 * Reads and updates a user's rows in the Prompt table, and builds employee lists whose date field
 * falls in a range for the automatic prompt screens. Every method follows the same path: write SQL
 * with @ placeholders, swap each @ for dbconn.ParamSyntax, key a fresh param dictionary with that
 * same prefix, then run FillTable or ExecuteNonQuery on the given DbConnect. Failures surface
 * either through a non-empty dbconn.ErrMsg or a false return, and both become an Exception. The
 * param field is rebuilt on every call, so no values carry over between calls.
 */
using System.Data;
using System;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{     
    public class PromptDAL
    {
        /// <summary>
        /// Holds the prefixed parameter names and values for the current call only; some methods
        /// set it back to null in their finally block once the query has run.
        /// </summary>
        private Dictionary<string, object> param;

        #region Prompt ["Member"]
        public const string tablename = "Prompt";
        #endregion			

		#region  Description: Constructor
        public PromptDAL() { }
		#endregion
		
		#region  Description: Public method

        /// <summary>
        /// Returns the Prompt rows matching one report type, report code and user, taken from the
        /// Prompt object and its User.
        /// </summary>
        public DataTable LoadbyTypeandCodeandUserID(Prompt prompt, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sSql = @"select * from Prompt where RPTTYPE=@RptType and REPCODE=@RepCode and USERID=@UserID";
			param = new Dictionary<string, object> { {dbconn.ParamSyntax + "RptType", prompt.Type},{dbconn.ParamSyntax + "UserID", prompt.User.UserID},{dbconn.ParamSyntax + "RepCode", prompt.Code}};

            // Every @ in the text is replaced, so the dictionary keys must be built with the same
            // ParamSyntax prefix; with a prefix of ":", @RptType becomes :RptType and matches the
            // key ":RptType".
            sSql = sSql.Replace("@", dbconn.ParamSyntax);
			try
			{
				dbconn.FillTable(sSql, dbconn.dbTrans, dt, param);
				// FillTable reports failure through dbconn.ErrMsg, so a non-blank message after
				// the call is turned into an exception here.
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
			}
			catch (Exception ex)
			{
				throw ex;
			}
            finally
            {
				param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns one user's prompts for a report type, limited to the four employee-related
        /// tables and ordered by REPCODE.
        /// </summary>
        public DataTable OpenPromptSetTablebyUserId(Prompt prompt, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sSql = @"select * from Prompt where RPTTYPE=@RptType and USERID=@UserID 
and TABLENAME in('EMPLOYEE','EMPLOYMT','EMP_PROS','EMPMISC') order by REPCODE";
			param = new Dictionary<string, object> { { dbconn.ParamSyntax + "RptType", prompt.Type }, { dbconn.ParamSyntax + "UserID", prompt.User.UserID } };
            sSql = sSql.Replace("@", dbconn.ParamSyntax);
			try
			{
				dbconn.FillTable(sSql, dbconn.dbTrans, dt, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
			}
			catch (Exception ex)
			{
				throw ex;
			}
            finally
            {
				param = null;
            }
            return dt;
        }

		/// <summary>
		/// Returns only the enabled prompts of a user across all report types, ordered by type and
		/// then code; unlike the methods above it does not check ErrMsg.
		/// </summary>
		public DataTable LoadPromptByUserId(Prompt prompt,DbConnect dbconn)  
		{
			DataTable dt = new DataTable();

            string sSql = @"select * from PROMPT where USERID=@UserID
AND ENABLED='1' AND TABLENAME IN ('EMPLOYEE','EMPMISC','EMPLOYMT','EMP_PROS') order by RPTTYPE,REPCODE";

			param = new Dictionary<string, object> { { dbconn.ParamSyntax + "UserID", prompt.User.UserID } };
            sSql = sSql.Replace("@", dbconn.ParamSyntax);
            var result = dbconn.FillTable(sSql, dbconn.dbTrans, dt, param);

			return dt;
		}

		/// <summary>
		/// Saves the editable settings of one prompt, identified by user, code and type, and
		/// returns true when it returns at all, since a false result throws.
		/// </summary>
		public bool UpdatePromptProfileItem(Prompt promptObj, DbConnect dbconn)
		{
            string sSql = "update PROMPT set ENABLED=@Enabled,PRDMTH=@PrdMonth,OPTIONS=@Options,MONTHVALUE=@MonthValue ";

			// Only "SVS" prompts also have their description and field name written; for other
			// types the RptDescr and FieldName entries in the dictionary are simply unused by the
			// statement.
			if (promptObj.Type == "SVS")
			{
				sSql += ",REPDESC=@RptDescr, FIELDNAME = @FieldName ";
			}

			sSql += "where USERID=@UserID and REPCODE=@Code and RPTTYPE=@Type ";

            sSql = sSql.Replace("@", dbconn.ParamSyntax);
			param = new Dictionary<string, object> { {dbconn.ParamSyntax + "Enabled", promptObj.Enabled},
                                            {dbconn.ParamSyntax + "PrdMonth", promptObj.PrdMonth},
                                            {dbconn.ParamSyntax + "Options", promptObj.Options},
                                            {dbconn.ParamSyntax + "MonthValue", promptObj.MonthValue},
                                            {dbconn.ParamSyntax + "RptDescr", promptObj.RptDescr},
                                            {dbconn.ParamSyntax + "FieldName", promptObj.FieldName},
                                            {dbconn.ParamSyntax + "UserID", promptObj.User.UserID},
                                            {dbconn.ParamSyntax + "Code", promptObj.Code},
                                            {dbconn.ParamSyntax + "Type", promptObj.Type}};


            bool success = dbconn.ExecuteNonQuery(sSql, false, param);
			if (!success)
				throw new Exception(dbconn.ErrMsg.ToString());

			return success;
		}

        /// <summary>
        /// Copies a free field's caption into REPDESC of every Prompt row whose FIELDNAME equals
        /// the free field's CTlfield, across all users and types.
        /// </summary>
        public void UpdatePromptRepDescByFreeField(FreeField obj, DbConnect dbconn)
        {
			string sSql = "UPDATE Prompt SET [REPDESC]=@REPDESC WHERE FIELDNAME=@FIELDNAME";

            sSql = sSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { {dbconn.ParamSyntax + "REPDESC", obj.Caption}, { dbconn.ParamSyntax + "FIELDNAME", obj.CTlfield } };

			try
			{
                dbconn.ExecuteNonQuery(sSql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
			}
			catch (Exception ex)
			{
				throw ex;
			}
            finally
            {
				param = null;
            }
        }

		/// <summary>
		/// Lists employees whose FieldName date in sTableName lies between StartDate and EndDate,
		/// or, when FieldName is "DOB", whose birth month is in BirthMonthRange; the date is
		/// returned as dd/mm/yyyy text (style 103) under the field's own name.
		/// </summary>
		public DataTable GetAutoPrompt_OTH_ByEmployee(Company company, string FieldName, string sTableName, string StartDate, string EndDate, string BirthMonthRange, Query query, DbConnect dbconn)
		{
			DataTable dt = new DataTable();
			string sSql = @"select EMP_NO,EMP_NAME,(select RTRIM([DESC]) [DESC] from code where CODE=DEPARTMENT_CODE and CATEGORY='DEP') DEPARTMENT_CODE,
(select RTRIM([DESC]) [DESC] from code where CODE=OCCUPATION_CODE and CATEGORY='OCU') OCCUPATION_CODE,
convert(varchar(12)," + FieldName + ",103)";

			// For "DOB" the table is always EMPLOYEE, whatever sTableName holds.
			sSql += (FieldName != "DOB") ? FieldName + " From " + sTableName : "DOB From EMPLOYEE";

			// CONVERT style 12 gives yymmdd, so characters 3 and 4 are the month: a DOB of 14
			// March 1985 gives "850314" and then "03", which must appear in the BirthMonthRange
			// list.
			sSql += (FieldName != "DOB") ? " where " + FieldName + " between @StartDate and @EndDate AND EMP_NO <> '' " : " where subString(CONVERT(CHAR(6),DOB,12),3,2) in (" + BirthMonthRange + ") "
				+ " AND EMP_NO <> '' ";

			sSql = sSql + query.XQuery + "\r\n";
			sSql = sSql + query.UQuery + "\r\n";
			// A company code of "" or "ALL" means no company filter; the Code parameter is still
			// passed either way.
			if (company.Code != "" && company.Code != "ALL") sSql += "and COMPANYCODE=@Code ";
			// Keeps only employees with status 'AC' whose termination date is blank, null or
			// 01/01/1900.
			sSql += " AND " + sTableName + ".TERMINATION_STATUS = 'AC' AND (" + sTableName + ".TERMINATION_DATE='' OR " + sTableName + ".TERMINATION_DATE IS NULL OR " + sTableName + ".TERMINATION_DATE='01/01/1900') ";

			sSql = sSql.Replace("@", dbconn.ParamSyntax);
			param = new Dictionary<string, object> { {dbconn.ParamSyntax + "StartDate", StartDate},
                                                                    { dbconn.ParamSyntax + "EndDate", EndDate },
                                                                    { dbconn.ParamSyntax + "Code", company.Code }};
			bool success = dbconn.FillTable(sSql, false, ref dt, param);
			if (!success)
			{
				throw new Exception(dbconn.ErrMsg.ToString());
			}
			return dt;
		}


		/// <summary>
		/// Same range search as above but joins EMPLOYEE to sTableName on EMP_NO and tests the
		/// field in the joined table; there is no active-employee filter here.
		/// </summary>
		public DataTable GetAutoPrompt_OTH_By_EMPLOYMT_EMP_PROS(Company company, string FieldName, string sTableName, string StartDate, string EndDate, Query query, DbConnect dbconn)
		{
			DataTable dt = new DataTable();
			string sSql = @"select A.EMP_NO,EMP_NAME,(select RTRIM([DESC]) [DESC] from code where CODE=DEPARTMENT_CODE and CATEGORY='DEP') DEPARTMENT_CODE,
(select RTRIM([DESC]) [DESC] from code where CODE=OCCUPATION_CODE and CATEGORY='OCU') OCCUPATION_CODE,convert(varchar(12)," + FieldName + ",103)" + FieldName +
" from EMPLOYEE A," + sTableName + " B where A.EMP_NO=B.EMP_NO and B." + FieldName + " between @StartDate and @EndDate AND A.EMP_NO <> '' "
			+ query.XQuery + query.UQuery;

			if (company.Code != "" && company.Code != "ALL") sSql += "and COMPANYCODE=@Code ";

			sSql = sSql.Replace("@", dbconn.ParamSyntax);
			param = new Dictionary<string, object> { {dbconn.ParamSyntax + "StartDate", StartDate},
                                                                    { dbconn.ParamSyntax + "EndDate", EndDate },
                                                                    { dbconn.ParamSyntax + "Code", company.Code }};
			bool success = dbconn.FillTable(sSql, false, ref dt, param);
			if (!success)
			{
				throw new Exception(dbconn.ErrMsg.ToString());
			}

			return dt;
		}

		/// <summary>
		/// Range search on an EMPLOYEE date field, where the converted column is named FieldName
		/// followed by sRptCode, so a field "DOB" with code "01" comes back as column "DOB01".
		/// </summary>
		public DataTable GetAutoPrompt_SVS(Company company, string FieldName, string sRptCode, string sTableName, string StartDate, string EndDate, Query query, DbConnect dbconn)
		{
			DataTable dt = new DataTable();
			string sSql = @"select EMP_NO,EMP_NAME,(select RTRIM([DESC]) [DESC] from code where CODE=DEPARTMENT_CODE and CATEGORY='DEP') DEPARTMENT_CODE,
(select RTRIM([DESC]) [DESC] from code where CODE=OCCUPATION_CODE and CATEGORY='OCU') OCCUPATION_CODE,
convert(varchar(12)," + FieldName + ",103)" + FieldName + sRptCode + " from EMPLOYEE" +
" where " + FieldName + " between @StartDate and @EndDate AND EMP_NO <> '' "
+ query.XQuery + query.UQuery;


			if (company.Code != "" && company.Code != "ALL") sSql += "and COMPANYCODE=@Code ";
			sSql += " AND EMPLOYEE.TERMINATION_STATUS = 'AC' AND (EMPLOYEE.TERMINATION_DATE='' OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE='01/01/1900') ";

            sSql = sSql.Replace("@", dbconn.ParamSyntax);
			param = new Dictionary<string, object> { {dbconn.ParamSyntax + "StartDate", StartDate},
                                                                    { dbconn.ParamSyntax + "EndDate", EndDate },
                                                                    { dbconn.ParamSyntax + "Code", company.Code }};

			bool success = dbconn.FillTable(sSql, false, ref dt, param);
			if (!success)
			{
				throw new Exception(dbconn.ErrMsg.ToString());
			}
			return dt;
		}


		/// <summary>
		/// Joins EMPLOYEE with sTableName and returns FieldName without date conversion, for active
		/// employees whose value lies between currentDate and EndDate.
		/// </summary>
		public DataTable GetAutoPrompt_Free(Company company, string FieldName, string sRptCode, string sTableName, string currentDate, string EndDate, Query query, DbConnect dbconn)
		{
			DataTable dt = new DataTable();
			string sSql = @"select A.EMP_NO,EMP_NAME,(select RTRIM([DESC]) [DESC] from code where CODE=DEPARTMENT_CODE and CATEGORY='DEP') DEPARTMENT_CODE,
(select RTRIM([DESC]) [DESC] from code where CODE=OCCUPATION_CODE and CATEGORY='OCU') OCCUPATION_CODE,
" + FieldName + " from Employee A, " + sTableName + " B where A.EMP_NO=B.EMP_NO and " + FieldName +
" between @currentDate and @EndDate AND A.EMP_NO <> '' ";
			sSql += query.XQuery + query.UQuery;
			if (company.Code != "" && company.Code != "ALL") sSql += "and COMPANYCODE=@Code";
			sSql += " AND A.TERMINATION_STATUS = 'AC' AND (A.TERMINATION_DATE='' OR A.TERMINATION_DATE IS NULL OR A.TERMINATION_DATE='01/01/1900') ";

		    sSql = sSql.Replace("@", dbconn.ParamSyntax);
			param = new Dictionary<string, object> { {dbconn.ParamSyntax + "currentDate", currentDate},
                                                                    { dbconn.ParamSyntax + "EndDate", EndDate },
                                                                    { dbconn.ParamSyntax + "Code", company.Code }};
			bool success = dbconn.FillTable(sSql, false, ref dt, param);
			if (!success)
			{
				throw new Exception(dbconn.ErrMsg.ToString());
			}

			return dt;
		}

        #endregion
    }
}
