/*
 * Stores and reads rows of NetSuiteAPIStatus identified by document number and subsidiary. Insert
 * adds a row, update rewrites that row in place, and GetNetSuiteAPIStatus returns its status text.
 * Each statement's '@' placeholders are rewritten to dbconn.ParamSyntax, and every call runs in
 * dbconn.dbTrans.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class NetSuiteAPIStatusDAL
    {
        private Dictionary<string, object> param;
        public const string tablename = "NetSuiteAPIStatus";

        public NetSuiteAPIStatusDAL() { }

        public void NetSuiteAPIStatus_Insert(NetSuiteAPIStatus NetSuiteAPIStatus, DbConnect dbconn)
        {
            // The INSERT names no columns, so the seven values must line up with the table's
            // column order.
            string query = @"INSERT INTO NetSuiteAPIStatus VALUES (@Document_No,@Subsidiary,@ExchangeRate,@Date,@Memo,@Approved,@Status) 
";
            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
            { 
                {dbconn.ParamSyntax + "Document_No",NetSuiteAPIStatus.Document_No},
                {dbconn.ParamSyntax + "Subsidiary",NetSuiteAPIStatus.Subsidiary},
                {dbconn.ParamSyntax + "ExchangeRate",NetSuiteAPIStatus.ExchangeRate},
                {dbconn.ParamSyntax + "Date",NetSuiteAPIStatus.Date},
                {dbconn.ParamSyntax + "Memo",NetSuiteAPIStatus.Memo},
                {dbconn.ParamSyntax + "Approved",NetSuiteAPIStatus.Approved},
                {dbconn.ParamSyntax + "Status",NetSuiteAPIStatus.Status},
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void NetSuiteAPIStatus_Update(NetSuiteAPIStatus NetSuiteAPIStatus, DbConnect dbconn)
        {
            // Subsidiary is both set and matched, so it keeps its value and only the row for this
            // Document_No and Subsidiary changes. The ExchangeRate property feeds the
            // Exchange_Rate column.
            string query = @"UPDATE NetSuiteAPIStatus SET 
Subsidiary=@Subsidiary, 
Exchange_Rate=@ExchangeRate, 
Date=@Date, 
Memo=@Memo, 
Approved=@Approved, 
Status=@Status 
Where Document_No=@Document_No And Subsidiary=@Subsidiary ";
            query = query.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
            { 
                {dbconn.ParamSyntax + "Document_No",NetSuiteAPIStatus.Document_No},
                {dbconn.ParamSyntax + "Subsidiary",NetSuiteAPIStatus.Subsidiary},
                {dbconn.ParamSyntax + "ExchangeRate",NetSuiteAPIStatus.ExchangeRate},
                {dbconn.ParamSyntax + "Date",NetSuiteAPIStatus.Date},
                {dbconn.ParamSyntax + "Memo",NetSuiteAPIStatus.Memo},
                {dbconn.ParamSyntax + "Approved",NetSuiteAPIStatus.Approved},
                {dbconn.ParamSyntax + "Status",NetSuiteAPIStatus.Status},
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both inputs are trimmed before binding. The method returns the status of the first
        /// matching row, or an empty string when nothing matches.
        /// </summary>
        public string GetNetSuiteAPIStatus(string DocNo, string Subsidiary, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string result = string.Empty;
            string sql = "SELECT STATUS FROM NetSuiteAPIStatus WHERE Document_No = @DocNo AND  Subsidiary = @Subsidiary  ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "DocNo",DocNo.Trim()},
                {dbconn.ParamSyntax + "Subsidiary",Subsidiary.Trim()},
            };

            dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            // The SQL selects STATUS while this looks up "Status"; DataTable column lookup falls
            // back to a case-insensitive match, so the column is found.
            if (dt.Rows.Count != 0)
                result = dt.Rows[0]["Status"].ToString();
            
            return result;
        }
    }
}
