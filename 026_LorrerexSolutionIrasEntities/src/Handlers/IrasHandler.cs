using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.Shared.Helpers;
using Lorrerex.Solution.Iras.Adapters;
using Lorrerex.Solution.Iras.Params;
using Lorrerex.Solution.Iras.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Iras.Handlers
{
    /// <summary>
    /// The IRAS self-service module: its token (settings of module "Iras" and the user's roles)
    /// and the stored forms of the signed-in employee. Written like PaySlipHandler and the PaySlip
    /// BaseHandler.
    /// </summary>
    public sealed class IrasHandler : BaseHandler
    {
        private IrasToken _token;

        public IrasHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        protected override string Module()
        {
            return "Iras";
        }

        /// <summary>
        /// Loaded from the database on first use.
        /// </summary>
        public IrasToken IrasToken
        {
            get { if (_token == null) { InitializeToken(); } return _token; }
        }

        /// <summary>
        /// The module's settings, and the roles: admin and hr for administrators, hr for the
        /// payroll sign-in without an employee, the roles of CFG_ROLE that carry a query for a
        /// user, emp for an active employee.
        /// </summary>
        public bool InitializeToken()
        {
            DataTable dtParam = new ParamHandler(CredentialToken).Get(new ParamParam { Field = ParamParam.Fields.Token, Query = { Module = Module() } });
            _token = dtParam.ToToken<IrasToken>();

            var lstUserRoles = new List<RoleItem>();
            if (CredentialToken.IsAdmin || (CredentialToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(CredentialToken.EmpNo)))
            {
                if (CredentialToken.IsAdmin)
                    lstUserRoles.Add(new RoleItem { RoleCode = "admin", Description = Shared.Resource.Roles["admin"] });
                lstUserRoles.Add(new RoleItem { RoleCode = "hr", Description = Shared.Resource.Roles["hr"] });
            }
            else if (CredentialToken.IsUser && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                DataTable dataTable = new RoleHandler(CredentialToken).Get(new RoleParam { Query = { Module = Module(), HasRole = true, EmpNo = CredentialToken.LoginId } });
                foreach (DataRow row in dataTable.Rows)
                {
                    string role = row["ROLE"].ToTrim();
                    string query = dataTable.Columns.Contains("QUERY") ? row["QUERY"].ToTrim() : string.Empty;
                    if (!string.IsNullOrEmpty(query))
                        lstUserRoles.Add(new RoleItem { RoleCode = role, Description = role, FlowType = "iras", QueryCode = query });
                }
            }
            else if (!string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                var emp = new EmpHandler(CredentialToken).GetEntity(new EmpParam { Query = { EmpNo = CredentialToken.EmpNo }, Field = EmpParam.Fields.Entity });
                if (emp != null && emp.Active)
                    lstUserRoles.Add(new RoleItem { RoleCode = "emp", Description = Shared.Resource.Roles["emp"] });
            }
            _token.Role.UserRoles = lstUserRoles;
            return true;
        }

        public IEnumerable<T> GetEntities<T>(IrasParam param) where T : class, new()
        {
            return Open(new IrasAdapter(DbPointer), param).ToCollection<T>();
        }

        public List<string> LoadDdlReportTypeAdapter(string empCode)
        {
            return new IrasAdapter(DbPointer).LoadDdlReportType(empCode);
        }

        public List<string> LoadDdlYearMonthCyclePayHistory(string empCode)
        {
            return new IrasAdapter(DbPointer).LoadDdlYearMonthCyclePayHistory(empCode);
        }

        public List<string> GetCompanyList(string empCode)
        {
            return new IrasAdapter(DbPointer).GetCompanyList(empCode);
        }

        /// <summary>
        /// The name shown for a stored form type (E_IRAS.TYPE); an unknown type shows as it is.
        /// </summary>
        public string ReverseValueType(string type)
        {
            switch (type)
            {
                case "1": return "IR8A";
                case "2": return "IR8S";
                case "3": return "Appendix 8A";
                case "4": return "Pay History";
                case "5": return "Appendix 8B";
                case "6": return "IR8A";
                case "7": return "Allowance Report";
                default: return type;
            }
        }

        /// <summary>
        /// The stored form (null when none); where the module keeps HTML forms (html_iras "1") it
        /// is given as text.
        /// </summary>
        public object GetIras(string sYear, string sEmpCode, string sType, string sCompanyCode)
        {
            object report = new IrasAdapter(DbPointer).GetIras(sYear, sEmpCode, sType, sCompanyCode);
            if (report is byte[] && IrasToken.HtmlIRAS == "1")
                return Encoding.Default.GetString((byte[])report);
            return report;
        }

        public string GetCompanyCode(string sEmpNo)
        {
            EmpEntity ent = new EmpHandler(CredentialToken).GetEntity(new EmpParam { Query = { EmpNo = sEmpNo } });
            return ent == null ? "" : ent.CompanyCode;
        }

        public string OpenCompanyLogo(string sLogoEndName)
        {
            return new IrasAdapter(DbPointer).OpenCompanyLogo(sLogoEndName);
        }

        public bool CheckPasswordFromIntPass(string sEmpNo, string password)
        {
            return new IrasAdapter(DbPointer).CheckPasswordFromIntPass(sEmpNo, password);
        }

        public bool CheckPasswordFromEPass(string sEmpNo, string password)
        {
            return new IrasAdapter(DbPointer).CheckPasswordFromEPass(sEmpNo, password);
        }
    }
}
