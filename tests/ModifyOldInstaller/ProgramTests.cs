using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Dranetia.Phoenix.Tests.ModifyOldInstaller
{
    public class ProgramTests
    {
        private static string RunMain(params string[] args)
        {
            // Main is private and static, so it is reached through reflection.
            var main = typeof(global::ModifyOldInstaller.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The args array is passed as the single element, so Invoke hands it to Main whole
                // rather than as separate parameters.
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restored in finally, so a throwing Main still leaves later tests writing to the
                // real console.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Reads the program's own private field, so the test checks the file Main actually wrote.
        /// </summary>
        private static string LogFile() =>
            (string)typeof(global::ModifyOldInstaller.Program).GetField("_logFilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        [Fact]
        public void Main_WithOne_WritesTheModifyScriptRunsItAndCleansUp()
        {
            var output = RunMain("1");

            var line = output.Split('\n').Single(l => l.StartsWith("Path for vb script: "));
            var script = line.Substring("Path for vb script: ".Length).Trim();
            Assert.EndsWith(".vbs", script);
            // The script is written, run and deleted, so only its logged path is left.
            Assert.False(File.Exists(script));
            Assert.Contains(line.Trim(), File.ReadAllText(LogFile()));
        }

        [Fact]
        public void Main_WithZero_WritesTheRollbackScript()
        {
            Assert.Contains("Path for vb script: ", RunMain("0"));
        }

        [Fact]
        public void Main_WithoutAValidArgument_LogsWhyAndEnds()
        {
            Assert.StartsWith("Need one argument", RunMain());
            Assert.StartsWith("Invalid argument.", RunMain("2"));
            Assert.Contains("Invalid argument.", File.ReadAllText(LogFile()));
        }
    }
}
