/*
 * Per-thread latency tracing. Init starts a stopwatch and an empty text buffer for the current
 * thread. Each PerfTraceScope reads the elapsed milliseconds and appends one step line through
 * TraceStep. Flush stops the stopwatch and writes a summary plus the buffered steps through the
 * shared file logger. All state is thread-static, so a trace has to be started, stepped and
 * flushed on one thread.
 */
namespace Sunny.Lib
{
    using System;
    using System.Diagnostics;
    using System.Text;

    /// <summary>
    /// 性能跟踪类.
    /// </summary>
    public static class PerfTracer
    {
        /// <summary>
        /// 线程跟踪字符串构造器.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder _sb;

        /// <summary>
        /// 线程跟踪时间.
        /// </summary>
        [ThreadStatic]
        private static Stopwatch _stopwatch;

        /// <summary>
        /// 性能是否跟踪开关.
        /// </summary>
        [ThreadStatic]
        private static bool _inited;

        /// <summary>
        /// 阈值.
        /// </summary>
        [ThreadStatic]
        private static int _threshold;

        /// <summary>
        /// 采样百分比.
        /// </summary>
        [ThreadStatic]
        private static int _samplingPercentage;

        /// <summary>
        /// 跟踪标记.
        /// </summary>
        [ThreadStatic]
        private static string _tracerTag;

        /// <summary>
        /// 获取跟踪线程带有跟踪时间.
        /// </summary>
        /// <returns>跟踪线程带有跟踪时间.</returns>
        private static Stopwatch GetStopwatch()
        {
            // Thread-static fields start out null on every new thread, so the stopwatch is created
            // when first needed.
            if (_stopwatch == null)
            {
                _stopwatch = new Stopwatch();
            }

            return _stopwatch;
        }

        /// <summary>
        /// 获取带线程的字符串构造器.
        /// </summary>
        /// <returns>带线程的字符串构造器.</returns>
        public static StringBuilder GetStringBuilder()
        {
            // Created lazily for the same reason, because another thread's Init leaves this
            // thread's field null.
            if (_sb == null)
            {
                _sb = new StringBuilder();
            }

            return _sb;
        }

        /// <summary>
        /// 初始化性能跟踪.
        /// </summary>
        /// <param name="threshold">阈值.</param>
        /// <param name="tracerTag">跟踪标记.</param>
        public static void Init(int threshold, string tracerTag)
        {
            // Passes a sampling percentage of 0.
            Init(threshold, 0, tracerTag);
        }

        /// <summary>
        /// 初始化性能跟踪.
        /// </summary>
        /// <param name="threshold">阈值.</param>
        /// <param name="samplingPercentage">采样百分比.</param>
        /// <param name="tracerTag">跟踪标记.</param>
        public static void Init(int threshold, int samplingPercentage,string tracerTag)
        {
            // Replaces the buffer, so steps left over from an earlier session on this thread that
            // was never flushed are dropped.
            _sb = new StringBuilder();
            _stopwatch = Stopwatch.StartNew();
            _inited = true;
            _threshold = threshold;
            _tracerTag = tracerTag;
            _samplingPercentage = samplingPercentage;
        }

        /// <summary>
        /// 获取跟踪累计的毫秒数.
        /// </summary>
        /// <returns>跟踪累计的毫秒数.</returns>
        public static long GetElapsedMillisecond()
        {
            // Before Init, or after Flush, this returns 0, so any scope open at that time reports
            // a latency of 0.
            if (_inited)
            {
                return _stopwatch.ElapsedMilliseconds;
            }

            return 0;
        }

        /// <summary>
        /// 跟踪性能.
        /// </summary>
        /// <param name="stepMessage">一个跟踪步骤.</param>
        public static void TraceStep(string stepMessage)
        {
            // Steps are silently dropped while tracing is off.
            if (_inited)
            {
                GetStringBuilder().Append(stepMessage);
            }
        }

        /// <summary>
        /// 输出跟踪记录.
        /// </summary>
        /// <param name="apiName">服务接口名称.</param>
        /// <param name="trackingGuid">跟踪guid.</param>
        /// <param name="partnerName">合作方名称.</param>
        public static void Flush(string apiName, Guid trackingGuid, string partnerName)
        {
            var stopwatch = GetStopwatch();
            // Without Init, GetStopwatch gives a new stopwatch that never ran, so the reported
            // latency is 0.
            stopwatch.Stop();
            var latency = stopwatch.ElapsedMilliseconds;
            // Warning applies only when latency is strictly above the threshold. With a threshold
            // of 500, a latency of 500 gives Verbose and 501 gives Warning.
            var level = latency > _threshold ? TraceLevel.Warning : TraceLevel.Verbose;

            Trace(level, partnerName, apiName, latency, trackingGuid);

            // Only the switch is reset. The buffer is kept until the next Init replaces it.
            _inited = false;
        }

        /// <summary>
        /// 跟踪子方法.
        /// </summary>
        /// <param name="level">跟踪层次.</param>
        /// <param name="partnerName">合作方.</param>
        /// <param name="apiName">服务接口名称.</param>
        /// <param name="latency">延时.</param>
        /// <param name="trackingGuid">跟踪guid.</param>
        private static void Trace(TraceLevel level, string partnerName, string apiName, long latency, Guid trackingGuid)
        {
            // These settings change the static DefaultFileLogger that every other user shares. One
            // entry holds the level, tag, API, partner, latency and GUID, followed by all buffered
            // step lines.
            Logger.DefaultFileLogger.WithHeader = false;
            Logger.DefaultFileLogger.FilePath = @"D:\PerfTracer";
            Logger.DefaultFileLogger.LogInformation(string.Format("[{0}] {1}, api:{2}, partner:{3}, L:{4}, guid:{5}{6}{7}", level, _tracerTag, apiName, partnerName, latency, trackingGuid, Environment.NewLine, GetStringBuilder()));
        }
    }
}
