namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// The kinds of employee address (Addresses.AddressType, Address.Type), as the export module
    /// and the reports store them; 'C' is a company address.
    /// </summary>
    public static class AddressType
    {
        public const char Permanent = '1';
        public const char Overseas = '2';
        public const char Spouse = '3';
        public const char Emergency1 = '4';
        public const char Emergency2 = '5';
        public const char Office = '6';
        public const char Others = '7';
    }

    /// <summary>
    /// The state of an audit header (AuditMainHeader.STATUS): 'P' waits for approval.
    /// </summary>
    public static class eStatus
    {
        public const char Pending = 'P';
    }
}
