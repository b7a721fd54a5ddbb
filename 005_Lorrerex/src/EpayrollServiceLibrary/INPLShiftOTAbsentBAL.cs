namespace EpayrollServiceLibrary
{
    /// <summary>
    /// Contract named by NPLShiftOTAbsentBAL; no client calls it as a service, so it declares no operations.
    /// </summary>
    interface INPLShiftOTAbsentBAL
    {
    }
}
