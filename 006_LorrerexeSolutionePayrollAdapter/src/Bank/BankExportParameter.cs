using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    /// <summary>
    /// The bank file page's saved inputs (Bank Default), written from its callers: per bank format and company,
    /// the values of the format's inputs (OUTDSK_UI components in COMPONENT order, those that take a saved value),
    /// kept in BANK_EXPORT_PARAMETER one row per value (SEQ), and read back as one row whose columns are the
    /// values in that order.
    /// </summary>
    public class BankExportParameter
    {
        /// <summary>The saved values of the format for the company (of any company where allCompanies), as one row.</summary>
        public DataTable LoadParameterByCode(string code, bool allCompanies, string companyCode, DbConnect db)
        {
            DataTable rows = new DataTable();
            string sql = "SELECT SEQ, [VALUE] FROM BANK_EXPORT_PARAMETER WHERE CODE = @CODE" + (allCompanies ? "" : " AND COMPANYCODE = @COMPANYCODE") + " ORDER BY SEQ";
            db.FillTable(sql, false, ref rows, new Dictionary<string, object> { { "@CODE", code }, { "@COMPANYCODE", companyCode ?? string.Empty } });

            DataTable dt = new DataTable();
            if (rows.Rows.Count == 0)
                return dt;
            DataRow dr = dt.NewRow();
            for (int i = 0; i < rows.Rows.Count; i++)
            {
                dt.Columns.Add("VALUE" + i, typeof(string));
                dr[i] = rows.Rows[i]["VALUE"].ToString();
            }
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>Keeps the values of the format for the company in place of those saved before.</summary>
        public bool SaveParameter(string code, string companyCode, IList<string> values, DbConnect db)
        {
            var key = new Dictionary<string, object> { { "@CODE", code }, { "@COMPANYCODE", companyCode ?? string.Empty } };
            if (!db.ExecuteNonQuery("DELETE FROM BANK_EXPORT_PARAMETER WHERE CODE = @CODE AND COMPANYCODE = @COMPANYCODE", false, key))
                return false;
            for (int i = 0; i < values.Count; i++)
            {
                var p = new Dictionary<string, object>(key) { { "@SEQ", i }, { "@VALUE", values[i] ?? string.Empty } };
                if (!db.ExecuteNonQuery("INSERT INTO BANK_EXPORT_PARAMETER (CODE, COMPANYCODE, SEQ, [VALUE]) VALUES (@CODE, @COMPANYCODE, @SEQ, @VALUE)", false, p))
                    return false;
            }
            return true;
        }
    }
}
