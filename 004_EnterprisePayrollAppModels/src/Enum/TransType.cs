/*
 * Declares nine TransType values as static Enumeration instances. Each passes a consecutive
 * integer id from 1 to 9, with its name, to the base constructor.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class TransType : Enumeration
    {
        public TransType(int id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Ids start at 1; unlike several sibling types there is no None value at 0.
        /// </summary>
        public static TransType Wages = new TransType(1, "Wages");
        public static TransType Allow = new TransType(2, "Allow");
        public static TransType Overtime = new TransType(3, "Overtime");
        public static TransType Shift = new TransType(4, "Shift");
        public static TransType NplDay = new TransType(5, "NplDay");
        public static TransType RestDay = new TransType(6, "RestDay");
        public static TransType NplHr = new TransType(7, "NplHr");
        public static TransType Leave = new TransType(8, "Leave");
        public static TransType CPF = new TransType(9, "CPF");


    }
}
