/*
 * Buffers analytics entries in memory, appends them to one file per session and UTC day, and
 * uploads each finished day's file once a user is logged in. The singleton's constructor starts
 * two long-running loops. Dequeue wakes every five seconds, drains the queue under objLock and
 * appends the items by date. Process runs hourly and uploads every data file except today's,
 * merging duplicate messages first, and deletes a file only after a successful send.
 * writeSemaphore lets only one of writing and uploading touch the files at a time, so a file is
 * never read or deleted while it is being appended. VolatileCookieStore hands one domain's cookies
 * to the API client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using log4net;
using Store = QualeRo.Settings.Store;

internal sealed class AnalyticsReporter
{
    private readonly TimeSpan ProcessTimeout = TimeSpan.FromHours(1);
    private readonly TimeSpan DequeueTimeout = TimeSpan.FromSeconds(5);
    private Queue<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>> queue = new Queue<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>();
    private CancellationTokenSource token = new CancellationTokenSource();

    /// <summary>
    /// Both loops start as soon as the singleton is built. They check the token only between
    /// iterations, so cancellation takes effect after the current sleep ends.
    /// </summary>
    private AnalyticsReporter()
    {
        Task.Factory.StartNew(Dequeue, token.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        Task.Factory.StartNew(Process, token.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    private static readonly ILog log = LogManager.GetLogger(typeof(AnalyticsReporter));

    internal static AnalyticsReporter Instance = new AnalyticsReporter();
    private static string SessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();
    private static object objLock = new object();
    private static readonly SemaphoreSlim writeSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Generate Pathname from Datetime.UTC, rolled over daily.
    /// </summary>
    /// <returns>Data Filename</returns>
    private string GenerateFilename(DateTime item)
    {
        // Safe to call .Date, because items in Queue are time converted to UTC.
        return Path.Combine(AppDataPaths.GetDataFolder(), string.Format(StringTable.Get(-270941072), SessionId, item.Date.ToString(StringTable.Get(-270941099))));
    }

    /// <summary>
    /// Holds writeSemaphore for the whole read, send and delete, so Dequeue cannot append to the
    /// file in the middle. If the send returns false or anything throws, the file stays on disk and
    /// the next hourly sweep retries it.
    /// </summary>
    private async Task ProcessEntry(string filename)
    {
        // Parallel Lock because this method Processes all new files.
        await writeSemaphore.WaitAsync();
        try
        {
            // Read the File in.
            var activityLog = CacheFile.ReadFile(filename);
            try
            {
                activityLog = Deduplicate(activityLog);
                using (LockHandle apiClient = ClientFactory.Create())
                {
                    bool result = await apiClient.SendActivityLogsAsync(Store.Instance.Token, activityLog);
                    if (result) // Assumption could be safe, because next sweep any remaining lines are pulled in.
                    {
                        File.Delete(filename);
                    }
                }
            }
            catch
            {
                //Ignore and prepare to Accept New Log File Next Sweep
            }
        }
        finally
        {
            writeSemaphore.Release();
        }
    }

    /// <summary>
    /// Reduces the Count of Unique lines.
    /// 
    /// Reduces the Network Throughput.
    /// </summary>
    /// <param name="activityMessages">Messages to compress those with the same value</param>
    /// <returns>Messages de-duplicated</returns>
    List<Ixritra.Id.Client.API.ActivityLogMessage> Deduplicate(List<Ixritra.Id.Client.API.ActivityLogMessage> activityMessages)
    {
        // Keys are compared by their sorted order, so the result is ordered by key and not by
        // arrival order.
        SortedList<string, Ixritra.Id.Client.API.ActivityLogMessage> distinct = new SortedList<string, Ixritra.Id.Client.API.ActivityLogMessage>();
        foreach (var item in activityMessages)
        {
            var key = GetKey(item);
            // The first message seen for a key is kept and its Count is changed in place. For
            // example, three messages with the same key and counts 1, 2 and 3 become the first
            // message with Count 6.
            if (distinct.ContainsKey(key))
                distinct[key].Count += item.Count;
            else
                distinct.Add(key, item);
        }
        return new List<Ixritra.Id.Client.API.ActivityLogMessage>(distinct.Values);
    }

    /// <summary>
    /// Creates an Index for given ActivityLogMessage.
    /// 
    /// Excludes Fields used for UTC/Count in Key Generation.
    /// </summary>
    /// <param name="item">Item to Get Key of.</param>
    /// <returns>Key for Index.</returns>
    private string GetKey(Ixritra.Id.Client.API.ActivityLogMessage item)
    {
        // Count and the timestamp are left out of the key, so entries that differ only in those
        // fields merge.
        var key = string.Format(StringTable.Get(-270941148),
                                item.Class, item.Type, item.Name, item.Location);
        // Parameters are appended in the order they are enumerated, so the same pairs in a
        // different order give a different key.
        foreach (var parameter in item.Parameters)
        {
            key += string.Format(StringTable.Get(-270941134),
                                  parameter.Key, parameter.Value);
        }
        return key;
    }

    private void Enqueue(string method, string exceptionString, string url, string query, int duration, Dictionary<string, string> machine)
    {
        // The timestamp is taken in UTC at enqueue time, which is what makes the later .Date
        // grouping and daily file names consistent.
        lock (objLock)
            queue.Enqueue(Tuple.Create(method, exceptionString, url, query, duration, DateTime.UtcNow, machine));
    }

    private SortedList<DateTime, List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>> GroupByDate()
    {
        var groupings = new SortedList<DateTime, List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>>();

        lock (objLock)
        {
            // The whole queue is drained while the lock is held. Enqueue blocks meanwhile, and
            // drained items are not put back if the write fails later.
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();

                // Items are grouped by UTC calendar day. For example, entries at 23:59 and 00:01
                // UTC fall into two groups and go to two files.
                var date = item.Item6.Date;
                if (!groupings.ContainsKey(date))
                    groupings.Add(date, new List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>());

                groupings[date].Add(item);
            }
        }

        return groupings;
    }

    /// <summary>
    /// Single Threaded and locked usage of the data files.
    /// </summary>
    /// <param name="groupings"></param>
    private void WriteGroupings(SortedList<DateTime, List<Tuple<string, string, string, string, int, DateTime, Dictionary<string, string>>>> groupings)
    {
        try
        {
            writeSemaphore.Wait();

            foreach (var grouping in groupings)
            {
                var filename = GenerateFilename(grouping.Key);
                try
                {
                    // OpenWrite creates the file or opens it without truncating. The seek to the
                    // end makes each write an append.
                    using (FileStream fs = File.OpenWrite(filename))
                    {
                        fs.Seek(0, SeekOrigin.End);
                        foreach (var item in grouping.Value)
                            CacheFile.WriteLine(fs, item.Item1, item.Item2, item.Item3, item.Item4, item.Item5, item.Item6, item.Item7);
                    }
                }
                catch (Exception ex)
                {
                    // A failure also discards this group's items, because they were already
                    // removed from the queue.
                    if (File.Exists(filename)) // If the Item is not added, the entire file is lost.
                        File.Delete(filename);

                    log.Error(string.Format(StringTable.Get(-270941181), filename), ex);
                }
            }
        }
        catch
        {
            // Ignore and Prepare to Accept Newer information next Sweep.
        }
        finally
        {
            writeSemaphore.Release();
        }
    }

    internal static void Warmup()
    {
    }

    internal static void Shutdown()
    {
        // Only signals cancellation. Neither loop is awaited, and Process may stay asleep for up
        // to ProcessTimeout before it notices.
        Instance.token.Cancel();
    }

    internal static void TryEnqueue(string method, string exceptionString, string url, string query, int duration, Dictionary<string, string> machine)
    {
        try
        {
            // Any failure is logged and swallowed, so reporting never throws into the caller.
            Instance.Enqueue(method, exceptionString, url, query, duration, machine);
        }
        catch (Exception ex)
        {
            LogManager.GetLogger(typeof(AnalyticsReporter)).Error(StringTable.Get(-270940932), ex);
        }
    }

    private void Dequeue()
    {
        while (!token.Token.IsCancellationRequested)
        {
            try
            {
                Thread.Sleep(DequeueTimeout);

                // An empty queue yields no groupings, so the semaphore is taken and released
                // without any file access.
                WriteGroupings(GroupByDate());
            }
            catch (Exception ex)
            {
                log.Error(StringTable.Get(-270940972), ex);
            }
        }
    }

    private async Task Process()
    {
        while (!token.Token.IsCancellationRequested)
        {
            try // Ignore all globally.
            {
                SessionState session = Services.Current2.GetSessionState();
                // With no logged-in session, nothing is uploaded, and the check repeats every
                // DequeueTimeout rather than every hour.
                if (session == null || !session.IsLoggedIn())
                {
                    Thread.Sleep(DequeueTimeout);
                    continue;
                }

                string filenamePattern = StringTable.Get(-270940247);
                // Builds a pattern from today's UTC date. Paths that match it are skipped because
                // Dequeue may still be appending to them.
                string converterString = string.Format(StringTable.Get(-270940284), DateTime.UtcNow.Date);
                var enumerable = Directory.GetFiles(AppDataPaths.GetDataFolder(), filenamePattern);
                foreach (var item in enumerable)
                {
                    // Ignore Current File.
                    if (!Regex.IsMatch(item, converterString, RegexOptions.IgnoreCase))
                        await ProcessEntry(item);
                }

                Thread.Sleep(ProcessTimeout); // Sleep before Continuing
            }
            catch (Exception ex)
            {
                log.Error(StringTable.Get(-270940259), ex);
            }
        }
    }
}

internal sealed class VolatileCookieStore : IAuthenticationCookieStore
{
    private string domain;

    public VolatileCookieStore(string domain)
    {
        this.domain = domain;
    }

    public async Task GetCookiesAsync(bool includeHttpOnly, CookieContainer cookieContainer)
    {
        // Copies the cookies stored for the domain given at construction into the container,
        // passing includeHttpOnly through unchanged.
        await CookieTransfer.CopyDomainCookiesAsync(domain, includeHttpOnly, cookieContainer);
    }
}
