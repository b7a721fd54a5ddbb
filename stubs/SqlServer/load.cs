// Stand-in for SQL Server (part of stubs/SqlServer): loads T-SQL script files (batches separated by GO lines)
// through SqlClient into the stand-in. Run by run.sh with Mono's C# shell; settings come from the environment:
// LOAD_CONNECTION (the connection string) and LOAD_FILES (the files, separated by ':').
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

try {
using (var cn = new SqlConnection(Environment.GetEnvironmentVariable("LOAD_CONNECTION")))
{
    cn.Open();
    foreach (var file in Environment.GetEnvironmentVariable("LOAD_FILES").Split(':'))
    {
        foreach (var batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            if (batch.Trim().Length == 0) continue;
            try { new SqlCommand(batch, cn) { CommandTimeout = 0 }.ExecuteNonQuery(); }
            catch (SqlException e) { Console.Error.WriteLine(Path.GetFileName(file) + ": " + e.Message + "\n" + batch.Trim()); Environment.Exit(1); }
        }
        Console.WriteLine("loaded " + Path.GetFileName(file));
    }
}
} catch (Exception e) { Console.Error.WriteLine(e.Message); Environment.Exit(1); }
