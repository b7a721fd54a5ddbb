/*
 * Reads and writes rows of the GLCODE table and builds a GL report from payroll transactions,
 * passing every statement to a DbConnect the caller supplies. The list, insert and update methods
 * choose a column set from a code string (ReportUtility.GLID when reading, GL.CODE when writing),
 * with a base layout as the default. Parameter keys are dbconn.ParamSyntax plus a name, and most
 * commands replace each '@' in their SQL with ParamSyntax so the SQL text and the keys agree. Most
 * methods overwrite the one shared param field, so an instance should serve one call at a time.
 * GetGLReport runs a two-statement batch that first splits amounts across cost centres and then
 * totals them per GL account.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLCodeDAL
    {
        /// <summary>
        /// Parameter dictionary shared by the write, check and lookup methods; each of them assigns
        /// a new dictionary here before executing, so its contents only belong to the call in
        /// progress.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "GLCODE";
        
        public GLCodeDAL()
        {
            
        }

        /// <summary>
        /// Lists GL codes using the filter and sort text from reportUtil; reportUtil must not be
        /// null, since the default branch also reads its SearchBy and OrderBy.
        /// </summary>
        public DataTable Load_GL_CODE(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strcmd = "";

            // The branches differ only in which extra columns follow the shared ones, chosen by
            // GLID; any GLID not matched, including an empty one, gets the base column set.
            if (reportUtil != null && reportUtil.GLID != string.Empty && reportUtil.GLID == "BS")
            {
                // Shared shape of every branch: SEQ is shown as NULL when stored as 0, and both
                // dates are converted with style 103, which gives dd/mm/yyyy text; SearchBy and
                // OrderBy are appended directly after FROM GLCODE, so they must bring their own
                // leading space and keywords.
                strcmd = "SELECT [ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE, TAX_CODE, POSTING_KEY FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else if (reportUtil != null && reportUtil.GLID != string.Empty && reportUtil.GLID == "EXCLITAS")
            {
                strcmd = "SELECT [ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE, DIVISION_CODE, PROFIT_CENTRE,BUSINESS_AREA FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else if (reportUtil != null && reportUtil.GLID != string.Empty && reportUtil.GLID == "SNCF")
            {
                strcmd = "SELECT [ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE, DIVISION_CODE, PROFIT_CENTRE,BUSINESS_AREA FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else if (reportUtil != null && reportUtil.GLID != string.Empty && reportUtil.GLID == "GARVOVAN")
            {
                strcmd = "SELECT [ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE, SAP_TEXT_CODE FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else if (reportUtil != null && reportUtil.GLID != string.Empty && reportUtil.GLID == "SASS")
            {
                strcmd = "SELECT [ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE, IS_SPLIT FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else if (reportUtil != null && reportUtil.GLID != string.Empty && (reportUtil.GLID == "GEPL" || reportUtil.GLID == "TSA_SAP"))
            {
                // For these two GLID values CUSTOM_FIELD is placed before [ID], so it is the first
                // column of the result.
                strcmd = "SELECT CUSTOM_FIELD,[ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else if (reportUtil != null && reportUtil.GLID != string.Empty && reportUtil.GLID == "EVVIRIO")
            {
                // Same shared columns as the other branches, written as a verbatim string, with
                // GLCATEGORY inserted after [CONTROL].
                strcmd = 
@"SELECT 
[ID],
GLCODE, 
[DESC], 
GLTYPE, 
'SEQ' = CASE 
WHEN SEQ = 0 THEN NULL ELSE SEQ 
END, 
[CONTROL], 
[GLCATEGORY], 
CREATEDUSERID, 
CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, 
CHANGESUSERID, 
CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE 
FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }
            else
            {
                // Default column set, used when reportUtil is null-free but GLID matches none of
                // the listed values.
                strcmd = "SELECT [ID],GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE FROM GLCODE" + reportUtil.SearchBy + reportUtil.OrderBy;
            }


            try
            {
                // The boolean result of FillTable is not checked; the filled table is returned
                // either way.
                dbconn.FillTable(strcmd, false, ref dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;

        }

        /// <summary>
        /// Fetches GLCODE rows whose [ID] equals reportUtil.Condition, sorted by GLCODE.
        /// </summary>
        public DataTable Load_GL_CODE_ByID(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable glcodedt = new DataTable();

            string cmd = "SELECT * FROM GLCODE WHERE [ID] = @ID ORDER BY GLCODE";

            // The key is built as ParamSyntax + "ID" to pair with the @ID placeholder in the SQL.
            param = new Dictionary<string, object>

                    {
                        {dbconn.ParamSyntax + "ID" , reportUtil.Condition}
                    };

            try
            {
                bool result = dbconn.FillTable(cmd, false, ref glcodedt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return glcodedt;
        }

        /// <summary>
        /// Looks for an existing row with the same GLCODE as GLObj; when one exists the batch
        /// raises an error at severity 16 with a duplicate message.
        /// </summary>
        public string Check_GL_CODE(GL GLObj, DbConnect dbconn)
        {
            string cmd = "IF EXISTS (SELECT NULL FROM GLCODE WHERE GLCODE = @GLCODE) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            // Swaps '@' for ParamSyntax so the placeholder matches the key built below from
            // ParamSyntax + tablename.
            cmd = cmd.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>

                    {
                        {dbconn.ParamSyntax + tablename , GLObj.GLCODE},
                    };

            // Both branches return dbconn.ErrMsg, so the caller gets the string DbConnect holds
            // after the call rather than the boolean outcome.
            if (dbconn.ExecuteNonQuery(cmd, true, param))
            {
                // OK        
                return dbconn.ErrMsg.ToString();
            }
            else
            {
                return dbconn.ErrMsg.ToString();
            }
        }

        /// <summary>
        /// Checks whether reportUtil.Condition is used as a debit or credit account in any
        /// GLHEADER_NEW row; if so, RAISERROR substitutes the same value into %s, and RETURN ends
        /// the batch.
        /// </summary>
        public string Check_GL_CODE_Relation(ReportUtility reportUtil, DbConnect dbconn)
        {
            string cmd = "IF EXISTS(SELECT NULL FROM GLHEADER_NEW WHERE @Condition IN (DR_ACCOUNT, CR_ACCOUNT)) BEGIN RAISERROR('GLCODE = %s is already used.',16,1,@Condition) RETURN END";
            cmd = cmd.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>

                    {
                        {dbconn.ParamSyntax + "Condition" , reportUtil.Condition}
                    };

            // As in Check_GL_CODE, the result is the ErrMsg text regardless of what
            // ExecuteNonQuery returns.
            if (dbconn.ExecuteNonQuery(cmd, true, param))
            {
                // OK        
                return dbconn.ErrMsg.ToString();
            }
            else
            {
                return dbconn.ErrMsg.ToString();
            }
        }

        /// <summary>
        /// Inserts one GLCODE row from GLObj, with CREATEDUSERID taken from userObj and CREATEDDATE
        /// from GLObj.CHANGEDATE; returns the result of ExecuteNonQuery.
        /// </summary>
        public bool Save_GL_CODE(User userObj, GL GLObj, DbConnect dbconn)
        {
            string sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE)";

            // Base parameters used by every variant; each branch below keeps these and only adds
            // the keys for its extra columns.
            param = new Dictionary<string, object>

                    {
                        {dbconn.ParamSyntax + tablename , GLObj.GLCODE},
                        {dbconn.ParamSyntax + "DESC" , GLObj.GLDESC},
                        {dbconn.ParamSyntax + "GLTYPE" , GLObj.GLTYPE},
                        {dbconn.ParamSyntax + "SEQ" , GLObj.SEQ},
                        {dbconn.ParamSyntax + "CONTROL" , GLObj.CONTROL},
                        {dbconn.ParamSyntax + "CREATEDUSERID" , userObj.UserID},
                        {dbconn.ParamSyntax + "CHANGEDATE" , GLObj.CHANGEDATE},
                    };

            // The branches are separate if statements, but CODE can equal only one value, so at
            // most one of them replaces the SQL and adds parameters; any other CODE inserts just
            // the base columns.
            if (GLObj != null && GLObj.CODE == "BS")
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE, TAX_CODE, POSTING_KEY) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @TAXCODE, @POSTINGKEY)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "TAXCODE", GLObj.TAXCODE);
                param.Add(dbconn.ParamSyntax + "POSTINGKEY", GLObj.POSTINGKEY);
            }

            if (GLObj != null && GLObj.CODE == "EXCLITAS")
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE,DIVISION_CODE, PROFIT_CENTRE,BUSINESS_AREA) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @DIVISION_CODE, @PROFIT_CENTRE,@BUSINESS_AREA)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "DIVISION_CODE", GLObj.DIVISION_CODE);
                // The PROFIT_CENTRE column is filled from GL.PROFIT_CTR.
                param.Add(dbconn.ParamSyntax + "PROFIT_CENTRE", GLObj.PROFIT_CTR);
                param.Add(dbconn.ParamSyntax + "BUSINESS_AREA", GLObj.BUSINESS_AREA);
            }

            if (GLObj != null && GLObj.CODE == "SNCF")
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE,DIVISION_CODE, PROFIT_CENTRE,BUSINESS_AREA) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @DIVISION_CODE, @PROFIT_CENTRE,@BUSINESS_AREA)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "DIVISION_CODE", GLObj.DIVISION_CODE);
                param.Add(dbconn.ParamSyntax + "PROFIT_CENTRE", GLObj.PROFIT_CTR);
                param.Add(dbconn.ParamSyntax + "BUSINESS_AREA", GLObj.BUSINESS_AREA);
            }

            if (GLObj != null && GLObj.CODE == "GARVOVAN")
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE,SAP_TEXT_CODE) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @SAP_TEXT_CODE)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "SAP_TEXT_CODE", GLObj.SAP_TEXT_CODE);
            }

            if (GLObj != null && GLObj.CODE == "SASS")
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE, IS_SPLIT) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @IS_SPLIT)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "IS_SPLIT", GLObj.IS_SPLIT);
            }

            // Both of these CODE values store GL.CUSTOM_FIELD in CUSTOM_FIELD.
            if (GLObj != null && (GLObj.CODE == "GEPL" || GLObj.CODE == "TSA_SAP"))
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE, CUSTOM_FIELD) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @CUSTOM_FIELD)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                param.Add(dbconn.ParamSyntax + "CUSTOM_FIELD", GLObj.CUSTOM_FIELD);
            }

            if (GLObj != null && GLObj.CODE == "EVVIRIO")
            {
                sqlcmd = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE, GLCATEGORY) VALUES (@GLCODE, @DESC, @GLTYPE, @SEQ, @CONTROL, @CREATEDUSERID, @CHANGEDATE, @GLCATEGORY)";
                sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

                // For this CODE the GLCATEGORY column is filled from GL.CUSTOM_FIELD.
                param.Add(dbconn.ParamSyntax + "GLCATEGORY", GLObj.CUSTOM_FIELD);
            }


            // Applies the placeholder swap to whichever SQL text was chosen, including the base
            // insert, which no branch converted.
            sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

            try
            {
                return dbconn.ExecuteNonQuery(sqlcmd, true, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates one GLCODE row from GLObj, recording userObj.UserID in CHANGESUSERID; returns
        /// the result of ExecuteNonQuery.
        /// </summary>
        public bool UPDATE_GL_CODE(User userObj, GL GLObj, ReportUtility reportUtil, DbConnect dbconn)
        {
            // The base update matches the row with GLCODE = @condition, so for the default case
            // reportUtil.Condition must hold the current GLCODE, which also lets the code itself
            // be renamed.
            string updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE " +
                            "\r\nWHERE GLCODE = @condition";
            updatecmd = updatecmd.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>

                    {
                      {dbconn.ParamSyntax + tablename , GLObj.GLCODE},
                      {dbconn.ParamSyntax + "DESC" , GLObj.GLDESC},
                      {dbconn.ParamSyntax + "GLTYPE" , GLObj.GLTYPE},
                      {dbconn.ParamSyntax + "SEQ" , GLObj.SEQ},
                      {dbconn.ParamSyntax + "CONTROL" , GLObj.CONTROL},
                      {dbconn.ParamSyntax + "CHANGESUSERID" , userObj.UserID},
                      {dbconn.ParamSyntax + "CHANGEDATE" , GLObj.CHANGEDATE},
                      {dbconn.ParamSyntax + "condition" , reportUtil.Condition}
                    };

            // This CODE keeps matching on GLCODE and adds TAX_CODE and POSTING_KEY.
            if (GLObj.CODE == "BS")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE, TAX_CODE = @TAXCODE, POSTING_KEY = @POSTINGKEY  " +
                            "\r\nWHERE GLCODE = @condition";

                param.Add(dbconn.ParamSyntax + "TAXCODE", GLObj.TAXCODE);
                param.Add(dbconn.ParamSyntax + "POSTINGKEY", GLObj.POSTINGKEY);
            }

            // From this branch on, the row is matched by [ID] = @condition, so for these CODE
            // values reportUtil.Condition must hold the row ID and not the GL code.
            if (GLObj.CODE == "EXCLITAS")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE,DIVISION_CODE = @DIVISION_CODE , PROFIT_CENTRE = @PROFIT_CENTRE , BUSINESS_AREA= @BUSINESS_AREA  " +
                            "\r\nWHERE [ID] = @condition";

                param.Add(dbconn.ParamSyntax + "DIVISION_CODE", GLObj.DIVISION_CODE);
                param.Add(dbconn.ParamSyntax + "PROFIT_CENTRE", GLObj.PROFIT_CTR);
                param.Add(dbconn.ParamSyntax + "BUSINESS_AREA", GLObj.BUSINESS_AREA);
            }

            if (GLObj.CODE == "SNCF")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE,DIVISION_CODE = @DIVISION_CODE , PROFIT_CENTRE = @PROFIT_CENTRE , BUSINESS_AREA= @BUSINESS_AREA  " +
                            "\r\nWHERE [ID] = @condition";

                param.Add(dbconn.ParamSyntax + "DIVISION_CODE", GLObj.DIVISION_CODE);
                param.Add(dbconn.ParamSyntax + "PROFIT_CENTRE", GLObj.PROFIT_CTR);
                param.Add(dbconn.ParamSyntax + "BUSINESS_AREA", GLObj.BUSINESS_AREA);
            }

            if (GLObj.CODE == "GARVOVAN")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE,SAP_TEXT_CODE = @SAP_TEXT_CODE  " +
                            "\r\nWHERE [ID] = @condition";

                param.Add(dbconn.ParamSyntax + "SAP_TEXT_CODE", GLObj.SAP_TEXT_CODE);
            }

            if (GLObj.CODE == "SASS")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE,IS_SPLIT = @IS_SPLIT " +
                            "\r\nWHERE [ID] = @condition";

                param.Add(dbconn.ParamSyntax + "IS_SPLIT", GLObj.IS_SPLIT);
            }

            // Both of these CODE values write GL.CUSTOM_FIELD to CUSTOM_FIELD.
            if (GLObj.CODE == "GEPL" || GLObj.CODE == "TSA_SAP")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE,CUSTOM_FIELD = @CUSTOM_FIELD " +
                            "\r\nWHERE [ID] = @condition";

                param.Add(dbconn.ParamSyntax + "CUSTOM_FIELD", GLObj.CUSTOM_FIELD);
            }

            // GLCATEGORY is written from GL.CUSTOM_FIELD, the same source used by Save_GL_CODE.
            if (GLObj.CODE == "EVVIRIO")
            {
                updatecmd = "UPDATE GLCODE SET GLCODE = @GLCODE, [DESC] = @DESC, GLTYPE = @GLTYPE, SEQ = @SEQ, [CONTROL] = @CONTROL, " +
                            "\r\nCHANGESUSERID = @CHANGESUSERID, CHANGESDATE = @CHANGEDATE, GLCATEGORY = @GLCATEGORY " +
                            "\r\nWHERE [ID] = @condition";

                param.Add(dbconn.ParamSyntax + "GLCATEGORY", GLObj.CUSTOM_FIELD);
            }

            try
            {
                return dbconn.ExecuteNonQuery(updatecmd, true, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the GLCODE row whose [ID] equals reportUtil.Condition; returns the result of
        /// ExecuteNonQuery.
        /// </summary>
        public bool DELETE_GL_CODE(ReportUtility reportUtil, DbConnect dbconn)
        {
            string _glcmd = "DELETE FROM GLCODE " +
                            "\r\nWHERE [ID] = @condition";
            _glcmd = _glcmd.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>

                    {
                        {dbconn.ParamSyntax + "condition", reportUtil.Condition},
                    };

            try
            {
                return dbconn.ExecuteNonQuery(_glcmd, true, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Report version of the listing: the same columns as the default branch of Load_GL_CODE
        /// but without [ID], with one space already added after GLCODE before SearchBy and OrderBy.
        /// </summary>
        public DataTable Load_GL_CODE_Report(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string strcmd = "SELECT GLCODE, [DESC], GLTYPE, \r\n'SEQ' = CASE \r\nWHEN SEQ = 0 THEN NULL ELSE SEQ \r\nEND, \r\n[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE FROM GLCODE " + reportUtil.SearchBy + reportUtil.OrderBy;

            try
            {
                dbconn.FillTable(strcmd, true, ref dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }


        /// <summary>
        /// Builds the GL report from the caller's dictionary, which must contain LoginPeriod,
        /// CYCLE, LUMP_SUM and Query; the Dictionary indexer throws if any of them is absent. The
        /// first statement fills a table variable with amounts split by cost-centre percentage, and
        /// the second totals them per account; only the result of the second SELECT ends up in the
        /// returned table, as SET NOCOUNT ON keeps row counts from the insert out of the output.
        /// </summary>
        public DataTable GetGLReport(DbConnect dbconn, Dictionary<string, object> param)
        {
            string str = string.Empty;

            // Works on a copy so the extra keys added here and in BuildCycleList are not written
            // into the caller's dictionary, although the caller's own keys are passed along as
            // well.
            Dictionary<string, object> sqlParam = new Dictionary<string, object>(param);
            // LoginPeriod becomes the GL_PERIOD parameter, used both to pick P_HTRX and COSTCTR
            // rows and to build TRANS_DATE.
            sqlParam[dbconn.ParamSyntax + "GL_PERIOD"] = param["LoginPeriod"].ToString();
            // Turns CYCLE into one bound parameter per cycle value and returns their placeholder
            // list for the P.CYCLE IN (...) filters.
            string cycleList = BuildCycleList(sqlParam, dbconn.ParamSyntax, param["CYCLE"].ToString());

            // LUMP_SUM "T" uses the split where the remainder goes to the smallest share for
            // statutory paycodes, and outputs [DESC] as the last column; any other value uses a
            // plain percentage split and outputs PAYCODE instead.
            if (param["LUMP_SUM"].ToString().Trim() == "T")
            {
                str = @"SET NOCOUNT ON;" + "\n\n" + @"
DECLARE @P_HTRX TABLE (EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(20), AMT_EE FLOAT, COSTCENTER NVARCHAR(15), PERIOD NVARCHAR(6), CYCLE NVARCHAR(30), D_PERCENT INT)
INSERT INTO @P_HTRX
SELECT * FROM (
SELECT PT.EMPCODE, PT.PAYCODE [PAYCODE], (PT.AMT_EE * (D_PERCENT/100)) [AMT_EE], CTR.COST_CENTRE, PT.PERIOD, PT.CYCLE, CTR.D_PERCENT
FROM P_HTRX [PT]
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PT.EMPCODE
INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = PT.EMPCODE AND CTR.PERIOD = @GL_PERIOD
WHERE PT.PERIOD = @GL_PERIOD
AND TRIAL_RUN <> 'T' AND AMT_EE <> 0 AND PAYCODE NOT IN ('EIS_EMP','EPF_EMP','SOCSO_EMP','HRD') " + param["Query"].ToString() + @"
UNION
SELECT PT.EMPCODE,
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_EE <> 0 THEN 'EIS_EE' WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_EE <> 0 THEN 'SOCSO_EE' WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_EE <> 0 THEN 'EPF_EE' END [PAYCODE],
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_EE <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_EE)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_EE AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_EE) * (D_PERCENT/100)) END
     WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_EE <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_EE)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_EE AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_EE) * (D_PERCENT/100)) END
     WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_EE <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_EE)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_EE AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_EE) * (D_PERCENT/100)) END
END [AMT_EE],
CTR.COST_CENTRE, PT.PERIOD, PT.CYCLE, CTR.D_PERCENT
FROM P_HTRX [PT]
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PT.EMPCODE
INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = PT.EMPCODE AND CTR.PERIOD = @GL_PERIOD
WHERE PT.PERIOD = @GL_PERIOD
AND TRIAL_RUN <> 'T' AND AMT_EE <> 0 AND PAYCODE IN ('EIS_EMP','EPF_EMP','SOCSO_EMP') " + param["Query"].ToString() + @"
UNION
SELECT PT.EMPCODE,
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_ER <> 0 THEN 'EIS_ER' WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_ER <> 0 THEN 'SOCSO_ER' WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_ER <> 0 THEN 'EPF_ER' WHEN PT.PAYCODE = 'HRD' AND AMT_ER <> 0 THEN 'HRD' END [PAYCODE],
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_ER <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_ER)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_ER AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_ER) * (D_PERCENT/100)) END
     WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_ER <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_ER)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_ER AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_ER) * (D_PERCENT/100)) END
     WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_ER <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_ER)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_ER AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_ER) * (D_PERCENT/100)) END
     WHEN PT.PAYCODE = 'HRD' AND AMT_ER <> 0 THEN 
        CASE WHEN CTR.D_PERCENT = (SELECT MIN(D_PERCENT) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD) THEN CONVERT(DECIMAL(10,2),(PT.AMT_ER)) - CONVERT(DECIMAL(10,2),(CAST(PT.AMT_ER AS DECIMAL(10,2)) * (SELECT CAST(100 - MIN(D_PERCENT) AS DECIMAL(10,2)) FROM COSTCTR [CTR2] WHERE CTR2.EMPCODE = PT.EMPCODE AND CTR2.PERIOD = @GL_PERIOD)/100))
        ELSE CONVERT(DECIMAL(10,2),(PT.AMT_ER) * (D_PERCENT/100)) END
END [AMT_EE],
CTR.COST_CENTRE, PT.PERIOD, PT.CYCLE, CTR.D_PERCENT
FROM P_HTRX [PT]
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PT.EMPCODE
INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = PT.EMPCODE AND CTR.PERIOD = @GL_PERIOD
WHERE PT.PERIOD = @GL_PERIOD
AND TRIAL_RUN <> 'T' AND AMT_ER <> 0 AND PAYCODE IN ('EIS_EMP','EPF_EMP','SOCSO_EMP', 'HRD') " + param["Query"].ToString() + @"
) A ORDER BY A.COST_CENTRE" + "\n\n" + @"SELECT A.COMPANY, A.GLTYPE, A.CONTROL, A.BCODE, A.ALLOW_CODE, A.ACC_NUM, A.SUB_ACC_NUM, A.TRANS_DATE, CASE WHEN A.GLTYPE = 'B' THEN CASE WHEN (A.[DESC] LIKE '%EPF%' OR A.[DESC] LIKE '%EIS%' OR A.[DESC] LIKE '%SOCSO%') THEN SUM(ABS(A.TOTAL_AMT)) * -1 ELSE ABS(SUM((A.TOTAL_AMT))) * -1 END ELSE SUM((A.TOTAL_AMT)) END [TOTAL_AMT], A.EMPCODE, A.[DESC]
FROM (
    SELECT (SELECT PARAMETER FROM DBO.GLPARA WHERE LTRIM(RTRIM([KEY])) = 'COMID' AND CODE = 'DRANOZO') [COMPANY], GLTYPE, GL.CONTROL,
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END [BCODE],
    '' [ALLOW_CODE], GL.GLCODE [ACC_NUM], 0 [SUB_ACC_NUM], FORMAT(EOMONTH(@GL_PERIOD + '01'), 'yyyyMMdd') [TRANS_DATE],
    CAST(ISNULL(SUM(P.AMT_EE), 0) AS DECIMAL(10,2)) [TOTAL_AMT], '' AS EMPCODE, CTR.D_PERCENT, GL.[DESC]
    FROM @P_HTRX [P]
    INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = p.EMPCODE
    INNER JOIN GLHEADER_NEW [GN] ON GN.ALLOW_CODE = P.PAYCODE
    INNER JOIN CODE [C] ON C.CODE = P.COSTCENTER AND C.CATEGORY = 'CST'
    INNER JOIN GLCODE [GL] ON GL.GLCODE IN (GN.CR_ACCOUNT, GN.DR_ACCOUNT)
    INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = EMPLOYEE.EMP_NO AND CTR.PERIOD = @GL_PERIOD
    WHERE [P].PERIOD = @GL_PERIOD AND P.COSTCENTER = CTR.COST_CENTRE
    AND P.AMT_EE <> 0 AND GN.ALLOW_CODE = P.PAYCODE AND (GL.CONTROL = '' OR GL.CONTROL IS NULL) AND P.CYCLE IN (" + cycleList + @") 
    " + param["Query"].ToString() + @"
    GROUP BY
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END,
    C.MAPCODE, GN.ALLOW_CODE, GL.GLCODE, GL.GLTYPE, GL.CONTROL, CTR.D_PERCENT, GL.[DESC]
    UNION
    SELECT (SELECT PARAMETER FROM DBO.GLPARA WHERE LTRIM(RTRIM([KEY])) = 'COMID' AND CODE = 'DRANOZO') [COMPANY], GLTYPE, GL.CONTROL,
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END [BCODE],
    GN.ALLOW_CODE, GL.GLCODE [ACC_NUM], 0 [SUB_ACC_NUM], FORMAT(EOMONTH(@GL_PERIOD + '01'), 'yyyyMMdd') [TRANS_DATE],
    CAST(ISNULL(SUM(P.AMT_EE), 0) AS DECIMAL(10,2)) [TOTAL_AMT], P.EMPCODE AS EMPCODE, CTR.D_PERCENT, GL.[DESC]
    FROM @P_HTRX [P]
    INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = p.EMPCODE
    INNER JOIN GLHEADER_NEW [GN] ON GN.ALLOW_CODE = P.PAYCODE
    INNER JOIN CODE [C] ON C.CODE = P.COSTCENTER AND C.CATEGORY = 'CST'
    INNER JOIN GLCODE [GL] ON GL.GLCODE IN (GN.CR_ACCOUNT, GN.DR_ACCOUNT)
    INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = EMPLOYEE.EMP_NO AND CTR.PERIOD = @GL_PERIOD
    WHERE [P].PERIOD = @GL_PERIOD AND P.COSTCENTER = CTR.COST_CENTRE
    AND P.AMT_EE <> 0 AND GN.ALLOW_CODE = P.PAYCODE AND (GL.CONTROL = 'Y' AND GL.GLTYPE = 'B') AND P.CYCLE IN (" + cycleList + @") 
    " + param["Query"].ToString() + @"
    GROUP BY
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END,
    C.MAPCODE, GN.ALLOW_CODE, GL.GLCODE, GL.GLTYPE, GL.CONTROL, P.EMPCODE, CTR.D_PERCENT, GL.[DESC]
) A
GROUP BY A.COMPANY, A.GLTYPE, A.CONTROL, A.BCODE, A.ALLOW_CODE, A.ACC_NUM, A.SUB_ACC_NUM, A.TRANS_DATE, A.EMPCODE, CASE WHEN A.BCODE != 'ZQ90' OR CONTROL = 'Y' THEN A.D_PERCENT END, A.[DESC]
ORDER BY A.EMPCODE DESC, CASE A.BCODE WHEN 'ZQ90' THEN 1 ELSE 2 END, A.BCODE ASC, A.ACC_NUM ASC";


            }
            else
            {
                // Non-lump-sum batch: every statutory amount is simply scaled by D_PERCENT/100
                // with no remainder adjustment. The final total is the sum of absolute values,
                // negated for GLTYPE 'B' and positive otherwise. It is grouped and returned by
                // PAYCODE rather than by the account description.
                str = @"SET NOCOUNT ON;" + "\n\n" + @"
DECLARE @P_HTRX TABLE (EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(20), AMT_EE FLOAT, COSTCENTER NVARCHAR(15), PERIOD NVARCHAR(6), CYCLE NVARCHAR(30), D_PERCENT INT)
INSERT INTO @P_HTRX
SELECT * FROM (
SELECT PT.EMPCODE, PT.PAYCODE [PAYCODE], (PT.AMT_EE * (D_PERCENT/100)) [AMT_EE], CTR.COST_CENTRE, PT.PERIOD, PT.CYCLE, CTR.D_PERCENT
FROM P_HTRX [PT]
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PT.EMPCODE
INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = PT.EMPCODE AND CTR.PERIOD = @GL_PERIOD
WHERE PT.PERIOD = @GL_PERIOD
AND TRIAL_RUN <> 'T' AND AMT_EE <> 0 AND PAYCODE NOT IN ('EIS_EMP','EPF_EMP','SOCSO_EMP', 'HRD') " + param["Query"].ToString() + @"
UNION
SELECT PT.EMPCODE,
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_EE <> 0 THEN 'EIS_EE' WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_EE <> 0 THEN 'SOCSO_EE' WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_EE <> 0 THEN 'EPF_EE' END [PAYCODE],
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_EE <> 0 THEN (PT.AMT_EE * (D_PERCENT/100)) WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_EE <> 0 THEN (PT.AMT_EE * (D_PERCENT/100)) WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_EE <> 0 THEN (PT.AMT_EE * (D_PERCENT/100)) END [AMT_EE],
CTR.COST_CENTRE, PT.PERIOD, PT.CYCLE, CTR.D_PERCENT
FROM P_HTRX [PT]
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PT.EMPCODE
INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = PT.EMPCODE AND CTR.PERIOD = @GL_PERIOD
WHERE PT.PERIOD = @GL_PERIOD
AND TRIAL_RUN <> 'T' AND AMT_EE <> 0 AND PAYCODE IN ('EIS_EMP','EPF_EMP','SOCSO_EMP') " + param["Query"].ToString() + @"
UNION
SELECT PT.EMPCODE,
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_ER <> 0 THEN 'EIS_ER' WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_ER <> 0 THEN 'SOCSO_ER' WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_ER <> 0 THEN 'EPF_ER' WHEN PT.PAYCODE = 'HRD' AND AMT_ER <> 0 THEN 'HRD' END  [PAYCODE],
CASE WHEN PT.PAYCODE = 'EIS_EMP' AND AMT_ER <> 0 THEN (PT.AMT_ER * (D_PERCENT/100)) WHEN PT.PAYCODE = 'SOCSO_EMP' AND AMT_ER <> 0 THEN (PT.AMT_ER * (D_PERCENT/100)) WHEN PT.PAYCODE = 'EPF_EMP' AND AMT_ER <> 0 THEN (PT.AMT_ER * (D_PERCENT/100)) END [AMT_EE],
CTR.COST_CENTRE, PT.PERIOD, PT.CYCLE, CTR.D_PERCENT
FROM P_HTRX [PT]
INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PT.EMPCODE
INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = PT.EMPCODE AND CTR.PERIOD = @GL_PERIOD
WHERE PT.PERIOD = @GL_PERIOD
AND TRIAL_RUN <> 'T' AND AMT_ER <> 0 AND PAYCODE IN ('EIS_EMP','EPF_EMP','SOCSO_EMP','HRD') " + param["Query"].ToString() + @"
) A ORDER BY A.COST_CENTRE" + "\n\n" + @"SELECT A.COMPANY, A.GLTYPE, A.CONTROL, A.BCODE, A.ALLOW_CODE, A.ACC_NUM, A.SUB_ACC_NUM, A.TRANS_DATE, CASE WHEN A.GLTYPE = 'B' THEN SUM(ABS(A.TOTAL_AMT)) * -1 ELSE SUM(ABS(A.TOTAL_AMT)) END [TOTAL_AMT], A.EMPCODE, A.PAYCODE
FROM (
    SELECT (SELECT PARAMETER FROM DBO.GLPARA WHERE LTRIM(RTRIM([KEY])) = 'COMID' AND CODE = 'DRANOZO') [COMPANY], GLTYPE, GL.CONTROL,
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END [BCODE],
    '' [ALLOW_CODE], GL.GLCODE [ACC_NUM], 0 [SUB_ACC_NUM], FORMAT(EOMONTH(@GL_PERIOD + '01'), 'yyyyMMdd') [TRANS_DATE],
    CAST(ISNULL(SUM(P.AMT_EE), 0) AS DECIMAL(10,2)) [TOTAL_AMT], '' AS EMPCODE, CTR.D_PERCENT, P.PAYCODE
    FROM @P_HTRX [P]
    INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = p.EMPCODE
    INNER JOIN GLHEADER_NEW [GN] ON GN.ALLOW_CODE = P.PAYCODE
    INNER JOIN CODE [C] ON C.CODE = P.COSTCENTER AND C.CATEGORY = 'CST'
    INNER JOIN GLCODE [GL] ON GL.GLCODE IN (GN.CR_ACCOUNT, GN.DR_ACCOUNT)
    INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = EMPLOYEE.EMP_NO AND CTR.PERIOD = @GL_PERIOD
    WHERE [P].PERIOD = @GL_PERIOD AND P.COSTCENTER = CTR.COST_CENTRE
    AND P.AMT_EE <> 0 AND GN.ALLOW_CODE = P.PAYCODE AND (GL.CONTROL = '' OR GL.CONTROL IS NULL) AND P.CYCLE IN (" + cycleList + @") 
    " + param["Query"].ToString() + @"
    GROUP BY
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END,
    C.MAPCODE, GN.ALLOW_CODE, GL.GLCODE, GL.GLTYPE, GL.CONTROL, CTR.D_PERCENT, P.PAYCODE
    UNION
    SELECT (SELECT PARAMETER FROM DBO.GLPARA WHERE LTRIM(RTRIM([KEY])) = 'COMID' AND CODE = 'DRANOZO') [COMPANY], GLTYPE, GL.CONTROL,
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END [BCODE],
    GN.ALLOW_CODE, GL.GLCODE [ACC_NUM], 0 [SUB_ACC_NUM], FORMAT(EOMONTH(@GL_PERIOD + '01'), 'yyyyMMdd') [TRANS_DATE],
    CAST(ISNULL(SUM(P.AMT_EE), 0) AS DECIMAL(10,2)) [TOTAL_AMT], P.EMPCODE AS EMPCODE, CTR.D_PERCENT, P.PAYCODE
    FROM @P_HTRX [P]
    INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = p.EMPCODE
    INNER JOIN GLHEADER_NEW [GN] ON GN.ALLOW_CODE = P.PAYCODE
    INNER JOIN CODE [C] ON C.CODE = P.COSTCENTER AND C.CATEGORY = 'CST'
    INNER JOIN GLCODE [GL] ON GL.GLCODE IN (GN.CR_ACCOUNT, GN.DR_ACCOUNT)
    INNER JOIN COSTCTR [CTR] ON CTR.EMPCODE = EMPLOYEE.EMP_NO AND CTR.PERIOD = @GL_PERIOD
    WHERE [P].PERIOD = @GL_PERIOD AND P.COSTCENTER = CTR.COST_CENTRE
    AND P.AMT_EE <> 0 AND GN.ALLOW_CODE = P.PAYCODE AND (GL.CONTROL = 'Y' AND GL.GLTYPE = 'B') AND P.CYCLE IN (" + cycleList + @") 
    " + param["Query"].ToString() + @"
    GROUP BY
    CASE WHEN GL.GLTYPE = 'B' THEN 'ZQ90' ELSE C.MAPCODE END,
    C.MAPCODE, GN.ALLOW_CODE, GL.GLCODE, GL.GLTYPE, GL.CONTROL, P.EMPCODE, CTR.D_PERCENT, P.PAYCODE
) A
GROUP BY A.COMPANY, A.GLTYPE, A.CONTROL, A.BCODE, A.ALLOW_CODE, A.ACC_NUM, A.SUB_ACC_NUM, A.TRANS_DATE, A.EMPCODE, CASE WHEN A.BCODE != 'ZQ90' OR CONTROL = 'Y' THEN A.D_PERCENT END, A.PAYCODE
ORDER BY A.EMPCODE DESC, CASE A.BCODE WHEN 'ZQ90' THEN 1 ELSE 2 END, A.BCODE ASC, A.ACC_NUM ASC";
            }


            // The table is returned whether or not FillTable reports success, and no exception
            // handling is applied here.
            DataTable result = new DataTable();
            bool output = dbconn.FillTable(str, false, ref result, sqlParam);
            return result;
        }

        private static string BuildCycleList(Dictionary<string, object> sqlParam, string paramSyntax, string cycles)
        {
            string[] values = cycles.Split(new[] { "','" }, StringSplitOptions.None);
            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Placeholders are written with a literal '@', while the dictionary keys use
                // paramSyntax, matching how the report SQL writes @GL_PERIOD.
                names[i] = "@GL_CYCLE" + i;
                sqlParam[paramSyntax + "GL_CYCLE" + i] = values[i];
            }
            return string.Join(", ", names);
        }


        /// <summary>
        /// Returns each distinct GLCODE once, in a column named ACC_CODE.
        /// </summary>
        public DataTable GetAllCode(DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            string strcmd = "SELECT Distinct GLCODE AS ACC_CODE FROM GLCODE";
            try
            {
                DbConn.FillTable(strcmd, true, ref dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public DataTable Load_GL_CODE_ByID(GL glObj, DbConnect dbconn)
        {
            DataTable glcodedt = new DataTable();

            string cmd = "SELECT * FROM GLCODE WHERE GLCODE = @GLCODE ORDER BY GLCODE";

            param = new Dictionary<string, object>

                    {
                        {dbconn.ParamSyntax + tablename , glObj.GLCODE}
                    };

            try
            {
                bool result = dbconn.FillTable(cmd, false, ref glcodedt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return glcodedt;
        }

        /// <summary>
        /// Returns every GLCODE row with all columns, sorted by GLCODE, with no filter applied.
        /// </summary>
        public DataTable Load_GL_CODE( GL glObj, DbConnect dbconn)
        {
            DataTable glcodedt = new DataTable();

            string cmd = "SELECT * FROM GLCODE ORDER BY GLCODE";

            try
            {
                bool result = dbconn.FillTable(cmd, false, ref glcodedt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return glcodedt;
        }
    }
}
