/*
 * Gives PaySlip parameter types a module-level base over the shared BaseParam.
 */
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.PaySlip.Params
{
    /// <summary>
    /// 基础参数
    /// </summary>
    public class BaseParam : Shared.Params.BaseParam
    {
        public BaseParam() { }
    }
}
