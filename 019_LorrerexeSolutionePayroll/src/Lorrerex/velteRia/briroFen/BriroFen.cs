using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.velteRia.briroFen.BO;

// What the velteRia briroFen pages (Customization/SolraLor/OTReport) take from briroFen's own application, written
// from their calls: its page base, session, business objects and code and company service clients, which hand on to
// the ePayroll ones and do their work over the signed-in company's database.
namespace Lorrerex.velteRia.briroFen.Core
{
    public class BriroFenSession : Lorrerex.eSolution.ePayroll.EPayrollSession
    {
    }

    public class BriroFenBasePage : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected new AccessToken GetAccessToken()
        {
            return new AccessToken(Lorrerex.WebUtil.LoginSession.Company, BriroFenSession.Empno);
        }
    }
}

namespace Lorrerex.velteRia.briroFen.BO
{
    public class AccessToken : Lorrerex.eSolution.ePayroll.BO.AccessToken
    {
        public AccessToken(string companyKey, string userID) : base(companyKey, userID) { }
    }

    public class Code : Lorrerex.eSolution.ePayroll.BO.Code
    {
    }

    public class Company : Lorrerex.eSolution.ePayroll.BO.Company
    {
    }
}

namespace Lorrerex.velteRia.briroFen.CodeService
{
    public class CodeBALClient
    {
        public DataSet LoadCodeandDescriptionbyCategoryandIsActive(Code code, AccessToken token)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(CompanyService.CompanyBALClient.Run(db => new CodeDAL().LoadCodeandDescriptionbyCategoryandIsActive(code, db)));
            return ds;
        }
    }
}

namespace Lorrerex.velteRia.briroFen.CompanyService
{
    public class CompanyBALClient
    {
        public string LoadNamebyCode(Company company, AccessToken token)
        {
            return Run(db => new CompanyDAL().LoadNamebyCode(company, db));
        }

        /// <summary>Runs a DAL call on the signed-in company's database.</summary>
        internal static T Run<T>(System.Func<DbConnect, T> call)
        {
            DbConnect db = new DbConnect();
            db.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            try
            {
                return call(db);
            }
            finally
            {
                db.CloseConnection();
            }
        }
    }
}
