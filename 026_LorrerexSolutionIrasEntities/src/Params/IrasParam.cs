using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Iras.Params
{
    /// <summary>
    /// Filters for the stored IRAS forms; empty strings and null mean the filter is not set.
    /// Written like PaySlipParam.
    /// </summary>
    public class IrasParam : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public string Type = string.Empty;

            public string Year = string.Empty;

            public string EmpNo = string.Empty;

            public string CompanyCode = string.Empty;
        }
    }
}
