/*
 * Declares three Salutation values, Mr, Mrs and Ms, as static Enumeration instances with ids 1 to
 * 3 and no entry at id 0.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class Salutation : Enumeration
    {
        public Salutation(int id, string name)
            : base(id, name)
        {
        }

        public static Salutation Mr = new Salutation(1, "Mr");
        public static Salutation Mrs = new Salutation(2, "Mrs");
        public static Salutation Ms = new Salutation(3, "Ms");


    }
}
