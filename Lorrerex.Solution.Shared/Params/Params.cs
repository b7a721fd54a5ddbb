using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Params
{
    /// <summary>
    /// Base of a handler's query parameters.
    /// </summary>
    public class BaseParam : IParam
    {
        public BaseParam() { }
    }

    /// <summary>
    /// Module settings (CFG_PARAM) of a module, or one setting of it.
    /// </summary>
    public class ParamParam : BaseParam
    {
        public Fields Field;

        public Querys Query = new Querys();

        public class Querys
        {
            public string Module = string.Empty;

            /// <summary>
            /// Null or empty: every setting of the module.
            /// </summary>
            public string Code = null;
        }

        public enum Fields
        {
            Token = 0,
            PARAM_NAME = 1
        }
    }

    /// <summary>
    /// The roles (CFG_ROLE) an employee or user holds in a module.
    /// </summary>
    public class RoleParam : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public string Module = string.Empty;

            /// <summary>
            /// Only rows that carry a role.
            /// </summary>
            public bool HasRole = false;

            public string EmpNo = string.Empty;
        }
    }

    /// <summary>
    /// Employees (EMPLOYEE) by number and identity-card number.
    /// </summary>
    public class EmpParam : BaseParam
    {
        public Fields Field;

        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo = null;

            public string IcNo = null;
        }

        public enum Fields
        {
            Default = 0,
            Entity = 1
        }
    }

    /// <summary>
    /// Employee self-service passwords (INTPASS) by employee number.
    /// </summary>
    public class IntPassParam : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo = null;
        }
    }

    /// <summary>
    /// Payroll profiles (PAYPARA1) by profile code.
    /// </summary>
    public class PayPara1Param : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public string ProfileCode = null;
        }
    }
}
