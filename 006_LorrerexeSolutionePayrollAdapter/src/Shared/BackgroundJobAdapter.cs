/*
 * Reads and writes rows of the BackgroundJobs table that tracks queued work: an insert when a job
 * is queued, then updates that set its status along with a start time, completion time or error
 * text. Each write builds SQL with @ placeholders and swaps them for the connection's parameter
 * prefix. It then fills the shared per-thread parameter dictionary, runs the statement on the
 * connection's current transaction and turns any error text left on the connection into an
 * exception. The caller owns the connection and opens and closes it around these calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Shared
{
    public static class BackgroundJobAdapter
    {
        /// <summary>
        /// Shared by every method and cleared in each finally; each thread holds its own copy, so
        /// two threads calling these methods at once keep their parameters apart.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<string, object> param;

        public static DataTable GetBackgroundJobs(ref DbConnect dbconn)
        {
            // Returns every column of every row, newest EnqueuedAt first, read on the caller's
            // open connection and its current transaction.
            string sqlcmd = @"SELECT * FROM BackgroundJobs ORDER BY EnqueuedAt DESC";

            var dt = new DataTable();

            try
            {
                dbconn.FillTable(sqlcmd, dbconn.dbTrans, ref dt);

                // DbConnect reports failures through ErrMsg instead of throwing, so a non-blank
                // message is raised as an exception here.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public static bool Add(Guid id, string jobName, DateTime enqueuedAt, DbConnect dbconn)
        {
            bool IsBAdded = false;

            string sqlcmd = @"INSERT INTO BackgroundJobs (Id, JobName, Status, EnqueuedAt)
                        VALUES (@Id, @JobName, @Status, @EnqueuedAt)";

            // Every '@' in the statement is replaced, so with a prefix of ':' the placeholder @Id
            // becomes :Id. The dictionary keys below are built with the same prefix so the names
            // match.
            sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

            // A new row always starts with status Queued; the bool returned is whatever
            // ExecuteNonQuery reports for the insert.
            param = new Dictionary<string, object>
            {
                { $@"{dbconn.ParamSyntax}Id", id },
                { $@"{dbconn.ParamSyntax}JobName", jobName },
                { $@"{dbconn.ParamSyntax}Status", "Queued" },
                { $@"{dbconn.ParamSyntax}EnqueuedAt", enqueuedAt }
            };

            try
            {
                IsBAdded = dbconn.ExecuteNonQuery(sqlcmd, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return IsBAdded;
        }

        /// <summary>
        /// Sets whatever status text is given and always overwrites ErrorMessage, so calling it
        /// without a message clears an earlier one.
        /// </summary>
        public static bool UpdateStatus(Guid id, string status, DbConnect dbconn, string? errorMessage = null)
        {
            bool IsBAdded = false;

            string sqlcmd = @"UPDATE BackgroundJobs
                        SET Status = @Status,
                            ErrorMessage = @ErrorMessage
                        WHERE Id = @Id";

            sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

            // A null errorMessage is sent as DBNull.Value so the column is written as SQL NULL.
            param = new Dictionary<string, object>
            {
                { $@"{dbconn.ParamSyntax}Id", id },
                { $@"{dbconn.ParamSyntax}Status", status },
                { $@"{dbconn.ParamSyntax}ErrorMessage", (object)errorMessage ?? DBNull.Value }
            };

            try
            {
                IsBAdded = dbconn.ExecuteNonQuery(sqlcmd, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return IsBAdded;
        }

        /// <summary>
        /// Marks the row Running and stamps StartedAt with local time taken at this call, not with
        /// the in-memory job's own timestamp.
        /// </summary>
        public static bool UpdateStart(Guid id, DbConnect dbconn)
        {
            bool IsBAdded = false;

            string sqlcmd = @"UPDATE BackgroundJobs
                        SET Status = @Status,
                            StartedAt = @StartedAt
                        WHERE Id = @Id";

            sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { $@"{dbconn.ParamSyntax}Id", id },
                { $@"{dbconn.ParamSyntax}Status", "Running" },
                { $@"{dbconn.ParamSyntax}StartedAt", DateTime.Now }
            };

            try
            {
                IsBAdded = dbconn.ExecuteNonQuery(sqlcmd, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return IsBAdded;
        }

        /// <summary>
        /// Marks the row Completed and stamps CompletedAt with local time. Nothing checks the
        /// previous status, so it updates a row in any state.
        /// </summary>
        public static bool UpdateComplete(Guid id, DbConnect dbconn)
        {
            bool IsBAdded = false;

            string sqlcmd = @"UPDATE BackgroundJobs
                        SET Status = @Status,
                            CompletedAt = @CompletedAt
                        WHERE Id = @Id";

            sqlcmd = sqlcmd.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { $@"{dbconn.ParamSyntax}Id", id },
                { $@"{dbconn.ParamSyntax}Status", "Completed" },
                { $@"{dbconn.ParamSyntax}CompletedAt", DateTime.Now }
            };

            try
            {
                IsBAdded = dbconn.ExecuteNonQuery(sqlcmd, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return IsBAdded;
        }
    }
}
