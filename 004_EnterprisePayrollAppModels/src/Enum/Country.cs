namespace Enterprise.PayrollApp.Models.Enum
{
    /// <summary>
    /// Countries the payroll runs for, with the ids of the report Country (FlexcelUtility.Country).
    /// </summary>
    public class Country : Enumeration
    {
        public Country(int id, string name) : base(id, name) { }

        public static Country Singapore = new Country(0, "Singapore");
        public static Country Malaysia = new Country(1, "Malaysia");
        public static Country Indonesia = new Country(2, "Indonesia");
    }
}
