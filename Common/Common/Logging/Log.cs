using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Dranetia.Phoenix.Common.Logging
{
    /// <summary>
    /// The program's log: each line goes to the log file of the running program and to the trace.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Guards _writer, because Write and Stop may run on any thread.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// Null until the first line is written, and again after Stop.
        /// </summary>
        private static StreamWriter _writer;

        /// <summary>
        /// The log file: Logs\&lt;program&gt;.log under the local application data folder.
        /// </summary>
        public static string FilePath { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dranetia", "Logs",
            (Assembly.GetEntryAssembly()?.GetName().Name ?? "Phoenix") + ".log");

        public static void Debug(string message) => Write("DEBUG", message);

        /// <summary>
        /// A bad format or a missing argument throws FormatException to the caller before anything
        /// is logged; the same holds for every Format method.
        /// </summary>
        public static void DebugFormat(string format, params object[] args) => Write("DEBUG", string.Format(format, args));

        public static void DebugFormat2(string format, object arg0, object arg1) => Write("DEBUG", string.Format(format, arg0, arg1));

        public static void DebugFormat1(string format, object arg) => Write("DEBUG", string.Format(format, arg));

        public static void DebugFormat3(string format, object arg0, object arg1, object arg2) => Write("DEBUG", string.Format(format, arg0, arg1, arg2));

        // The forms below name the source file, member and line the line was written from.
        public static void Debug(string message, string file, string member, int line) => Write("DEBUG", At(message, file, member, line));

        public static void DebugFormat1(string format, object arg, string file, string member, int line) => Write("DEBUG", At(string.Format(format, arg), file, member, line));

        /// <summary>
        /// exception must not be null; its ToString is called directly.
        /// </summary>
        public static void DebugException(Exception exception, string file, string member, int line) => Write("DEBUG", At(exception.ToString(), file, member, line));

        public static void WarnException(string message, Exception exception, string file, string member, int line) => Write("WARN", At(message + " " + exception, file, member, line));

        /// <summary>
        /// Keeps only the file name. For example, @"C:\src\Pump.cs", "Run", 42 and "done" give
        /// "Pump.cs(42) Run: done".
        /// </summary>
        private static string At(string message, string file, string member, int line) => $"{Path.GetFileName(file)}({line}) {member}: {message}";

        public static void DebugException(Exception exception) => Write("DEBUG", exception.ToString());

        public static void DebugException(string message, Exception exception) => Write("DEBUG", message + " " + exception);

        /// <summary>
        /// Same as the (message, exception) form, with the arguments swapped.
        /// </summary>
        public static void DebugException(Exception exception, string message) => DebugException(message, exception);

        public static void Info(string message) => Write("INFO", message);

        public static void InfoFormat(string format, params object[] args) => Write("INFO", string.Format(format, args));

        public static void InfoException(Exception exception) => Write("INFO", exception.ToString());

        public static void InfoException(string message, Exception exception) => Write("INFO", message + " " + exception);

        public static void Warn(string message) => Write("WARN", message);

        public static void WarnFormat(string format, params object[] args) => Write("WARN", string.Format(format, args));

        public static void WarnFormat1(string format, object arg) => Write("WARN", string.Format(format, arg));

        public static void WarnException(Exception exception) => Write("WARN", exception.ToString());

        public static void WarnException(string message, Exception exception) => Write("WARN", message + " " + exception);

        public static void WarnException(Exception exception, string message) => WarnException(message, exception);

        public static void Error(string message) => Write("ERROR", message);

        public static void Error(string message, Exception exception) => Write("ERROR", message + " " + exception);

        /// <summary>
        /// Flushes and closes the log file; a later line opens it again.
        /// </summary>
        public static void Stop()
        {
            lock (Sync)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }

        private static void Write(string level, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            // The trace gets the line before the lock is taken, so it still has the line when the
            // file fails. Across threads, the trace order and the file order may differ.
            Trace.WriteLine(line);
            lock (Sync)
            {
                try
                {
                    // The file is opened lazily, on the first line and again after Stop. A failed
                    // open leaves the writer null, so the next line tries again.
                    if (_writer == null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                        // Append keeps earlier lines, FileShare.ReadWrite lets other processes
                        // open the file meanwhile, and AutoFlush hands each line to the file
                        // before the lock is released.
                        _writer = new StreamWriter(new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
                    }
                    _writer.WriteLine(line);
                }
                catch (IOException)
                {
                    // The trace still has the line when the file can't be written.
                }
            }
        }
    }
}
