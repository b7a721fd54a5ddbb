using System;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// What a DbConnect needs to open a database: the server ("host" or "host,port"), the
    /// database, the SQL login (User) and its password (Id), and the engine (DbSource: 1 = SQL
    /// Server, 2 = Oracle/OLE DB, 3 = Advantage). Kept in Session["DbToken"].
    /// </summary>
    [Serializable]
    public class DbToken
    {
        public string Server { get; set; } = string.Empty;
        public string Database { get; set; } = string.Empty;
        public string User { get; set; } = string.Empty;
        public string Id { get; set; } = string.Empty;
        public int DbSource { get; set; }
        public string PromptDebugInfo { get; set; } = string.Empty;
        public string DebugFilePath { get; set; } = string.Empty;
        public string ParamSyntax { get; set; } = string.Empty;
        public string IsEncrypt { get; set; } = string.Empty;
    }
}
