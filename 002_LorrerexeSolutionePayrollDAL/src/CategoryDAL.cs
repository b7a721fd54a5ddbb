/*
 * Reads and updates rows of CATEGORYTABLE through a caller-supplied DbConnect, and also does one
 * lookup in the CODE table and one join to MAPPING. Most methods follow the same pattern. They
 * write the SQL with '@' markers and swap each marker for the connection's ParamSyntax, so the
 * text and the dictionary keys share one prefix. They then run the command with the connection's
 * dbTrans, check ErrMsg and throw when it is non-blank. Methods that take parameters keep their
 * dictionary in the shared param field and set it back to null in finally.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;


using System.Linq;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CategoryDAL
    {

        /// <summary>
        /// Holds the parameters of the command in progress. Each parameterised method fills it
        /// anew, and its finally block nulls it so no entries carry into the next call.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Name of the table; the SQL strings below spell the name out instead of reading this
        /// constant.
        /// </summary>
        public const string tablename = "CATEGORYTABLE";



        /// <summary>
        /// Returns every column of every row. No parameters are used, so param is only reset.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string cmdtext = @"Select
*
From CATEGORYTABLE";


            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt);
                // Success is judged from ErrMsg after the call, and the Trim means a message of
                // only whitespace still counts as success.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Selects by cat.ID, the only property of cat that is read.
        /// </summary>
        public DataTable LoadbyID(Category cat, DbConnect dbconn)
        {
            string cmdtext = @"Select
*
From CATEGORYTABLE
Where
ID=@ID ";
            // Replaces every '@' in the text, so the literal may hold no '@' other than parameter
            // markers. The key below is built with the same prefix, so '@ID' becomes ParamSyntax +
            // "ID" in both places.
            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", cat.ID);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Loads active codes (ISACTIVE = 'T') with their descriptions into memory and returns a
        /// reader over that table.
        /// </summary>
        public IDataReader LoadActive(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string cmdtext = @"SELECT 
CODE, CODEDESC
FROM CATEGORYTABLE WHERE ISACTIVE = 'T'";


            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            // The reader walks the already-filled DataTable, not the database.
            return dt.CreateDataReader();
        }

        /// <summary>
        /// Looks up the group code and both completion codes for cat.Code. Each value is
        /// right-trimmed, so a padded 'ABC   ' comes back as 'ABC'.
        /// </summary>
        public DataTable LoadGroupCodeCodeComplete1AndCodeComplete2ByCode(Category cat, DbConnect dbconn)
        {
            string cmdtext = @"SELECT RTRIM(GROUPCODE) GROUPCODE, RTRIM(CODE_COMPLETE1)CODE_COMPLETE1, RTRIM(CODE_COMPLETE2)CODE_COMPLETE2 
 FROM CATEGORYTABLE WHERE [CODE] = @CODE";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", cat.Code);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns active categories that have both completion codes. In SQL a NULL also fails the
        /// &lt;&gt; '' test, so rows with a NULL in either column are left out too.
        /// </summary>
        public DataTable LoadCategory(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string cmdtext = @"SELECT 
CODE,CODE_COMPLETE1,CODE_COMPLETE2 
FROM CATEGORYTABLE WHERE ISACTIVE = 'T' AND  CODE_COMPLETE1 <> '' AND CODE_COMPLETE2 <> ''";
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns five columns for every category regardless of ISACTIVE. The overload below takes
        /// a code list and returns four columns, without GROUPCODE.
        /// </summary>
        public DataTable LoadAllCategory(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string cmdtext = @"SELECT 
CODE,CODEDESC,CODE_COMPLETE1,CODE_COMPLETE2,GROUPCODE 
FROM CATEGORYTABLE";
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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

        public DataTable LoadAllCategory(string CodeIn, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // A null CodeIn becomes an empty string, which Split returns as one empty element, so
            // the query then asks for CODE = ''.
            string[] codes = (CodeIn ?? String.Empty).Split(',');
            List<string> paramNames = new List<string>();
            param = new Dictionary<string, object>();
            for (int i = 0; i < codes.Length; i++)
            {
                paramNames.Add("@CODE" + i);
                param.Add(dbconn.ParamSyntax + "CODE" + i, codes[i].Trim().Trim('\''));
            }

            string cmdtext = @"SELECT 
CODE,CODEDESC,CODE_COMPLETE1,CODE_COMPLETE2 
FROM CATEGORYTABLE WHERE CODE IN (" + String.Join(",", paramNames) + ")" ;
            // The swap runs after the list is joined, so the generated @CODEn markers are
            // converted too.
            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Reads CATEGORY from the CODE table, matching the given value against either completion
        /// column. The same value is bound under two names. The result is written into Category by
        /// ref, which starts as an empty string.
        /// </summary>
        public String GetCategoryByCodeComplete(String ColumnName, DbConnect dbconn)
        {
            String Category = String.Empty;
            param = new Dictionary<string, object>();
            string cmdtext = @"SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]= @CODE_COMPLETE1 OR [CODE_COMPLETE2]=@CODE_COMPLETE2";

            param.Add(dbconn.GetParamSyntax() + "CODE_COMPLETE1", ColumnName);
            param.Add(dbconn.GetParamSyntax() + "CODE_COMPLETE2", ColumnName);

            dbconn.ExecuteScalar(cmdtext, dbconn.dbTrans, ref Category, param);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return Category;
        }

        /// <summary>
        /// Sets CODEDESC on the rows whose CODE equals the Category argument; that argument is a
        /// code string. The affected-row count is not examined.
        /// </summary>
        public void update(string Description, string Category , DbConnect dbconn)
        {
            string cmdtext = @"UPDATE CATEGORYTABLE SET CODEDESC = @CODEDESC WHERE CODE=@CODE ";
            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODEDESC", Description);
            param.Add(dbconn.ParamSyntax + "CODE", Category);

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns the right-trimmed description for one code. An unknown code raises no error
        /// here.
        /// </summary>
        public DataTable LoadDescriptionByCode(string Code, DbConnect dbconn)
        {
            string cmdtext = @"SELECT RTRIM(CODEDESC)CODEDESC 
 FROM CATEGORYTABLE WHERE [CODE] = @CODE";

            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", Code);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Joins each category to its MAPPING rows on ID = MCID. The inner join drops categories
        /// that have no mapping and repeats a category once for each of its mappings.
        /// </summary>
        public DataTable LoadCategoryMapping(DbConnect dbconn)
        {
            string cmdtext = @"SELECT CODE AS CATEGORY, firstvalue AS TS_CODE, secondvalue as EXT_CODE 
 FROM CATEGORYTABLE AS CT 
 INNER JOIN MAPPING AS M 
 ON CT.ID = M.MCID ";

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
    }
}
