/*
 * Declares four static OtCeiling values with ids 0 to 3, and None takes 0. Each passes its integer
 * id and name to the Enumeration base constructor.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class OtCeiling : Enumeration
    {
        public OtCeiling(int id, string name)
            : base(id, name)
        {
        }

        public static OtCeiling None = new OtCeiling(0, "None");
        public static OtCeiling BasicWAllowance = new OtCeiling(1, "BasicWAllowance");
        public static OtCeiling BasicWOAllowance = new OtCeiling(2, "BasicWOAllowance");
        public static OtCeiling FixRate = new OtCeiling(3, "FixRate");



    }
}
