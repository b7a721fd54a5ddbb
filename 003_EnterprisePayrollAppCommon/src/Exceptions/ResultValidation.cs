/*
 * Wraps a caught exception for output. ConsoleExceptionBase prints the exception's message, help
 * link, source, stack trace and target site to the console, each under its own heading. Its
 * LogData is always default, which is null for a class. ListException formats the same five fields
 * into strings added to a ValueTypeHelper built inside Print.
 */
using Enterprise.PayrollApp.Common.Helpers;

namespace Enterprise.PayrollApp.Common.Exceptions;
public class ConsoleExceptionBase<T> : ILog<T> where T : class
{
    private Exception ex { get; set; }
    public T LogData => default;

    public ConsoleExceptionBase(Exception ex)
    {
        this.ex = ex;
    }

    public void Print()
    {
        Console.WriteLine("\nMessage ---\n{0}", ex.Message);
        Console.WriteLine("\nHelpLink ---\n{0}", ex.HelpLink);
        Console.WriteLine("\nSource ---\n{0}", ex.Source);
        Console.WriteLine("\nStackTrace ---\n{0}", ex.StackTrace);
        Console.WriteLine("\nTargetSite ---\n{0}", ex.TargetSite);
    }
}
public class ListException
{
    private Exception ex { get; set; }

    public ListException(Exception ex)
    {
        this.ex = ex;
    }
    public void Print()
    {
        ValueTypeHelper<string> vListExcaption = new ValueTypeHelper<string>(new List<string>());
        vListExcaption.Add("\nMessage ---\n" + ex.Message);
        vListExcaption.Add("\nHelpLink ---\n" + ex.HelpLink);
        vListExcaption.Add("\nSource ---\n" + ex.Source);
        vListExcaption.Add("\nStackTrace ---\n" + ex.StackTrace);
        vListExcaption.Add($"\nTargetSite ---\n{ex.TargetSite}");
    }
}
