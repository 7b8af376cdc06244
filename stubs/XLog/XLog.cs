// Stand-in for the XLog logging library: named loggers under one LogManager with a minimum level
// (Info unless set); each enabled call writes one line to standard output.
using System;
using System.Linq;

namespace XLog
{
    public enum LogLevel
    {
        Trace,
        Info,
        Error
    }

    public class LogManager
    {
        public static LogManager Default { get; } = new LogManager();

        public LogLevel MinLevel { get; set; } = LogLevel.Info;

        public Logger GetLogger(string name)
        {
            return new Logger(this, name);
        }
    }

    public class Logger
    {
        private readonly LogManager _manager;
        private readonly string _name;

        internal Logger(LogManager manager, string name)
        {
            _manager = manager;
            _name = name;
        }

        public bool IsEnabled(LogLevel level)
        {
            return level >= _manager.MinLevel;
        }

        public void Trace(string message) => Write(LogLevel.Trace, null, message, null);
        public void Trace(string group, string message) => Write(LogLevel.Trace, group, message, null);
        public void Info(string message) => Write(LogLevel.Info, null, message, null);
        public void Info(string group, string message) => Write(LogLevel.Info, group, message, null);
        public void Error(string group, string message) => Write(LogLevel.Error, group, message, null);
        public void Error(string message, Exception exception) => Write(LogLevel.Error, null, message, exception);

        private void Write(LogLevel level, string group, string message, Exception exception)
        {
            if (!IsEnabled(level))
                return;

            var parts = new[] { level.ToString().ToUpperInvariant(), _name, group == null ? null : $"[{group}]", message, exception?.ToString() };
            Console.WriteLine(string.Join(" ", parts.Where(part => part != null)));
        }
    }
}
