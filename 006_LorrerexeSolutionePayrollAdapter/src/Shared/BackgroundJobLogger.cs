/*
 * Runs queued actions one at a time on a single background thread, recording each job both in
 * memory and in the BackgroundJobs table. Enqueue inserts the Queued row, then queues the job,
 * wakes the worker and registers it with the logger. The worker drains the queue in FIFO order,
 * moving each job to Running and then to Completed or Failed in both places.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Shared
{
    public class BackgroundJob
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string? ErrorMessage { get; set; }
        public DateTime EnqueuedAt { get; set; }
        public DateTime? StartedAt { get; set; }
        public DateTime? CompletedAt { get; set; }
        public Action Action { get; set; }
        public DbToken DbToken { get; set; }
    }

    public static class BackgroundJobLogger
    {
        private static readonly ConcurrentDictionary<Guid, BackgroundJob> _jobs = new();

        public static void Add(BackgroundJob job)
        {
            // TryAdd keeps the first job stored under an Id and ignores a later one with the same
            // Id.
            _jobs.TryAdd(job.Id, job);
        }

        public static IEnumerable<BackgroundJob> GetAll()
        {
            return _jobs.Values;
        }

        public static BackgroundJob Get(Guid id)
        {
            _jobs.TryGetValue(id, out var job);
            return job;
        }
    }
    public static class BackgroundTaskQueue
    {
        private static readonly ConcurrentQueue<BackgroundJob> _tasks = new();
        private static readonly AutoResetEvent _signal = new(false);
        private static readonly Thread _worker;

        /// <summary>
        /// The static constructor runs on first use of the class, so the worker exists before the
        /// first Enqueue body runs. As a background thread it does not keep the process alive.
        /// </summary>
        static BackgroundTaskQueue()
        {
            _worker = new Thread(ProcessQueue)
            {
                IsBackground = true,
                Name = "BackgroundTaskWorker"
            };
            _worker.Start();
        }

        public static void Enqueue(string jobName, DbToken dbToken, Action action)
        {
            DbConnect dbconn = new DbConnect();
            dbconn.OpenConnection(dbToken);

            var job = new BackgroundJob
            {
                Id = Guid.NewGuid(),
                Name = jobName,
                EnqueuedAt = DateTime.Now,
                Action = action,
                Status = "Queued",
                DbToken = dbToken
            };

            // The row is inserted before the job is queued so the worker's updates find it. If the
            // insert throws, the connection is still closed and the job is never queued.
            try
            {
                BackgroundJobAdapter.Add(job.Id, jobName, job.EnqueuedAt, dbconn);
            }
            finally
            {
                dbconn.CloseConnection();
            }

            _tasks.Enqueue(job);
            _signal.Set();
            // Registration comes after the signal, so Get may not yet find a job the worker has
            // already started.
            BackgroundJobLogger.Add(job);
        }

        private static void ProcessQueue()
        {
            var dbconn = new DbConnect();
            while (true)
            {
                if (_tasks.TryDequeue(out var job))
                {
                    dbconn.OpenConnection(job.DbToken);
                    try
                    {
                        BackgroundJobAdapter.UpdateStart(job.Id, dbconn);
                        job.Status = "Running";
                        job.StartedAt = DateTime.Now;
                        // A null Action is skipped, and the job is still marked Completed.
                        job.Action?.Invoke();

                        BackgroundJobAdapter.UpdateComplete(job.Id, dbconn);
                        job.Status = "Completed";
                        job.CompletedAt = DateTime.Now;
                    }
                    catch (Exception ex)
                    {
                        job.Status = "Failed";
                        job.ErrorMessage = ex.Message;
                        try
                        {
                            BackgroundJobAdapter.UpdateStatus(job.Id, "Failed", dbconn, ex.Message);
                        }
                        catch (Exception)
                        {
                            // The in-memory job still records the failure; the worker keeps running.
                        }
                    }
                }
                else
                {
                    // The queue is drained before waiting. A Set that arrives while a job runs
                    // leaves the event signaled, so this wait returns at once and no queued job is
                    // left waiting.
                    _signal.WaitOne();
                    dbconn?.CloseConnection();
                }
            }
        }
    }
}
