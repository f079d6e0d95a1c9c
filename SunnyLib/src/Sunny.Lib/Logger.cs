/*
 * Shared static file and Windows logger instances for process-wide use.
 */
namespace Sunny.Lib
{
    public class Logger
    {
        public static FileLogger DefaultFileLogger = new FileLogger();

        public static WindowsLogger DefaultWindowsLogger = new WindowsLogger();
    }
}
