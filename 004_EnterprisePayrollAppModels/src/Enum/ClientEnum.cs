/*
 * Defines fixed Enumeration instances for gender, yes/no and residency, each pairing a stored id
 * with a display name.
 */
namespace Enterprise.PayrollApp.Models.Enum
{
    public class Gender : Enumeration
    {
        public Gender(char id, string name):base(id,name) { }
        public static Gender Male = new Gender('M', "Male");
        public static Gender Female = new Gender('F', "Female");
    }
    public class Option : Enumeration
    {
        /// <summary>
        /// Option keys on the bytes 1 and 0, while the other two classes key on chars.
        /// </summary>
        public Option(byte id, string name) : base(id, name) { }
        public static Option Yes = new Option(1, "Yes");
        public static Option No = new Option(0, "No");
    }
    public class Resident : Enumeration
    {
        public Resident(char id, string name) : base(id, name) { }
        public static Resident Citizen = new Resident('C', "Citizen");
        /// <summary>
        /// The display name comes from the field name with its underscore replaced by a space,
        /// giving "Permanent Resident".
        /// </summary>
        public static Resident Permanent_Resident = new Resident('P', nameof(Permanent_Resident).Replace("_", " "));
        public static Resident Foreigner = new Resident('F', "Foreigner");
    }
}
