/*
 * An empty public class at the root of the Lorrerex.DB namespace, with no members.
 */
namespace Lorrerex.DB
{
    public class DbNamespaceRoot
    {
    }
}
