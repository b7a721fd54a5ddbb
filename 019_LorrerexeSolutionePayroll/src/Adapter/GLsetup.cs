/*
 * Reads and writes rows of the GLCODE table through a caller-supplied DbConnect. Each method
 * returns the bool that DbConnect reports, and on failure it copies DbConn.ErrMsg into ErrMsg, so
 * callers should check the return value before reading ErrMsg. Read results are loaded into the
 * DbConnect under the table name the caller passes in. Writes take the caller's bWithTrans flag,
 * so they can join an open transaction.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public class GLsetup
	{
		protected string sErrMsg;
		public string ErrMsg
		{
			get
			{ return sErrMsg; }
			set
			{ sErrMsg = value; }
		}

		/// <summary>
		/// Loads every GLCODE row into the named table of DbConn with no filter, so the whole code
		/// list is read in one call.
		/// </summary>
		public bool OpenTableGLCode(ref DbConnect DbConn, string sTable)
		{
			bool bResult;
			string sqlTbl;

			sqlTbl = "SELECT * FROM GLCODE";
			bResult = DbConn.OpenTable(sqlTbl, sTable);

			if (!bResult)
			{
				ErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			else
			{
				return bResult;
			}
		}

		/// <summary>
		/// The code value goes in as a named parameter whose name carries DbConn.ParamSyntax as its
		/// prefix. That prefix must match in both the dictionary key and the SQL text, or the
		/// parameter will not bind.
		/// </summary>
		public bool GetGLCodeById(ref DbConnect DbConn, string sTbleName, string glcode)
		{
			Dictionary<string, object> parameter = new Dictionary<string, object>();			

			parameter.Add(DbConn.ParamSyntax + "GLCODE", glcode);

			string sqlTbl = "SELECT * FROM GLCODE WHERE GLCODE = " + DbConn.ParamSyntax + "GLCODE";            
			bool bResult = DbConn.OpenTable(sqlTbl, sTbleName,parameter);
			if (!bResult)
				ErrMsg = DbConn.ErrMsg;

			return bResult;
		}


        /// <summary>
        /// The statement text and its parameter values are both built from the same param
        /// dictionary, so the column names in param decide which GLCODE columns are written.
        /// </summary>
        public bool InsertGLcode(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            bool bResult;
            string sqlInsert;

            sqlInsert = DbConn.PrepareInsertStatement("GLCODE", param);
            Dictionary<string, object> values = DbConn.GetParamDictionary(param);

            bResult = DbConn.ExecuteNonQuery(sqlInsert, bWithTrans, values);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }
				
		/// <summary>
		/// The SET values come from param and the WHERE values from condition. GetParamDictionary
		/// gets DbConn.ConditionText so the two sets of values can be told apart after
		/// PrepareUpdateStatement has built the text.
		/// </summary>
		public bool UpdateGLCodeTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
		{
			bool bResult;
			string sqlUpdate;

			sqlUpdate = DbConn.PrepareUpdateStatement("GLCODE", param, condition);
            Dictionary<string, object> values = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

			bResult = DbConn.ExecuteNonQuery(sqlUpdate, bWithTrans, values);
            			
			if (!bResult)
			{
				this.ErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			else
			{
				return bResult;
			}
		}


        /// <summary>
        /// Rows to delete are chosen by the entries in param, which act as the WHERE conditions
        /// here rather than as column values.
        /// </summary>
        public bool DeleteGLCodeTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
		{
			bool bResult;
			string sqlDelete;

            sqlDelete = DbConn.PrepareDeleteStatement("GLCODE", param);
            Dictionary<string, object> values = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bResult = DbConn.ExecuteNonQuery(sqlDelete, bWithTrans, values);

			if (!bResult)
			{
				ErrMsg = DbConn.ErrMsg;
				return bResult;
			}
			else
			{
				return bResult;
			}
		}


    }
}
