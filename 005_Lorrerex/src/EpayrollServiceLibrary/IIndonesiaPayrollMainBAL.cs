namespace EpayrollServiceLibrary
{
    /// <summary>
    /// Contract named by IndonesiaPayrollMainBAL; no client calls it as a service, so it declares no operations.
    /// </summary>
    interface IIndonesiaPayrollMainBAL
    {
    }
}
