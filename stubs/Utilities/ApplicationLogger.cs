// Stand-in for the Utilities library: the application's log file.
using System;
using System.IO;

namespace Utilities
{
    public enum LogLevel
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Information = 3,
        Debug = 4,
        All = 5
    }

    /// <summary>
    /// Журнал приложения
    /// </summary>
    public interface ISimpleLogger
    {
        void Log(string contents);
        void Log(Exception contents);
        void Warning(string contents);
        void Error(string contents);
        void Information(string contents);
        void Debug(string contents);
    }

    /// <summary>
    /// Запись журнала приложения в файл
    /// </summary>
    public static class ApplicationLogger
    {
        private static readonly object sync = new object();
        private static LogLevel level = LogLevel.All;
        private static string filePath;

        public static void Initialize(LogLevel logLevel, string logFilePath)
        {
            level = logLevel;
            filePath = logFilePath;
        }

        public static void Log(string contents)
        {
            Write(LogLevel.Information, contents);
        }

        public static void Log(Exception contents)
        {
            Write(LogLevel.Error, contents.ToString());
        }

        public static void Warning(string contents)
        {
            Write(LogLevel.Warning, contents);
        }

        public static void Error(string contents)
        {
            Write(LogLevel.Error, contents);
        }

        public static void Information(string contents)
        {
            Write(LogLevel.Information, contents);
        }

        public static void Debug(string contents)
        {
            Write(LogLevel.Debug, contents);
        }

        private static void Write(LogLevel messageLevel, string contents)
        {
            if (filePath == null || messageLevel > level)
            {
                return;
            }
            lock (sync)
            {
                File.AppendAllText(filePath, String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}{3}", DateTime.Now, messageLevel, contents, Environment.NewLine));
            }
        }
    }
}
