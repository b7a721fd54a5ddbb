/*
 * Record shapes stored as JSON: a base with a FileName path array, and a subtype that adds an
 * import date and an employee number.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System;
    using Lorrerex.eSolution.ePayroll.DAL;

    internal abstract class JsonTempFile
    {
        public string[] FileName { get; set; }
    }

    internal class SELVONEXCustomizeTempFile : JsonTempFile
    {
        public DateTime ImportDate { get; set; }
        public string Emp_No { get; set; }
    }
}
