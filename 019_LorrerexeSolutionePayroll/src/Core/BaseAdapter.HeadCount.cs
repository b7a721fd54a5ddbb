using System;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The licence head-count pages' (Utility/HeadCount, LicenseHeadCount) writes of the HEADCOUNT row
    /// (the licence company's [DB].dbo.HEADCOUNT, or HEADCOUNT of the database the Azure connection
    /// opened), and the employee count with the line the pages list for the connection's database.
    /// </summary>
    public partial class BaseAdapter
    {
        public bool InserHeadCount(ref DbConnect DbConn, string sCompany, bool bWithTrans, Dictionary<string, object> dicColValue)
        {
            return InsertHeadCountRow(ref DbConn, HeadCountTable(sCompany), bWithTrans, dicColValue);
        }

        public bool UpdateHeadCount(ref DbConnect DbConn, string sCompany, bool bWithTrans, Dictionary<string, object> dicColValue)
        {
            return UpdateHeadCountRow(ref DbConn, HeadCountTable(sCompany), bWithTrans, dicColValue);
        }

        public bool InserHeadCountAzure(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> dicColValue)
        {
            return InsertHeadCountRow(ref DbConn, "HEADCOUNT", bWithTrans, dicColValue);
        }

        public bool UpdateHeadCountAzure(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> dicColValue)
        {
            return UpdateHeadCountRow(ref DbConn, "HEADCOUNT", bWithTrans, dicColValue);
        }

        public bool GetHeadCountByDB(ref DbConnect DbConn, bool bWithTrans, DateTime dtFrom, DateTime dtTo, ref int iCount, ref ArrayList array, AccessTokenDB accessTokenDB)
        {
            if (!GetHeadCountByDB(ref DbConn, bWithTrans, dtFrom, dtTo, ref iCount, accessTokenDB)) return false;
            array = new ArrayList { DbConn.dbConn.Database + ": " + iCount };
            return true;
        }

        public bool GetHeadCountByNricByDB(ref DbConnect DbConn, bool bWithTrans, DateTime dtFrom, DateTime dtTo, ref int iCount, ref ArrayList array)
        {
            if (!GetHeadCountByNricByDB(ref DbConn, bWithTrans, dtFrom, dtTo, ref iCount)) return false;
            array = new ArrayList { DbConn.dbConn.Database + ": " + iCount };
            return true;
        }

        private static string HeadCountTable(string sCompany)
        {
            return "[" + (sCompany ?? "").Replace("]", "]]") + "].dbo.HEADCOUNT";
        }

        private bool InsertHeadCountRow(ref DbConnect DbConn, string sTable, bool bWithTrans, Dictionary<string, object> dicColValue)
        {
            bResult = adpWriter.DoInsert(ref DbConn, bWithTrans, sTable, dicColValue);
            sErrMsg = adpWriter.ErrMsg;
            return bResult;
        }

        private bool UpdateHeadCountRow(ref DbConnect DbConn, string sTable, bool bWithTrans, Dictionary<string, object> dicColValue)
        {
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();
            dicWhere.Add("TYPE", dicColValue["TYPE"]);
            bResult = adpWriter.DoUpdate(ref DbConn, bWithTrans, sTable, dicColValue, dicWhere);
            sErrMsg = adpWriter.ErrMsg;
            return bResult;
        }
    }
}
