/*
 * Forms the base of the PaySlip handlers. It loads the module's parameter rows into a PaySlipToken
 * and then fills that token's role list from the caller's credentials. The one-argument
 * constructor loads the token at once, and the two-argument one takes a token from the caller. The
 * PaySlipToken property reloads the token only while it is null. Table and CurrentRowIndex form a
 * current-row cursor that must be set before CurrentRow is read.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.PaySlip.Adapters;
using Lorrerex.Solution.PaySlip.Entities;
using Lorrerex.Solution.PaySlip.Params;
using Lorrerex.Solution.PaySlip.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.PaySlip.Handlers
{
    /// <summary>
    /// PaySlip的基础处理程序
    /// </summary>
    public class BaseHandler : Shared.Handlers.BaseHandler
    {
        /// <summary>
        /// PaySlip的Token
        /// </summary>
        private PaySlipToken _token;

        /// <summary>
        /// 当前逻辑表
        /// </summary>
        public DataTable Table;

        /// <summary>
        /// 获取PaySlip的Token
        /// </summary>
        public PaySlipToken PaySlipToken
        {
            // If the two-argument constructor was given null, the first read here runs
            // InitializeToken.
            get { if (_token == null) { InitializeToken(); } return _token; }
        }

        protected override string Module()
        {
            return "PaySlip";
        }
        /// <summary>
        /// 当前逻辑行索引
        /// </summary>
        public int CurrentRowIndex;
        protected string ErrMsgForInitializeToken = "Fail to load payslip token.";

        /// <summary>
        /// 初始化Payslip的Token
        /// </summary>
        public BaseHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
            InitializeToken();
        }

        /// <summary>
        /// Uses a ready token and skips the parameter and role lookups, so its roles are whatever
        /// the caller built.
        /// </summary>
        public BaseHandler(CredentialToken credentialToken, PaySlipToken tokenPaySlip)
            : base(credentialToken)
        {
            _token = tokenPaySlip;
        }

        /// <summary>
        /// 当前逻辑行
        /// </summary>
        public DataRow CurrentRow => Table.Rows[CurrentRowIndex];

        /// <summary>
        /// 初始化Token
        /// </summary>
        public bool InitializeToken()
        {
            //1.取得参数
            ParamHandler handlerParam = new ParamHandler(CredentialToken);

            ParamParam paramParam = new ParamParam
            {
                Field = ParamParam
                .Fields.Token,
                Query =
                {
                    Module = "PaySlip"
                }
            };
            // Reads the module's token-type parameter rows. The conversion below assigns a new
            // token, which replaces any earlier one.
            DataTable dtParam = handlerParam.Get(paramParam);

            //将Table转换为Token
            _token = dtParam.ToToken<PaySlipToken>();

            var lstUserRoles = new List<RoleItem>();
            // The branches are tried in order and the first match wins: admin, user without an
            // employee number, payroll login, no employee number, then the employee lookup. Every
            // path returns true. Admins get both admin and hr, whatever their employee number.
            if (CredentialToken.IsAdmin)
            {
                lstUserRoles.Add(new RoleItem { RoleCode = "admin", Description = Shared.Resource.Roles["admin"] });
                lstUserRoles.Add(new RoleItem { RoleCode = "hr", Description = Shared.Resource.Roles["hr"] });

                _token.Role.UserRoles = lstUserRoles;

                return true;
            }

            //如果是用户做成角色中为：logoinid有此模块角色的 角色已经做成quary
            if (CredentialToken.IsUser && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                // The login id is sent as EmpNo because this branch runs only when no employee
                // number is known.
                RoleParam param = new RoleParam
                {
                    Query =
                    {
                        Module = "PaySlip",
                        HasRole = true,
                        EmpNo = CredentialToken.LoginId
                    }
                };
                DataTable dataTable = new RoleHandler(CredentialToken).Get(param);

                foreach (DataRow row in dataTable.Rows)
                {
                    string role = row["ROLE"].ToTrim();
                    string query = row["QUERY"].ToTrim();

                    // Rows with a blank QUERY are dropped. For example, rows (HRMGR, q1) and
                    // (VIEW, empty) yield a single item, HRMGR.
                    if (!string.IsNullOrEmpty(query))
                        lstUserRoles.Add(new RoleItem { RoleCode = role, Description = role, FlowType = Core.Resource.FlowType.PaySlip, QueryCode = query });
                }
                _token.Role.UserRoles = lstUserRoles;
                return true;
            }

            //如果登录方式为：PayrollLogin 默认给用户hr 级别的权限
            if (CredentialToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                // Reached only by non-admin credentials that are not users, have no employee
                // number and logged in by PayrollLogin.
                lstUserRoles.Add(new RoleItem { RoleCode = "hr", Description = Shared.Resource.Roles["hr"] });

                _token.Role.UserRoles = lstUserRoles;

                return true;
            }

            if (string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                // Any other caller without an employee number gets an empty role list, not a null
                // one.
                _token.Role.UserRoles = lstUserRoles;
                return true;
            }

            var empParam = new EmpParam
            {
                Query =
                    {
                        EmpNo = CredentialToken.EmpNo
                    },
                Field = EmpParam.Fields.Entity
            };
            var emp = new EmpHandler(CredentialToken).GetEntity(empParam);
            // Only an employee record that exists and is active earns the emp role. A missing or
            // inactive record leaves the list empty.
            if (emp != null && emp.Active)
            {
                lstUserRoles.Add(new RoleItem { RoleCode = "emp", Description = Shared.Resource.Roles["emp"] });
            }
            _token.Role.UserRoles = lstUserRoles;

            return true;
        }
    }
}
