/*
 * Declares a public class whose only member is an empty parameterless constructor.
 */
namespace Lorrerex.Helper
{
    public class EmptyHelper
    {
        public EmptyHelper()
        {

        }
    }
}
