using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CompanyAdapter
    {
        /// <summary>
        /// Puts the companies that have a registration number (UEN) and employees under sQuery (the
        /// user's employee filter, " AND EMPLOYEE..." text) into DbConn.dbDataSet as DtUenList:
        /// CompanyCode, and RegistrationNumber as "UEN_CompanyCode" (the pages cut it at the first '_').
        /// </summary>
        public bool LoadAllUen(ref DbConnect DbConn, string sQuery)
        {
            string sSql = "SELECT C.CompanyCode, RTRIM(C.RegistrationNumber) + '_' + RTRIM(C.CompanyCode) AS RegistrationNumber" +
                " FROM COMPANIES AS C WHERE ISNULL(C.RegistrationNumber, '') <> ''" +
                " AND C.CompanyCode IN (SELECT EMPLOYEE.COMPANYCODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' " + sQuery + ")" +
                " ORDER BY C.CompanyCode";
            bool fResult = DbConn.OpenTable(sSql, "DtUenList");
            if (!fResult)
                this.ErrMsg = DbConn.ErrMsg;
            return (fResult);
        }
    }
}
