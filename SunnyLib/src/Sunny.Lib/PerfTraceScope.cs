namespace Sunny.Lib
{
    using System;

    /// <summary>
    /// 性能跟踪类.跟踪类调用一些方法的性能
    /// </summary>
    public class PerfTraceScope : IDisposable
    {
        /// <summary>
        /// 跟踪步骤.
        /// </summary>
        private string _step;

        /// <summary>
        /// 起点.
        /// </summary>
        private long _startPoint;

        /// <summary>
        /// 跟踪信息.
        /// </summary>
        private string _message;

        /// <summary>
        /// Initializes a new instance of the <see cref="PerfTraceScope" /> class.
        /// </summary>
        /// <param name="step">跟踪子包.</param>
        public PerfTraceScope(string step)
        {
            _step = step;
            // Latency is the difference of two PerfTracer readings, so wall-clock changes do not
            // affect L; for example, a start of 1200 and an end of 1450 give L:250.
            _startPoint = PerfTracer.GetElapsedMillisecond();
            // The start stamp is UTC, with colons between all date parts.
            _message = string.Format("{0}, st:{1:yyyy:MM:dd HH:mm:ss:fff}, ", _step, DateTime.UtcNow);
        }

        /// <summary>
        /// 释放资源.
        /// </summary>
        public void Dispose()
        {
            var endPoint = PerfTracer.GetElapsedMillisecond();
            var latency = endPoint - _startPoint;
            _message += string.Format("ed:{0:yyyy:MM:dd HH:mm:ss:fff}, L:{1}{2}", DateTime.UtcNow, latency, Environment.NewLine);

            // Nothing is traced unless Dispose runs. A second Dispose appends another end segment
            // and traces the message again.
            PerfTracer.TraceStep(_message);
        }
    }
}
