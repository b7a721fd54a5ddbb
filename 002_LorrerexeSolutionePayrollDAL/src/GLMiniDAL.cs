/*
 * Reads and writes GLMINI rows through a DbConnect. The two Open overloads query by employee and
 * period, or by whichever GLMini fields are set, and Delete, Insert and Update run parameterised
 * statements under the connection's dbTrans. Every method writes its SQL with @ placeholders and
 * keys each parameter as dbConn.ParamSyntax plus the column name. It then swaps each @ for
 * ParamSyntax so the text and the keys agree. Open(glMini), Delete, Insert and Update build their
 * parameters in the shared param field, and each call replaces it. IsPayElementExists is a thin
 * check built on Open(glMini).
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLMiniDAL
    {
        /// <summary>
        /// Parameters of the statement being built. Open(glMini) leaves it in place after running,
        /// while Delete, Insert and Update reset it to null in their finally blocks.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// Used by Open(empNo, period) and Delete only; the other statements spell GLMINI inline,
        /// so renaming the table means changing both places.
        /// </summary>
        public const string tablename = "GLMINI";

        /// <summary>
        /// Open
        /// </summary>
        public DataTable Open(DbConnect dbConn, string empNo, string period)
        {
            DataTable dt = new DataTable();
            // Selects every column of the rows that match both the employee number and the period.
            // The table starts empty and FillTable fills it by reference.
            string sql = "SELECT * FROM " + tablename + " where EMP_NO=@EMP_NO and PERIOD=@PERIOD";
            Dictionary<string, object> sqlParam = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "EMP_NO", empNo },
                { dbConn.ParamSyntax + "PERIOD", period }
            };

            // For example, with ParamSyntax ':' the text becomes EMP_NO=:EMP_NO, which matches the
            // key ':EMP_NO' built above.
            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                dbConn.FillTable(sql, false, ref dt, sqlParam);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// Open a GL Mini data record
        /// </summary>
        public DataTable Open(DbConnect dbConn, GLMini glMini)
        {
            DataTable dt = new DataTable();
            // Joins each GLMINI row to GLHEADER_NEW on allowance code and keeps only rows whose
            // CATEGORY equals the first CATEGORY in sort order. CATEGORY comes from the
            // outer-joined table, so a GLMINI row with no header match has a NULL CATEGORY and
            // fails the IN test. rtrim strips trailing blanks from the code and text columns. The
            // query already has a WHERE clause, so every filter below is appended with ' and'.
            string sql = @"SELECT  GLMINI.[ID] ID, [EMP_NO], [PERIOD], rtrim(GLMINI.[ALLOW_CODE]) ALLOW_CODE, DESCRIPTION, rtrim([POST_KEY]) POST_KEY, [ACC_CODE], [AMT_DR], [AMT_CR], rtrim([TAX_CODE]) TAX_CODE, rtrim([ASSIGNMENT]) ASSIGNMENT, rtrim([TEXT]) TEXT, [COST_CENTRE], rtrim([BUSINESS_AREA]) BUSINESS_AREA, rtrim(GLMINI.[FUNCTIONAL_AREA]) FUNCTIONAL_AREA, [BASELINE_DATE] FROM GLMINI LEFT OUTER JOIN GLHEADER_NEW ON GLMINI.ALLOW_CODE=GLHEADER_NEW.ALLOW_CODE WHERE CATEGORY IN (SELECT TOP 1 CATEGORY FROM GLHEADER_NEW GROUP BY CATEGORY ORDER BY CATEGORY) ";

            // With no probe object the base query runs as is, with no ORDER BY. It holds no
            // placeholders, so no parameters or @ rewrite are needed.
            if (glMini == null)
            {
                try
                {
                    dbConn.FillTable(sql, false, ref dt);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                // Each set property adds one AND condition and one matching parameter.
                // Reference-typed fields are skipped when null, nullable fields when they have no
                // value, and ID when it is zero.
                param = new Dictionary<string, object>();

                if (glMini.AccountCode != null)
                {
                    sql += " and ACC_CODE=@ACC_CODE";
                    param.Add(dbConn.ParamSyntax + "ACC_CODE", glMini.AccountCode);
                }
                // AllowCode, EmpNo and Period are skipped only when they equal string.Empty; a
                // null value still adds its condition with a null parameter. ALLOW_CODE is
                // qualified with GLMINI, as in the select list, so the filter reads the GLMINI
                // column and not the joined header's.
                if (glMini.AllowCode != string.Empty)
                {
                    sql += " and GLMINI.ALLOW_CODE=@ALLOW_CODE";
                    param.Add(dbConn.ParamSyntax + "ALLOW_CODE", glMini.AllowCode);
                }
                if (glMini.Assignment != null)
                {
                    sql += " and ASSIGNMENT=@ASSIGNMENT";
                    param.Add(dbConn.ParamSyntax + "ASSIGNMENT", glMini.Assignment);
                }
                if (glMini.BaselineDate.HasValue)
                {
                    sql += " and BASELINE_DATE=@BASELINE_DATE";
                    param.Add(dbConn.ParamSyntax + "BASELINE_DATE", glMini.BaselineDate);
                }
                if (glMini.BusinessArea != null)
                {
                    sql += " and BUSINESS_AREA=@BUSINESS_AREA";
                    param.Add(dbConn.ParamSyntax + "BUSINESS_AREA", glMini.BusinessArea);
                }
                if (glMini.CostCentre != null)
                {
                    sql += " and COST_CENTRE=@COST_CENTRE";
                    param.Add(dbConn.ParamSyntax + "COST_CENTRE", glMini.CostCentre);
                }
                if (glMini.CreditAmount.HasValue)
                {
                    sql += " and AMT_CR=@AMT_CR";
                    param.Add(dbConn.ParamSyntax + "AMT_CR", glMini.CreditAmount);
                }
                if (glMini.DebitAmount.HasValue)
                {
                    sql += " and AMT_DR=@AMT_DR";
                    param.Add(dbConn.ParamSyntax + "AMT_DR", glMini.DebitAmount);
                }
                if (glMini.EmpNo != string.Empty)
                {
                    sql += " and EMP_NO=@EMP_NO";
                    param.Add(dbConn.ParamSyntax + "EMP_NO", glMini.EmpNo);
                }
                if (glMini.FunctionalArea != null)
                {
                    sql = sql + " and GLMINI.FUNCTIONAL_AREA=@FUNCTIONAL_AREA";
                    param.Add(dbConn.ParamSyntax + "FUNCTIONAL_AREA", glMini.FunctionalArea);
                }
                if (glMini.ID != 0)
                {
                    // nameof(GLMini.ID) yields 'ID', giving the placeholder @ID and the key
                    // ParamSyntax+'ID'.
                    sql = sql + " and GLMINI.ID=" + "@" + nameof(GLMini.ID) + ""; ;
                    param.Add(dbConn.ParamSyntax + nameof(GLMini.ID), glMini.ID);
                }
                if (glMini.Period != string.Empty)
                {
                    sql += " and PERIOD=@PERIOD";
                    param.Add(dbConn.ParamSyntax + "PERIOD", glMini.Period);
                }
                if (glMini.PostingKey.HasValue)
                {
                    sql += " and POST_KEY=@POST_KEY";
                    param.Add(dbConn.ParamSyntax + "POST_KEY", glMini.PostingKey);
                }
                if (glMini.TaxCode != null)
                {
                    sql += " and TAX_CODE=@TAX_CODE";
                    param.Add(dbConn.ParamSyntax + "TAX_CODE", glMini.TaxCode);
                }
                if (glMini.Text != null)
                {
                    sql += " and TEXT=@TEXT";
                    param.Add(dbConn.ParamSyntax + "TEXT", glMini.Text);
                }

                // ORDER BY has to follow every AND condition, so it is appended only after the
                // last filter.
                sql += " ORDER BY ALLOW_CODE";

                // Example: a probe with only EmpNo 'E01' and Period 'P1' set (AllowCode empty)
                // ends as '... and EMP_NO=@EMP_NO and PERIOD=@PERIOD ORDER BY ALLOW_CODE' with two
                // parameters. Each @ is then rewritten to ParamSyntax.
                sql = sql.Replace("@", dbConn.ParamSyntax);

                try
                {
                    dbConn.FillTable(sql, false, ref dt, param);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return dt;
        }

        /// <summary>
        /// Deletes rows matching whichever of ID, EmpNo, Period, AllowCode and AccountCode are set.
        /// If glMini is null, or none of those fields is set, no WHERE clause is written and the
        /// statement covers every row of the table.
        /// </summary>
        public bool Delete(DbConnect dbConn, GLMini glMini = null)
        {
            string sql = "DELETE " + tablename;
            // Shows whether a condition has been written yet. 'DELETE GLMINI' contains no 'where',
            // so the first set field adds ' where X=@X' and each later one adds ' and Y=@Y'.
            // Example: ID 7 and EmpNo 'E01' give 'DELETE GLMINI where ID=@ID and EMP_NO=@EMP_NO'.
            string criteria = "where";
            bool blnResult = false;

            if (glMini != null)
            {
                param = new Dictionary<string, object>();

                if (glMini.ID != 0)
                {
                    sql = sql.Contains(criteria) ? sql + " and ID=@ID" : sql + " " + criteria + " ID=@ID";
                    param.Add(dbConn.ParamSyntax + "ID", glMini.ID);
                }
                if (glMini.EmpNo != string.Empty)
                {
                    sql = sql.Contains(criteria) ? sql + " and EMP_NO=@EMP_NO" : sql + " " + criteria + " EMP_NO=@EMP_NO";
                    param.Add(dbConn.ParamSyntax + "EMP_NO", glMini.EmpNo);
                }
                if (glMini.Period != string.Empty)
                {
                    sql = sql.Contains(criteria) ? sql + " and PERIOD=@PERIOD" : sql + " " + criteria + " PERIOD=@PERIOD";
                    param.Add(dbConn.ParamSyntax + "PERIOD", glMini.Period);
                }
                if (glMini.AllowCode != string.Empty)
                {
                    sql = sql.Contains(criteria) ? sql + " and ALLOW_CODE=@ALLOW_CODE" : sql + " " + criteria + " ALLOW_CODE=@ALLOW_CODE";
                    param.Add(dbConn.ParamSyntax + "ALLOW_CODE", glMini.AllowCode);
                }
                if (glMini.AccountCode != null)
                {
                    sql = sql.Contains(criteria) ? sql + " and ACC_CODE=@ACC_CODE" : sql + " " + criteria + " ACC_CODE=@ACC_CODE";
                    param.Add(dbConn.ParamSyntax + "ACC_CODE", glMini.AccountCode);
                }

                sql = sql.Replace("@", dbConn.ParamSyntax);
            }

            try
            {
                // Passes dbConn.dbTrans as the transaction to run under. The returned flag comes
                // straight from ExecuteNonQuery.
                blnResult = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, param);

                // A message left in ErrMsg after the call is raised as an exception carrying the
                // trimmed text, so the caller does not get a plain result back.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return blnResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the shared parameters whether the statement succeeded or threw.
                param = null;
            }
        }

        public bool Insert(DbConnect dbConn, GLMini glMini)
        {
            // Binds all fourteen data columns from the GLMini, including null or valueless ones.
            // ID is not in the column list.
            string sql = @"INSERT INTO GLMINI (EMP_NO, PERIOD, ALLOW_CODE, POST_KEY, ACC_CODE, AMT_DR, AMT_CR, TAX_CODE, ASSIGNMENT, TEXT, COST_CENTRE, BUSINESS_AREA, FUNCTIONAL_AREA, BASELINE_DATE ) VALUES (@EMP_NO, @PERIOD, @ALLOW_CODE, @POST_KEY, @ACC_CODE, @AMT_DR, @AMT_CR, @TAX_CODE, @ASSIGNMENT, @TEXT, @COST_CENTRE, @BUSINESS_AREA, @FUNCTIONAL_AREA, @BASELINE_DATE)";
            bool blnRecordsAffected = false;

            param = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "EMP_NO", glMini.EmpNo},
                { dbConn.ParamSyntax + "PERIOD", glMini.Period },
                { dbConn.ParamSyntax + "ALLOW_CODE", glMini.AllowCode },
                { dbConn.ParamSyntax + "POST_KEY", glMini.PostingKey },
                { dbConn.ParamSyntax + "ACC_CODE", glMini.AccountCode },
                { dbConn.ParamSyntax + "AMT_DR", glMini.DebitAmount },
                { dbConn.ParamSyntax + "AMT_CR", glMini.CreditAmount },
                { dbConn.ParamSyntax + "TAX_CODE", glMini.TaxCode },
                { dbConn.ParamSyntax + "ASSIGNMENT", glMini.Assignment },
                { dbConn.ParamSyntax + "TEXT", glMini.Text },
                { dbConn.ParamSyntax + "COST_CENTRE", glMini.CostCentre },
                { dbConn.ParamSyntax + "BUSINESS_AREA", glMini.BusinessArea },
                { dbConn.ParamSyntax + "FUNCTIONAL_AREA", glMini.FunctionalArea },
                { dbConn.ParamSyntax + "BASELINE_DATE", glMini.BaselineDate }
            };

            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                blnRecordsAffected = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return blnRecordsAffected;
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

        public bool Update(DbConnect dbConn, GLMini glMini)
        {
            // Overwrites every data column of the row whose ID equals glMini.ID. Unset fields are
            // bound as they are rather than skipped, so the caller must pass a fully populated
            // object.
            string sql = @"UPDATE GLMINI SET 
 EMP_NO=@EMP_NO,
 PERIOD=@PERIOD,
 ALLOW_CODE=@ALLOW_CODE,
 POST_KEY=@POST_KEY,
 ACC_CODE=@ACC_CODE,
 AMT_DR=@AMT_DR,
 AMT_CR=@AMT_CR,
 TAX_CODE=@TAX_CODE,
 ASSIGNMENT=@ASSIGNMENT,
 TEXT=@TEXT,
 COST_CENTRE=@COST_CENTRE,
 BUSINESS_AREA=@BUSINESS_AREA,
 FUNCTIONAL_AREA=@FUNCTIONAL_AREA,
 BASELINE_DATE=@BASELINE_DATE
 WHERE ID=@ID";

            bool blnRecordsAffected = false;
            param = new Dictionary<string, object>
            {
                { dbConn.ParamSyntax + "EMP_NO", glMini.EmpNo },
                { dbConn.ParamSyntax + "PERIOD", glMini.Period },
                { dbConn.ParamSyntax + "ALLOW_CODE", glMini.AllowCode },
                { dbConn.ParamSyntax + "POST_KEY", glMini.PostingKey },
                { dbConn.ParamSyntax + "ACC_CODE", glMini.AccountCode },
                { dbConn.ParamSyntax + "AMT_DR", glMini.DebitAmount },
                { dbConn.ParamSyntax + "AMT_CR", glMini.CreditAmount },
                { dbConn.ParamSyntax + "TAX_CODE", glMini.TaxCode },
                { dbConn.ParamSyntax + "ASSIGNMENT", glMini.Assignment },
                { dbConn.ParamSyntax + "TEXT", glMini.Text },
                { dbConn.ParamSyntax + "COST_CENTRE", glMini.CostCentre },
                { dbConn.ParamSyntax + "BUSINESS_AREA", glMini.BusinessArea },
                { dbConn.ParamSyntax + "FUNCTIONAL_AREA", glMini.FunctionalArea },
                { dbConn.ParamSyntax + "BASELINE_DATE", glMini.BaselineDate },
                { dbConn.ParamSyntax + "ID", glMini.ID }
            };

            sql = sql.Replace("@", dbConn.ParamSyntax);

            try
            {
                blnRecordsAffected = dbConn.ExecuteNonQuery(sql, dbConn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return blnRecordsAffected;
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

        public bool IsPayElementExists(DbConnect dbConn, GLMini glMini)
        {
            // The probe carries only employee, period and allowance code, so Open filters on those
            // three. The probe's other properties add no filter as long as they are null,
            // valueless or zero, and, for the string keys, empty.
            DataTable dt = Open(dbConn, new GLMini { EmpNo = glMini.EmpNo, Period = glMini.Period, AllowCode = glMini.AllowCode }); 

            // True when at least one matching row comes back. Since Open(glMini) is used, only
            // rows whose allowance falls in the first header CATEGORY can count.
            return (dt != null && dt.Rows.Count > 0);
        }
    }
}
