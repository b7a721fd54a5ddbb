/*
 * Serves general-ledger codes, GL lines, GL sub-codes and GLMini records to callers. Each method
 * builds a SQL Server token from the caller's AccessToken, opens a DbConnect if none is held, and
 * hands that connection to a DAL object. Every method shares the inherited conn field. When it is
 * null, the method opens its own connection, sets selftran, and closes and clears the connection
 * in finally. When a caller already holds one, the method reuses it and leaves it open, which is
 * how Save runs its Insert and Update calls over one connection. Results come back as DataSets,
 * booleans, strings or small numeric status codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        /// <summary>
        /// Returns the GL error log as a one-table DataSet. The table is renamed GLERRORLOG so
        /// callers can find it by that name.
        /// </summary>
        public DataSet GLErrorLog_GetAll(AccessToken accesstoken)
        {
            // The token is built before the null check, so it is created even when an existing
            // connection ends up being reused.
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;
            GLErrorLogDAL glerrorDAL = new GLErrorLogDAL();
            DataSet ds = new DataSet();

            try
            {

                // conn is a class-level field, and only a null field means this call owns the
                // connection. If a caller already opened one, it is used as is and left open for
                // that caller to close.
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                    // IsEncrypt is copied from the access token only on a connection opened here.
                    // A reused connection keeps whatever setting its owner gave it.
                    conn.IsEncrypt = accesstoken.IsEncrypt;
                }

                DataTable dt = glerrorDAL.GLErrorLogReport_GetAll(conn);
                dt.TableName = "GLERRORLOG";
                ds.Tables.Add(dt);
                return ds;

            }
            finally
            {

                // Runs on success and on exception alike. Clearing the field after closing makes
                // the next call on this instance open a fresh connection instead of picking up a
                // closed one as if it were held by a caller.
                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Loads the GL codes selected by reportUtil into a DataSet. Unlike the ByID and Report
        /// loaders, the table keeps whatever name the DAL gave it.
        /// </summary>
        public DataSet Load_GL_CODE(ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();

            bool selftran = false;

            DataSet ds = new DataSet();
            try 
            {
                if (conn == null)
	            {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
	            }
         

                ds.Tables.Add(glcodeDAL.Load_GL_CODE(reportUtil,conn));
                return ds;

            }
            catch (System.Exception ex)
            {

                // Rethrows unchanged, keeping the original stack trace. The finally block still
                // closes a connection opened by this call.
                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
            
        }


        /// <summary>
        /// Returns the GL code rows selected by reportUtil in a table named GLCODE. LoadGLCode uses
        /// the same name, so code reading either result can look up the same table.
        /// </summary>
        public DataSet Load_GL_CODE_ByID(ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();

            bool selftran = false;

            DataSet ds = new DataSet();
            DataTable temp = new DataTable();
            try 
            {
                if (conn == null)
	            {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
	            }

                temp = glcodeDAL.Load_GL_CODE_ByID(reportUtil, conn);
                temp.TableName = "GLCODE";
                ds.Tables.Add(temp);
                return ds;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
            
        }


        /// <summary>
        /// Same flow as Load_GL_CODE_ByID but through the DAL's report query, and here the table is
        /// named GLCode in mixed case.
        /// </summary>
        public DataSet Load_GL_CODE_Report(ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();

            bool selftran = false;

            DataSet ds = new DataSet();
            DataTable temp = new DataTable();
            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                temp = glcodeDAL.Load_GL_CODE_Report(reportUtil, conn);
                temp.TableName = "GLCode";
                ds.Tables.Add(temp);
                return ds;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }

        }


        /// <summary>
        /// Returns the DAL's check result for GLObj converted with ToString, so whatever value the
        /// DAL yields reaches the caller as text and must be parsed there.
        /// </summary>
        public string Check_GL_CODE(GL GLObj, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();
            bool selftran = false;

            try 
            {
                if (conn == null)
	            {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
	            }
         

                return glcodeDAL.Check_GL_CODE(GLObj, conn).ToString();
                
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }


        /// <summary>
        /// Same pattern as Check_GL_CODE, but the check is driven by reportUtil instead of a GL
        /// object, and the result is again returned as a string.
        /// </summary>
        public string Check_GL_CODE_Relation(ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();
            bool selftran = false;

            try 
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }
         

                return glcodeDAL.Check_GL_CODE_Relation(reportUtil, conn).ToString();
                
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Saves a GL code, passing the acting user along with it. The DAL's boolean result is
        /// returned unchanged.
        /// </summary>
        public bool SAVE_GL_CODE(User userObj, GL GLObj, AccessToken accesstoken)

        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();
            bool selftran = false;

            try 
            {
                if (conn == null)
	            {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
	            }
                       

                return glcodeDAL.Save_GL_CODE(userObj, GLObj, conn);
                
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
            
        }

        /// <summary>
        /// Updates a GL code, passing both the GL object and reportUtil to the DAL, and returns the
        /// DAL's boolean as is.
        /// </summary>
        public bool UPDATE_GL_CODE(User userObj, GL GLObj, ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();
            bool selftran = false;

            try 
            {
                if (conn == null)
	            {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
	            }


                return glcodeDAL.UPDATE_GL_CODE(userObj, GLObj, reportUtil, conn);
                
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }

        }


        /// <summary>
        /// Deletes the GL code identified through reportUtil and returns the DAL's boolean.
        /// </summary>
        public bool DELETE_GL_CODE(ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();
            bool selftran = false;

            try 
            {
                if (conn == null)
	            {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
	            }
                       

                return glcodeDAL.DELETE_GL_CODE(reportUtil, conn);
                
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
            
        }

        /// <summary>
        /// Loads a GL code by the key carried in glObj through the GL overload of the DAL's
        /// Load_GL_CODE_ByID. The table is named GLCODE, like the one from the reportUtil-based
        /// loader.
        /// </summary>
        public DataSet LoadGLCode(GL glObj, AccessToken accessToken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            GLCodeDAL glcodeDAL = new GLCodeDAL();

            bool selftran = false;

            DataSet ds = new DataSet();
            DataTable temp = new DataTable();
            try 
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                temp = glcodeDAL.Load_GL_CODE_ByID(glObj, conn);
                temp.TableName = "GLCODE";
                ds.Tables.Add(temp);
                return ds;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Inserts a new GL header and generates its GLID when the caller left it empty.
        /// </summary>
        public bool Insert_GLHeaderNew(GLHeaderNew glHeader, AccessToken accessToken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            GlheadernewDAL glNewDAL = new GlheadernewDAL();
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                // The null check comes after the connection is opened, so a null header still
                // opens and then closes a connection before returning false.
                if (glHeader == null) return false;
                // Only string.Empty triggers generation. A null GLID does not equal it and is
                // passed to the DAL as is.
                if (glHeader.GLID == string.Empty) glHeader.GLID = GetCODE(accessToken);

                return glNewDAL.Insert_GLHeaderNew(glHeader, conn);

            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Returns all GL lines in a one-table DataSet, under the table name the DAL gives.
        /// </summary>
        public DataSet GetGLLINE(AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;
            DataSet ds = new DataSet();

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                ds.Tables.Add(glLineDAL.Load_GLLine(conn));

                return ds;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Looks up the description of the GL line with the given ID and returns the DAL's string
        /// unchanged.
        /// </summary>
        public string GetGLLINEDescByID(string ID, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                return glLineDAL.Load_DescByID(ID, conn);
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Looks up the sorting value for the given GL line ID, which the DAL returns as a string.
        /// </summary>
        public string GetGLLINESortingByID(string ID, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                return glLineDAL.Load_SortingByID(ID, conn);
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Returns the DAL's grouped and ordered GL line table directly, without wrapping it in a
        /// DataSet as GetGLLINE does.
        /// </summary>
        public DataTable GetGLLINEGroupByOrderByID(string ID, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                return glLineDAL.Load_GroupByOrderByID(ID, conn);
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// New modification for insert including validation made. (0 = insert false; 1 = description exists; 2 = successfully inserted)
        /// </summary>
        public int GLLineInsert(string DESC, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;
            bool ct = false;
            bool it = false;
            int status = 0;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                // Any count above zero means the description is already stored, and the method
                // returns 1 without inserting. For example, a count of 1 for "Overtime" returns 1
                // and the insert never runs.
                ct = glLineDAL.CheckGLLineRecord(DESC, conn) > 0 ? true : false;
                if (ct) return 1;

                // Reached only when the count is 0 or less. A true result sets status to 2, while
                // a false result leaves status at its starting 0.
                it = glLineDAL.GLLineInsert(DESC, conn);
                if (it) status = 2;

                return status;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Updates the description of GL line ID and returns the DAL's boolean. Unlike
        /// GLLineInsert, no duplicate-description check is made here.
        /// </summary>
        public bool GLLineUpdate(string ID, string DESC, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                return glLineDAL.GLLineUpdate(ID, DESC, conn);
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// 0 - Default/ No remarks (nothing happened), 1 - Linked to others, 2 - Successfully deleted
        /// </summary>
        public int GLLineDelete(string ID, AccessToken accesstoken)
        {
            // Every path that reaches the return sets status to 1 or 2. This method therefore
            // never returns the 0 it starts with; a failure surfaces as an exception instead.
            int status = 0;
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLLineDAL glLineDAL = new GLLineDAL();

                // A usage count above zero yields 1 and leaves the row in place. The delete runs
                // only when the count is 0 or less.
                if (glLineDAL.GLLineISUsing(ID, conn) > 0)
                    status = 1;
                else
                {
                    // The DAL's return value is not read, so status becomes 2 whenever
                    // GLLineDelete returns without throwing.
                    glLineDAL.GLLineDelete(ID, conn);
                    status = 2;
                }

                return status;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Creates GL lines from the allowance codes and descriptions loaded for the given period.
        /// It makes one DAL call per row, all on the same connection.
        /// </summary>
        public void GLLineGenerate(Period period, AccessToken accesstoken)
        {
            AllowanceDAL allwDAL = new AllowanceDAL();
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                DataTable dt = allwDAL.LoadCodeandDescriptionbyYear(period, conn);

                GLLineDAL glLineDAL = new GLLineDAL();

                // An empty table makes no calls. If one call throws, the loop stops, and the rows
                // before it have already been sent to the DAL.
                foreach (DataRow dr in dt.Rows)
                {
                    // The DESC value is trimmed first, so " Overtime " is passed as "Overtime". A
                    // DBNull value becomes an empty string, and a table without a DESC column
                    // makes the DataRow indexer throw.
                    glLineDAL.GLLineGenerate(dr["DESC"].ToString().Trim(), conn);
                }
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        #region GL SubCode

        /// <summary>
        /// Returns the GL sub-code data for id in a one-table DataSet, under the name the DAL gives
        /// the table.
        /// </summary>
        public DataSet LoadSubCode_ByID(AccessToken accessToken, int id)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            bool selftran = false;

            DataSet ds = new DataSet();

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLSubCodeDAL glSubCodeDAL = new GLSubCodeDAL();

                ds.Tables.Add(glSubCodeDAL.Open_ByID(ref zo, id));

                return ds;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        #endregion

        #region GL Mini

        /// <summary>
        /// Loads GLMini rows. glMini is optional and is passed to the DAL exactly as given, null
        /// included, so the DAL decides what a missing filter means.
        /// </summary>
        public DataSet Load(AccessToken accessToken, GLMini glMini = null)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            bool selftran = false;

            DataSet ds = new DataSet();

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLMiniDAL glMiniDAL = new GLMiniDAL();

                ds.Tables.Add(glMiniDAL.Open(conn, glMini));

                return ds;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Deletes a GLMini record and maps the DAL's boolean to an int: true gives 1 and false
        /// gives 2. Insert, Update and Save follow the same 1/2 convention.
        /// </summary>
        public int Delete(AccessToken accessToken, GLMini glMini = null)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            bool selftran = false;

            DataSet ds = new DataSet();

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                GLMiniDAL glMiniDAL = new GLMiniDAL();

                return glMiniDAL.Delete(conn, glMini) == true ? 1 : 2;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Inserts one GLMini and returns 1 on a true DAL result, otherwise 2. statusMsg is taken
        /// by reference, but this method never changes it.
        /// </summary>
        public int Insert(AccessToken accessToken, GLMini glMini, ref string statusMsg)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            GLMiniDAL glMiniDAL = new GLMiniDAL();
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                return glMiniDAL.Insert(conn, glMini) == true ? 1 : 2;

            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Updates one GLMini with the same 1/2 mapping as Insert. statusMsg is left unchanged.
        /// </summary>
        public int Update(AccessToken accessToken, GLMini glMini, ref string statusMsg)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            GLMiniDAL glMiniDAL = new GLMiniDAL();
            bool selftran = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                return glMiniDAL.Update(conn, glMini) == true ? 1 : 2;

            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Saves a list of GLMini records by routing each one to Update or Insert and folding all
        /// their results into a single 1 or 2.
        /// </summary>
        public int Save(AccessToken accessToken, List<GLMini> glMinis, ref string statusMsg)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            GLMiniDAL glMiniDAL = new GLMiniDAL();
            bool status = true;
            bool selftran = false;

            try
            {
                // Because conn is opened here before the loop, Update and Insert find it non-null,
                // reuse it and do not close it. The whole list runs over one connection, closed
                // once in this method's finally.
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                // A null list throws here after the connection is opened, and finally still closes
                // it. An empty list skips the loop and returns 1.
                foreach (GLMini item in glMinis)
                {
                    int result = 0;

                    // An ID above zero marks an existing record to update. An ID of 0 or any
                    // negative ID is inserted.
                    if (item.ID > 0) result = Update(accessToken, item, ref statusMsg);
                    else result = Insert(accessToken, item, ref statusMsg);

                    // A failure does not stop the loop. With three items where only the second
                    // returns 2, all three are still attempted and Save returns 2.
                    if (result != 1) status = false;
                }

                return status == true ? 1 : 2;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Runs the required-field check first and the pay-element amount check only if the first
        /// one passes, so statusMsg describes the first check that failed. Returns true only when
        /// both pass.
        /// </summary>
        public bool Validate(AccessToken accessToken, List<GLMini> glMinis, ref string statusMsg, string transactionType)
        {
            bool isValidateRequiredFields = ValidateRequiredFields(glMinis, ref statusMsg, transactionType);
            if (!isValidateRequiredFields) return false;

            bool isValidatePayElementsAmount = ValidatePayElementsAmount(accessToken, glMinis, ref statusMsg);
            if (!isValidatePayElementsAmount) return false;

            return true;
        }

        /// <summary>
        /// Checks each GLMini for an empty Period, AllowCode or EmpNo. When transactionType is
        /// exactly "Update" (compared case-sensitively), it also requires a non-zero ID.
        /// </summary>
        private bool ValidateRequiredFields(List<GLMini> glMinis, ref string statusMsg, string transactionType)
        {
            bool status = true;

            // Only this null-list message is appended with +=. Every message below replaces
            // statusMsg outright, discarding any text the caller passed in.
            if (glMinis == null)
            {
                statusMsg += "Null object referenced. Please consult system support team or administrator.\n";
                return false;
            }

            foreach (GLMini item in glMinis)
            {
                // The checks form an else-if chain, so each item reports only its first empty
                // field, in the order Period, AllowCode, EmpNo. The comparison is with
                // string.Empty, so a null field does not fail here.
                if (item.Period == string.Empty)
                {
                    status = false;
                    statusMsg = "No period being assigned. Please consult system support team or administrator. \n";
                }
                else if (item.AllowCode == string.Empty)
                {
                    status = false;
                    statusMsg = "No payment element being selected. Please select payment element. \n";
                }
                else if (item.EmpNo == string.Empty)
                {
                    status = false;
                    statusMsg = "No employee being assigned. Please select employee number. \n";
                    // An empty EmpNo ends the whole check at once. An empty Period or AllowCode
                    // only sets status to false and moves on, so a later item's message can
                    // replace an earlier one.
                    return false;
                }

                // This check runs even when a field check above has already failed. For example,
                // an Update item with an empty Period and ID 0 first gets the period message,
                // which is then replaced by the object ID message.
                if (transactionType == "Update")
                {
                    // Only an ID of exactly 0 fails here; a negative ID passes this check.
                    if (item.ID == 0)
                    {
                        status = false;
                        statusMsg = "No object ID assigned for the records to be saved. Please consult system support team or administrator. \n";
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Looks for pay elements that already exist, but with the opposite meaning to the other
        /// validators. It returns true when a duplicate was found and false when none was, whereas
        /// the others return true for valid input.
        /// </summary>
        private bool ValidatePayElementsExistence(AccessToken accessToken, List<GLMini> glMinis, ref string statusMsg)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessToken);
            GLMiniDAL glMiniDAL = new GLMiniDAL();
            bool status = false;
            bool selftran = false;
            bool flag = false;

            try
            {
                if (conn == null)
                {
                    selftran = true;
                    conn = new DbConnect();
                    conn.OpenConnection(tok);
                }

                foreach (GLMini item in glMinis)
                {
                    // Only items with a negative ID are looked up; items with ID 0 or above are
                    // skipped. For example, IDs -1 and 5 cause a single IsPayElementExists call,
                    // for the -1 item.
                    if (item.ID < 0)
                    {
                        flag = glMiniDAL.IsPayElementExists(conn, item);
                        if (flag)
                        {
                            status = true;
                            // A later duplicate overwrites the message, so when two items clash
                            // only the last one's AllowCode is named. Once status is true it stays
                            // true.
                            statusMsg = "Pay Elements (" + item.AllowCode + ") of the employee already exists in the context. \n";
                        }
                    }
                }

                return status;
            }
            catch (System.Exception ex)
            {

                throw;
            }
            finally
            {

                if (selftran)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }

        #endregion
    }
}
