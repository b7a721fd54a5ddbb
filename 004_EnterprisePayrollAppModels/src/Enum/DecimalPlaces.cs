/*
 * Defines named decimal-place choices, zero through six, as static Enumeration instances that pair
 * an integer id with a name.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class DecimalPlaces : Enumeration
    {
        public DecimalPlaces(int id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Each id equals the count its name spells out, so Two carries 2.
        /// </summary>
        public static DecimalPlaces Zero = new DecimalPlaces(0, "Zero");
        public static DecimalPlaces One = new DecimalPlaces(1, "One");
        public static DecimalPlaces Two = new DecimalPlaces(2, "Two");
        public static DecimalPlaces Three = new DecimalPlaces(3, "Three");
        public static DecimalPlaces Four = new DecimalPlaces(4, "Four");
        public static DecimalPlaces Five = new DecimalPlaces(5, "Five");
        public static DecimalPlaces Six = new DecimalPlaces(6, "Six");
    }
}
