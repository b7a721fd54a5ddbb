/*
 * Inserts, updates, deletes and reads rows of the Mapping table, each tied to a category through
 * MCID, which holds the category's ID. Insert stores the identity that SQL Server generates in
 * mapping.MID, and Update and the single-row Delete then use MID as the key. Each call rebuilds
 * the shared param field and nulls it in finally. Errors are detected through the connection's
 * ErrMsg and rethrown as exceptions.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class MappingDAL
    {
        /// <summary>
        /// Parameter dictionary for the current command; each method that fills it nulls it in its
        /// finally block.
        /// </summary>
        private Dictionary<string, object> param;

        public const string tablename = "Mapping";

        /// <summary>
        /// mapping.Category must be set, since its ID becomes MCID. On success, mapping.MID holds
        /// the new row's key.
        /// </summary>
        public void Insert(Mapping mapping, DbConnect dbconn)
        {
            // Starts at 0 and is copied to MID only after the ErrMsg check passes, so a failed
            // insert leaves MID unchanged.
            int newid = 0;

            string cmdText = @"Insert Into Mapping (MCID,FirstValue,SecondValue ";

            // CustomField1 is included only when CustomID equals "SELBETIA". The column list, the
            // value list and the parameters must all check the same condition, or the counts stop
            // matching.
            cmdText += (mapping.CustomID == "SELBETIA" ? ",CustomField1" : "");

            // With CustomID "SELBETIA" the finished text reads "Insert Into Mapping
            // (MCID,FirstValue,SecondValue ,CustomField1) Values (@MCID,@FirstValue,@SecondValue
            // ,@CustomField1) Select SCOPE_IDENTITY();". With any other CustomID, both optional
            // pieces are absent.
            cmdText += ") Values (@MCID,@FirstValue,@SecondValue ";

            cmdText += (mapping.CustomID == "SELBETIA" ? ",@CustomField1" : "");

            cmdText += ")";
            // SCOPE_IDENTITY() returns the identity created by the insert in the same batch, and
            // ExecuteScalar passes that value back as the new MID.
            cmdText += " Select SCOPE_IDENTITY();";

            // Converted after the whole text is built, so the optional @CustomField1 marker gets
            // the same prefix as its dictionary key.
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "MCID", mapping.Category.ID);
            param.Add(dbconn.ParamSyntax + "FirstValue", mapping.FirstValue);
            param.Add(dbconn.ParamSyntax + "SecondValue", mapping.SecondValue);

            if (mapping.CustomID == "SELBETIA")
            {
                param.Add(dbconn.ParamSyntax + "CustomField1", mapping.CustomField1);
            }
            
            try
            {
 
                dbconn.ExecuteScalar(cmdText, dbconn.dbTrans, ref newid, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                mapping.MID = newid;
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
        /// Matches by MID. When CustomID is not "SELBETIA", CustomField1 is left as it is in the
        /// database.
        /// </summary>
        public void Update(Mapping mapping, DbConnect dbconn)
        {
            // The SET list always begins with FirstValue and SecondValue, which lets the optional
            // CustomField1 assignment be appended with a leading comma.
            string cmdText = @"Update Mapping Set FirstValue=@FirstValue,SecondValue=@SecondValue ";

            cmdText += (mapping.CustomID == "SELBETIA" ? ",CustomField1 = @CustomField1" : "");

            cmdText += " where MID=@MID ";
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "MID", mapping.MID);
            param.Add(dbconn.ParamSyntax + "FirstValue", mapping.FirstValue);
            param.Add(dbconn.ParamSyntax + "SecondValue", mapping.SecondValue);
            if (mapping.CustomID == "SELBETIA")
            {
                param.Add(dbconn.ParamSyntax + "CustomField1", mapping.CustomField1);
            }

            
            try
            {
                // The affected-row count is not checked, so an MID that matches no row finishes
                // without an exception.
                dbconn.ExecuteNonQuery(cmdText, dbconn.dbTrans, param);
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
        /// Removes the row whose MID matches; only mapping.MID is read.
        /// </summary>
        public void Delete(Mapping mapping, DbConnect dbconn)
        {
            string cmdText = @"Delete From Mapping where MID=@MID";
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "MID", mapping.MID);


            try
            {
                dbconn.ExecuteNonQuery(cmdText, dbconn.dbTrans, param);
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
        /// Removes every mapping row of the category, matching MCID to mappingcat.ID.
        /// </summary>
        public void Delete(Category mappingcat, DbConnect dbconn)
        {
            string cmdText = @"Delete From Mapping where MCID=@MCID";
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "MCID", mappingcat.ID);


            try
            {
                dbconn.ExecuteNonQuery(cmdText, dbconn.dbTrans, param);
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
        /// Returns all rows and columns of Mapping. param is not used here but is still reset.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string cmdText = @"Select * From Mapping";

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, dt);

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
        /// Returns the mapping rows of one category, keyed by category.ID.
        /// </summary>
        public DataTable Load(Category category, DbConnect dbconn)
        {
            string cmdText = @"Select * From Mapping WHERE MCID=@MCID";

            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "MCID", category.ID);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, dt, param);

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
        /// Takes a category code, not an ID, and resolves it to an ID in a subquery. If no category
        /// has that code, the subquery yields NULL and no rows match. SQL Server rejects the =
        /// comparison when the code matches more than one category.
        /// </summary>
        public DataTable LoadMappedByDepartment(string category, DbConnect dbconn)
        {
            string cmdText = @"SELECT FIRSTVALUE,SECONDVALUE FROM MAPPING WHERE MCID = (SELECT ID FROM CATEGORYTABLE WHERE CODE = @CODE)";

            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", category);

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, dt, param);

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

    }
}
