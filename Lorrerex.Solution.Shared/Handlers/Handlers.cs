using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Shared.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Base of the Solution handlers: who calls (CredentialToken) and the database it points at.
    /// A failed database call is kept in CustomException.
    /// </summary>
    public abstract class BaseHandler
    {
        protected BaseHandler(CredentialToken credentialToken)
        {
            CredentialToken = credentialToken;
        }

        public CredentialToken CredentialToken { get; private set; }

        public DbPointer DbPointer
        {
            get { return new DbPointer(CredentialToken.GetDbToken()); }
        }

        public CustomException CustomException { get; set; }

        /// <summary>
        /// The module the handler serves ("PaySlip", "Iras" ...).
        /// </summary>
        protected virtual string Module()
        {
            return string.Empty;
        }

        /// <summary>
        /// Opens what the adapter selects for the param; a failure is thrown as a CustomException.
        /// </summary>
        protected DataTable Open(BaseAdapter adapter, IParam param)
        {
            try
            {
                return adapter.Open(param);
            }
            catch (Exception exception)
            {
                CustomException = new CustomException(true)
                {
                    Exception = exception,
                    ExceptionType = ExceptionType.GetSelectDBContentFailed,
                };
                throw CustomException;
            }
        }
    }

    /// <summary>
    /// Module settings: the CFG_PARAM rows of a module (CODE, VALUE1 ...), read into a token with
    /// ToToken.
    /// </summary>
    public class ParamHandler : BaseHandler
    {
        public ParamHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(ParamParam param)
        {
            return Open(new ParamAdapter(DbPointer), param);
        }

        private class ParamAdapter : BaseAdapter
        {
            public ParamAdapter(DbPointer dbPointer) : base(dbPointer) { }

            public override string TableName { get; set; } = "CFG_PARAM";

            public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
            {
                ParamParam param = (ParamParam)iparam;
                queries.Add("MODULE = {0}MODULE");
                conditions.Add("MODULE", param.Query.Module);
                if (!string.IsNullOrEmpty(param.Query.Code))
                {
                    queries.Add("CODE = {0}CODE");
                    conditions.Add("CODE", param.Query.Code);
                }
            }
        }
    }

    /// <summary>
    /// The roles (CFG_ROLE: EMP_NO, MODULE, ROLE, QUERY) an employee or user holds in a module.
    /// </summary>
    public class RoleHandler : BaseHandler
    {
        public RoleHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(RoleParam param)
        {
            return Open(new RoleAdapter(DbPointer), param);
        }

        private class RoleAdapter : BaseAdapter
        {
            public RoleAdapter(DbPointer dbPointer) : base(dbPointer) { }

            public override string TableName { get; set; } = "CFG_ROLE";

            public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
            {
                RoleParam param = (RoleParam)iparam;
                queries.Add("EMP_NO = {0}EMP_NO");
                conditions.Add("EMP_NO", param.Query.EmpNo);
                if (!string.IsNullOrEmpty(param.Query.Module))
                {
                    queries.Add("MODULE = {0}MODULE");
                    conditions.Add("MODULE", param.Query.Module);
                }
                if (param.Query.HasRole)
                    queries.Add("ISNULL(ROLE, '') <> ''");
            }
        }
    }

    /// <summary>
    /// Employees (EMPLOYEE) by number and identity card.
    /// </summary>
    public class EmpHandler : BaseHandler
    {
        public EmpHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public EmpEntity GetEntity(EmpParam param)
        {
            return Open(new EmpAdapter(DbPointer), param).ToClass<EmpEntity>();
        }

        public IEnumerable<EmpEntity> GetEntities(EmpParam param)
        {
            return Open(new EmpAdapter(DbPointer), param).ToCollection<EmpEntity>();
        }

        private class EmpAdapter : BaseAdapter
        {
            public EmpAdapter(DbPointer dbPointer) : base(dbPointer) { }

            public override string TableName { get; set; } = "EMPLOYEE";

            public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
            {
                EmpParam param = (EmpParam)iparam;
                if (param.Query.EmpNo != null)
                {
                    queries.Add("EMP_NO = {0}EMP_NO");
                    conditions.Add("EMP_NO", param.Query.EmpNo);
                }
                if (param.Query.IcNo != null)
                {
                    queries.Add("NEW_IC = {0}NEW_IC");
                    conditions.Add("NEW_IC", param.Query.IcNo);
                }
            }
        }
    }

    /// <summary>
    /// Employee self-service passwords (INTPASS, ID = employee number).
    /// </summary>
    public class IntPassHandler : BaseHandler
    {
        public IntPassHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public IntPassEntity GetEntity(IntPassParam param)
        {
            return Get(param).ToClass<IntPassEntity>();
        }

        public DataTable Get(IntPassParam param)
        {
            return Open(new IntPassAdapter(DbPointer), param);
        }

        private class IntPassAdapter : BaseAdapter
        {
            public IntPassAdapter(DbPointer dbPointer) : base(dbPointer) { }

            public override string TableName { get; set; } = "INTPASS";

            public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
            {
                IntPassParam param = (IntPassParam)iparam;
                queries.Add("ID = {0}ID");
                conditions.Add("ID", param.Query.EmpNo);
            }
        }
    }

    /// <summary>
    /// A payroll profile's settings (PAYPARA1), among them the password policy.
    /// </summary>
    public class PayPara1Handler : BaseHandler
    {
        public PayPara1Handler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(PayPara1Param param)
        {
            return Open(new PayPara1Adapter(DbPointer), param);
        }

        private class PayPara1Adapter : BaseAdapter
        {
            public PayPara1Adapter(DbPointer dbPointer) : base(dbPointer) { }

            public override string TableName { get; set; } = "PAYPARA1";

            public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
            {
                PayPara1Param param = (PayPara1Param)iparam;
                if (param.Query.ProfileCode != null)
                {
                    queries.Add("PROFILECODE = {0}PROFILECODE");
                    conditions.Add("PROFILECODE", param.Query.ProfileCode);
                }
            }
        }
    }
}
