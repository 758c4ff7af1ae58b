/*
 * Buffers usage events in memory and moves them to the account service through two background
 * loops. One drains the queue every ten seconds into binary files, one file per local day. The
 * other uploads and then deletes finished files while the tray presenter reports a connection.
 * Callers use only the static AddActivtyToQueue and Stop, both of which work on the single
 * backgroundLogger instance whose constructor starts the loops. Today's file is never uploaded,
 * which keeps the uploader away from the file still being appended. Records are merged by
 * identical fields and parameters before sending.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using log4net;

using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Presenters;

using Ixritra.Id.Client.API;

namespace QualeRo.Utils
{
    internal class ActivityLogger
    {
        #region member variables

        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityLogger));

        /// <summary>
        /// The only instance. Its private constructor starts both loops, so they begin running as
        /// soon as this static field is initialised.
        /// </summary>
        internal static ActivityLogger backgroundLogger         = new ActivityLogger();

        /// <summary>
        /// The Windows session id of this process goes into every file name, so separate sessions
        /// on one machine write separate files. The upload search still matches files from all
        /// sessions.
        /// </summary>
        private static string SESSION_ID                        = Process.GetCurrentProcess().SessionId.ToString();

        /// <summary>
        /// Guards activityQueue between callers of EnqueueActivityLog on any thread and the
        /// draining loop.
        /// </summary>
        private static object activityQueueLock                 = new object();
        /// <summary>
        /// While connected, the upload loop waits an hour after each pass; otherwise it waits five
        /// minutes. The append loop waits ten seconds, so an event can sit in memory that long
        /// before reaching disk.
        /// </summary>
        private readonly TimeSpan fileUploadThreadPeriod        = TimeSpan.FromHours(1);
        private readonly TimeSpan fileAppendThreadPeriod        = TimeSpan.FromSeconds(10);
        private readonly TimeSpan fileUploadThreadNotSignedInPeriod = TimeSpan.FromMinutes(5);

        /// <summary>
        /// One-slot semaphore that serialises file access; SendLogFileAsync takes it with
        /// WaitAsync.
        /// </summary>
        private static SemaphoreSlim activityLogFileLock        = new SemaphoreSlim(1, 1);

        private const int maxParameterLength                    = 512;
        #endregion

        #region private methods

        /// <summary>
        /// The time of day is dropped, so all records for one date share a file: session 2 gives
        /// "activity-2-" plus the date as yyyy-MM-dd plus ".dat" in the settings directory.
        /// </summary>
        private string LogFilename(DateTime date)
        {
            return System.IO.Path.Combine(StoreHelpers.SettingsDir, String.Format("activity-{0}-{1}.dat", SESSION_ID, date.Date.ToString("yyyy-MM-dd")));
        }

        #endregion

        /// <summary>
        /// Tuple order is class, type, name, location, count, UTC enqueue time, parameters;
        /// WriteActivityLogToFile passes Item1 to Item7 in that order.
        /// </summary>
        private Queue<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>> activityQueue = new Queue<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>();

        /// <summary>
        /// Cancelling is only noticed when a loop re-checks its condition, which happens after the
        /// current sleep and pass have finished.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private ActivityLogger()
        {
            // write activities to log files
            // the activityQueue is amalgamated and written to different log files based upon date date
            var appendTask = Task.Factory.StartNew(() =>
            {
                while (!cancellationTokenSource.Token.IsCancellationRequested)
                {
                    try
                    {
                        // The sleep comes before the drain, so each pass writes everything queued
                        // over the previous ten seconds. An exception is logged and the loop
                        // carries on.
                        Thread.Sleep(fileAppendThreadPeriod);
                        var logData = DequeueActivityLog();
                        WriteActivityLogToFile(logData);
                    }
                    catch (Exception e)
                    {
                        log.Error("ActivityLogger::WriteToFile", e);
                    }
                }

            }, cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            // upload file contents to the server
            var uploadTask = Task.Factory.StartNew(async () =>
            {
                while (!cancellationTokenSource.Token.IsCancellationRequested)
                {
                    try
                    {
                        var app = QualeRoApplication.SystemTrayIconPresenter.Value;
                        // Uploads run only while the presenter exists and reports a connection,
                        // since the request carries Store.Instance.Token.
                        if (app != null && app.IsConnected)
                        {
                            var logfiles = Directory.GetFiles(StoreHelpers.SettingsDir, "activity-*.dat");
                            // Matches today's local-date file for any session. That file is
                            // skipped because the append loop may still be writing to it. Files
                            // from earlier days are all sent.
                            string pattern = $"activity-.*-{DateTime.Now.Date.ToString("yyyy-MM-dd")}\\.dat$";
                            foreach (var filename in logfiles)
                            {
                                if (!Regex.IsMatch(filename, pattern, RegexOptions.IgnoreCase))
                                {
                                    await SendLogFileAsync(filename);
                                }
                            }
                            // A file whose upload failed is left on disk and retried on the next
                            // pass an hour later.
                            Thread.Sleep(fileUploadThreadPeriod);
                        }
                        else
                        {
                            Thread.Sleep(fileUploadThreadNotSignedInPeriod);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error($"ActivityLogger::Upload", e);
                        Thread.Sleep(fileUploadThreadNotSignedInPeriod);
                    }
                }

            }, cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }


        /// <summary>
        /// Reads every record, merges and normalises them, then sends them. The file is deleted
        /// only when the service returns true. Failures after reading are swallowed, which leaves
        /// the file for the next pass. The semaphore is released in finally on every path.
        /// </summary>
        private async Task SendLogFileAsync(string filename)
        {
            await activityLogFileLock.WaitAsync();
            try
            {

                var originalContents = EfficientActivityLogFileFormat.ReadALMsFromFile(filename);
                var contents = originalContents;

                try
                {
                    // aggregate the records before sending them
                    contents = AggregateRecords(contents);
                    contents = PostProcessRecords(contents);

                    using (var client = XIDClientFactory.MakeClient())
                    {
                        var result = await client.LogActivityAsync(Store.Instance.Token, contents);
                        if (result)
                        {
                            File.Delete(filename);
                        }
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            finally
            {
                activityLogFileLock.Release();
            }
        }

        /// <summary>
        /// Example: three entries sharing a key with counts 1, 2 and 1 become one record with count
        /// 4. The first entry's object is kept and its Count is changed in place, so its timestamp
        /// represents the group. The result is in sorted key order.
        /// </summary>
        private List<ActivityLogMessage> AggregateRecords(List<ActivityLogMessage> inputList)
        {
            // Input is the list of activity entries in the log file at a given time
            // Output should be one record per unique combination of class, type, name, location and parameters
            // for all the entries for each combination the Count property of the record should be the sum of the Count of all the records.

            var dic = new SortedList<string, ActivityLogMessage>();
            foreach (var entry in inputList)
            {
                var key = MakeKey(entry);
                if (dic.ContainsKey(key))
                {
                    dic[key].Count += entry.Count;
                }
                else
                {
                    dic.Add(key, entry);
                }
            }

            var list = new List<ActivityLogMessage>(dic.Values);
            return list;
        }

        /// <summary>
        /// Runs after aggregation, so a key whose counts sum to 0 or less (for example 0 and -2) is
        /// still sent with a count of 1.
        /// </summary>
        private List<ActivityLogMessage> PostProcessRecords(List<ActivityLogMessage> inputList)
        {
            var outputList = new List<ActivityLogMessage>();
            foreach (var entry in inputList)
            {
                // ensure the Count field is appropriate
                if (entry.Count <= 0)
                {
                    entry.Count = 1;
                }

                outputList.Add(entry);
            }

            return outputList;
        }

        /// <summary>
        /// Parameters are sorted by key, so insertion order doesn't change the key. Example:
        /// Metric, Validate, System, empty location and Keys=A give
        /// "Metric-Validate-System--Keys:A".
        /// </summary>
        private string MakeKey(ActivityLogMessage msg)
        {
            var key = string.Format("{0}-{1}-{2}-{3}", msg.Class, msg.Type, msg.Name, msg.Location);
            foreach(var entry in msg.Parameters.OrderBy(x => x.Key))
            {
                key += string.Format("-{0}:{1}", entry.Key, entry.Value);
            }

            return key;
        }

        #region queue and process activity events

        private void EnqueueActivityLog(string eventClass, string type, string name, string location, int count, Dictionary<string, string> parameters)
        {
            lock (activityQueueLock)
            {
                // The timestamp is taken in UTC when the event is queued, not when it is written.
                activityQueue.Enqueue(Tuple.Create(eventClass, type, name, location, count, DateTime.UtcNow, parameters));
            }
        }

        /// <summary>
        /// Empties the whole queue under the lock and groups records by the local calendar date of
        /// each UTC stamp. Example: 23:30 UTC in a UTC+2 zone files under the next day. Dates come
        /// out ascending; an empty queue yields an empty list and nothing is written.
        /// </summary>
        private SortedList<DateTime, List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>> DequeueActivityLog()
        {
            var byDate = new SortedList<DateTime, List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>>();
            lock (activityQueueLock)
            {
                while (activityQueue.Count > 0)
                {
                    var record       = activityQueue.Dequeue();
                    var recordLocal  = record.Item6.ToLocalTime().Date;
                    if(!byDate.ContainsKey(recordLocal))
                    {
                        byDate.Add(recordLocal, new List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>());
                    }
                    byDate[recordLocal].Add(record);
                }
            }

            return byDate;
        }

        private void WriteActivityLogToFile(SortedList<DateTime, List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>> data)
        {
            try
            {
                activityLogFileLock.Wait();
                try
                {
                    foreach (var mapping in data)
                    {
                        var filename     = LogFilename(mapping.Key);

                        try
                        {
                            // OpenWrite creates a missing file but opens an existing one at offset
                            // zero without truncating, so the seek to the end is what makes this
                            // an append.
                            using (var fs = File.OpenWrite(filename))
                            {
                                fs.Seek(0, SeekOrigin.End);

                                foreach (var activityEntry in mapping.Value)
                                {
                                    EfficientActivityLogFileFormat.AddALMToFile(fs, activityEntry.Item1, activityEntry.Item2, activityEntry.Item3, activityEntry.Item4, activityEntry.Item5, activityEntry.Item6, activityEntry.Item7);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // probable causes are disk full and storage issues
                            // the simplest case to deal with is to remove the file that we were writing to since it's missing a bunch of records
                            if(File.Exists(filename))
                            {
                                File.Delete(filename);
                            }
                            // The failed date's records are lost, and the loop continues with the
                            // next date.
                            log.Error(String.Format("ActivityLogger::WriteActivityLogToFile - {0}", filename), e);
                        }
                    }
                }
                finally
                {
                    activityLogFileLock.Release();
                }
            }
            catch
            {
                // do nothing
            }
        }

        #endregion

        #region public methods

        private static string _n(string text) => text; // null function to provide auto extraction of texts

        /// <summary>
        /// Has no body; the loops are started by backgroundLogger's constructor.
        /// </summary>
        internal static void Start() { }

        /// <summary>
        /// The flush runs synchronously on the caller's thread. The upload loop stops only after
        /// its current sleep, which may last up to an hour.
        /// </summary>
        internal static void Stop()
        {
            // cancel the logger on the next sleep cycle
            backgroundLogger.cancellationTokenSource.Cancel();

            // write any records to file that might have already been queued before calling cancel
            backgroundLogger.WriteActivityLogToFile(backgroundLogger.DequeueActivityLog()); 
        }

        /// <summary>
        /// A null location becomes the application name. For that location (compared
        /// case-insensitively), ProductName and ProductVersion are added to the caller's own
        /// dictionary unless either key is already present. Example: an empty string from
        /// CompromisedKeys is not null, so no product parameters are added. Queueing errors are
        /// logged and not thrown.
        /// </summary>
        internal static void AddActivtyToQueue(string eventClass, string type, string name, string location = null,  int count = 1, Dictionary<string, string> parameters = null)
        {
            if (parameters == null)
                parameters = new Dictionary<string, string>();

            if (location == null)
                location = Constant.ApplicationName;

            if (string.Equals(location, Constant.ApplicationName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (!parameters.ContainsKey(_n("ProductName")) && !parameters.ContainsKey(_n("ProductVersion")))
                {
                    parameters.Add(_n("ProductName"), Constant.ApplicationName);
                    parameters.Add(_n("ProductVersion"), Constant.Version);
                }
            }

            try
            {
                backgroundLogger.EnqueueActivityLog(eventClass, type, name, location, count, parameters);
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(ActivityLogger)).Error(_n("AddActivtyToQueue"), e);
            }

        }

        #endregion
    }
}
