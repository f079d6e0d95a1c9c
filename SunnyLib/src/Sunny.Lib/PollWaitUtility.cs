namespace Sunny.Lib
{
    using System;
    using System.Threading;
    using System.Diagnostics;

    /// <summary>
    /// 开线程等待，直到满足条件或超时.
    /// </summary>
    public class PollWaitUtility
    {
        /// <summary>
        /// 监测周期.
        /// </summary>
        private static readonly TimeSpan defaultRetryInterval = TimeSpan.FromSeconds(1);
        
        /// <summary>
        /// 默认等待时间.
        /// </summary>
        private static readonly TimeSpan defaultTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Calls the predicate repeatedly until it returns true or the timeout specified is reached.
        /// </summary>
        /// <param name="conditionDelegate">监测状况.</param>
        /// <returns>如果满足条件就返回真.</returns>
        public static bool PollWait(PollCondition conditionDelegate)
        {
            return PollWait(conditionDelegate, defaultRetryInterval);
        }

        /// <summary>
        /// Periodically poll the listener delegate until the listener delegate returns true or times out.
        /// </summary>
        /// <param name="conditionDelegate">监测状况.</param>
        /// <param name="retryInterval">等待周期.</param>
        /// <returns>如果满足条件就返回真.</returns>
        public static bool PollWait(PollCondition conditionDelegate, TimeSpan retryInterval)
        {
            return PollWait(conditionDelegate, retryInterval, defaultTimeout);
        }

        /// <summary>
        /// Periodically poll the listener delegate until the listener delegate 
        /// returns true or timeout occurs.
        /// </summary>
        /// <param name="conditionDelegate">监测状况.</param>
        /// <param name="retryInterval">等待周期.</param>
        /// <param name="timeout">等待的超时时间.</param>
        /// <returns>满足条件返回真.</returns>
        public static bool PollWait(PollCondition conditionDelegate, TimeSpan retryInterval, TimeSpan timeout)
        {
            // Checked only in debug builds; release builds accept an interval longer than the
            // timeout.
            Debug.Assert(retryInterval <= timeout, string.Format("Retry interval '{0}' is greater than timeout '{1}'", retryInterval, timeout));
            
            // FIRST TEST.
            if (conditionDelegate())
            {
                return true;
            }

            // Timing starts after the first check, so that check's duration is not counted against
            // the timeout.
            DateTime start = DateTime.Now;
            // Uses the local clock, so clock changes alter the wait. A zero timeout allows only
            // the first check.
            while (DateTime.Now.Subtract(start) < timeout)
            {
                // Blocks the calling thread. The last sleep can run past the timeout by up to one
                // interval; with 1s and 1min there are up to about 61 checks.
                Thread.Sleep(retryInterval);

                // Exceptions thrown by the condition propagate to the caller.
                if (conditionDelegate())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 等待条件.
        /// </summary>
        /// <returns>满足条件就返回真.</returns>
        public delegate bool PollCondition();
    }
}
