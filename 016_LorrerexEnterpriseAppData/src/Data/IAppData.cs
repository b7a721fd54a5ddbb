/*
 * Shared session state. CustomAuthenticationStateProvider reads and writes Token and Period
 * through this interface, and AppData raises OnChange on every property assignment.
 */
using System.Data;

namespace Lorrerex.Enterprise.AppData.Data
{
    public interface IAppData
    {
        DataSet DataSet { get; set; }
        string Userid { get; set; }
        string CompanyName { get; set; }
        DateTime PaymentDt { get; set; }
        string Period { get; set; }
        string Report { get; set; }
        string Token { get; set; }

        event Action OnChange;
    }
}
