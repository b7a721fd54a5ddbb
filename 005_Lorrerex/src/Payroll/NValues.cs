/*
 * Twenty-seven static decimal fields shared across the whole process, each starting at zero.
 */
namespace Payroll
{
    class NValues
    {
        public static decimal N1, N2, N3, N4, N5, N6, N7, N8, N9, N10, N11, N12, N13, N14, N15, N16, N17, N18, N19, N20, N21, N22, N23, N24, N25, N26, N27;
    }
}
