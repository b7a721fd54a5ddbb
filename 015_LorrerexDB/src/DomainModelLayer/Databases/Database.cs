/*
 * Holds what is needed to reach one database: server, database name, engine type, credentials,
 * command timeout, packet size, and log and audit paths. The constructor turns the engine name
 * into a RepositoryType and fills in defaults, and Create only forwards its arguments to it. Most
 * properties can be set only by this class or a subclass, but PromptDebugInfo and LogFilePath can
 * be changed later by any caller.
 */
using Lorrerex.DB.Helpers.Repository;
using System;

namespace Lorrerex.DB.DomainModelLayer.Databases
{
    public class Database : IDatabase
    {
        /// <summary>
        /// These are the prefixes that parameter names take in command text: ":" for Advantage, and
        /// "@" for OLE DB and SQL Server.
        /// </summary>
        public const string AdsParamSyntax = ":";
        public const string OledbParamSyntax = "@";
        public const string SqlParamSyntax = "@";

        public string ServerName { get; protected set; }

        public string DbName { get; protected set; }

        public RepositoryType RepoType { get; protected set; }

        public string Login { get; protected set; }

        public string Password { get; protected set; }

        public int DataPacket { get; protected set; }

        public string AuditFilePath { get; protected set; }

        public bool AuditOff { get; protected set; }

        public int TimeOut { get; protected set; }

        public string PromptDebugInfo { get; set; }


        public string LogFilePath { get; set; }


        public Database(string serverName, string database, string repoType, string loginId, string password,
            int timeout = -1, int dataPacket = -1, string promptDebugInfo = null,
            string logFilePath = null, string auditFilePath = null, bool auditOff = false, bool isRoot = false)
        {

            RepositoryType repot;

            // Parsing ignores case and accepts the alias names, so "sqlserver" and "FIVE" both
            // give MSSQL. Text that does not parse leaves repot at 0, which is
            // RepositoryType.UnKnown, and DbFactory.Get then returns null for it.
            Enum.TryParse(repoType, true, out repot);

            this.RepoType = repot;
            this.Login = loginId;
            this.Password = password;
            this.ServerName = serverName;

            this.DbName = database;

            this.AuditOff = auditOff;

            // A value of -1 or below falls back to a default: timeout -1 gives 180 and dataPacket
            // -1 gives 4096, while a value of 0 or 30 is kept as given.
            this.TimeOut = timeout > -1 ? timeout : 180;
            this.DataPacket = dataPacket > -1 ? dataPacket : 4096;
            this.PromptDebugInfo = promptDebugInfo;
            this.LogFilePath = logFilePath;
            this.AuditFilePath = auditFilePath;
        }

        public static Database Create(string serverName, string database, string repoType, string loginId, string password,
            int timeout = -1, int dataPacket = -1, string promptDebugInfo = null,
            string logFilePath = null, string auditFilePath = null, bool auditOff = false, bool isRoot = false)
        {
            return new Database(serverName, database, repoType, loginId, password, timeout, dataPacket, promptDebugInfo,
                                logFilePath, auditFilePath, auditOff, isRoot);
        }

    }
}
