/*
 * Maintains the GLLINE table of line descriptions and answers lookups on it, with each method
 * sending one SQL statement through the DbConnect the caller passes. Parameterised methods replace
 * the @ prefix with the connection's ParamSyntax and key the parameter dictionary with that same
 * prefix, so the names in the text and in the dictionary match. The param field is the only state
 * the methods share, and each method assigns it before it runs its query. Writes pass false rather
 * than the connection's transaction.
 */
using Lorrerex.DbUtil;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLLineDAL
    {
        /// <summary>
        /// Holds the parameter dictionary of the most recent call; each method replaces it before
        /// use and reads only the one it has just built.
        /// </summary>
        Dictionary<string, object> param;
        public const string tablename = "GLLINE";



        public DataTable Load_GLLine(DbConnect dbconn)
        {
            DataTable dataTable = new DataTable();
            string sqlCommand = "SELECT ID,[DESC] FROM GLLINE";
            try
            {
                dbconn.FillTable(sqlCommand, false, ref dataTable);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dataTable;
        }

        /// <summary>
        /// The column set depends on GLID: the first listed id adds REPORT_SORTING, the next two
        /// add REPORT_GROUP and REPORT_ORDER, and any other value returns only ID and DESC. Callers
        /// must read the extra columns only for the matching ids.
        /// </summary>
        public DataTable Load_GLLineWithReportSorting(string GLID, DbConnect dbconn)
        {
            DataTable dataTable = new DataTable();
            string sqlCommand = "";
            if (GLID == "GARVOVAN")
                sqlCommand = "SELECT ID,[DESC],REPORT_SORTING FROM GLLINE";
            else if (GLID == "WELREVIK" || GLID == "JALRAREL")
                sqlCommand = "SELECT ID,[DESC],REPORT_GROUP,REPORT_ORDER FROM GLLINE";
            else
                sqlCommand = "SELECT ID,[DESC] FROM GLLINE";
            try
            {
                dbconn.FillTable(sqlCommand, false, ref dataTable);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dataTable;
        }

        /// <summary>
        /// Returns the description of one line and starts from an empty string that ExecuteScalar
        /// fills through its ref argument.
        /// </summary>
        public string Load_DescByID(string ID, DbConnect dbconn)
        {
            string sqlCommand = "SELECT [DESC] FROM GLLINE WHERE ID=@ID";
            string lineDesc = string.Empty;
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            // The dictionary key is built with ParamSyntax so that it matches the name in the
            // rewritten SQL, for example :ID when ParamSyntax is ':'.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", ID } };
            try
            {
                dbconn.ExecuteScalar(sqlCommand, false, ref lineDesc, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lineDesc;

        }
        public string Load_SortingByID(string ID, DbConnect dbconn)
        {
            string sqlCommand = "SELECT Report_Sorting FROM GLLINE WHERE ID=@ID";
            string lineReportSorting = string.Empty;
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", ID } };
            try
            {
                dbconn.ExecuteScalar(sqlCommand, false, ref lineReportSorting, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lineReportSorting;

        }

        public DataTable Load_GroupByOrderByID(string ID, DbConnect dbconn)
        {
            DataTable dataTable = new DataTable();
            string sqlCommand = "SELECT REPORT_GROUP,REPORT_ORDER FROM GLLINE WHERE ID=@ID";
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", ID } };
            try
            {
                dbconn.FillTable(sqlCommand, false, ref dataTable, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dataTable;


        }
        /// <summary>
        /// Counts the lines whose description matches DESC after trailing spaces are trimmed from
        /// the stored value, so a stored 'Rent   ' matches 'Rent'.
        /// </summary>
        public int CheckGLLineRecord(string DESC, DbConnect dbconn)
        {
            string sqlCommand = "SELECT Count([DESC]) from GLLINE WHERE RTRIM([DESC])=@DESC";
            int count = 0;
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "DESC", DESC } };
            try
            {
                dbconn.ExecuteScalar(sqlCommand, false, ref count, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return count;
        }
        /// <summary>
        /// Inserts a line with only a description and leaves ID to the database.
        /// </summary>
        public bool GLLineInsert(string DESC, DbConnect dbconn)
        {
            string sqlCommand = "INSERT INTO GLLINE ([DESC]) VALUES (@DESC)";
            bool check = false;
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "DESC", DESC } };
            try
            {
                check = dbconn.ExecuteNonQuery(sqlCommand, false, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return check;
        }
        public bool GLLineUpdate(string ID, string DESC, DbConnect dbconn)
        {
            string sqlCommand = "UPDATE GLLINE SET [DESC]= @DESC WHERE ID=@ID";
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {   { dbconn.ParamSyntax +"DESC",DESC},
                { dbconn.ParamSyntax + "ID" ,ID}
            };
            bool check = false;
            try
            {
                check = dbconn.ExecuteNonQuery(sqlCommand, false, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return check;
        }
        public bool GLLineDelete(string ID, DbConnect dbconn)
        {
            string sqlCommand = "DELETE FROM GLLINE WHERE ID=@ID";
            bool checkDelete = false;
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", ID } };
            try
            {
                checkDelete = dbconn.ExecuteNonQuery(sqlCommand, false, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return checkDelete;
        }
        /// <summary>
        /// COUNT over both columns counts the non-null values in each matching header row. A row
        /// with DRLineID 5 and CRLineID 7, checked with ID 5, adds 2. A result of 0 means no header
        /// row refers to the line.
        /// </summary>
        public int GLLineISUsing(string ID, DbConnect dbconn)
        {
            string sqlCommand = "SELECT COUNT(DRLineID) + COUNT(CRLineID) FROM GLHEADER_NEW WHERE DRLineID=@ID OR CRLineID=@ID";
            int count = 0;
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", ID } };
            try
            {
                dbconn.ExecuteScalar(sqlCommand, false, ref count, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return count;
        }
        /// <summary>
        /// Under serializable isolation, this method renames the line whose trimmed description
        /// matches DESC and inserts a new line only when the update touched no row. The update and
        /// the insert run as one transaction.
        /// </summary>
        public void GLLineGenerate(string DESC, DbConnect dbconn)
        {
            string sqlCommand = "SET TRANSACTION ISOLATION LEVEL SERIALIZABLE;\r\n" +
                    "BEGIN TRANSACTION\r\n" +
                    "UPDATE GLLINE SET [DESC]=@DESC WHERE RTRIM([DESC])=@DESC\r\n" +
                    "IF @@ROWCOUNT = 0\r\n" +
                    "BEGIN\r\n" +
                    "INSERT INTO GLLINE ([DESC]) VALUES (@DESC)\r\n" +
                    "END COMMIT TRANSACTION;";
            sqlCommand = sqlCommand.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "DESC", DESC } };
            try
            {
                bool check = dbconn.ExecuteNonQuery(sqlCommand, false, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
