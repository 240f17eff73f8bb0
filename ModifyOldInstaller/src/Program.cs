/*
 * Runs one of two embedded VBScript resources through cscript, unless the OS is Windows 10 or
 * Server 2016. Main picks the script from the first argument ("1" modify, "0" rollback), and
 * ExtractAndExecuteVbScript writes it to a temp file, runs it hidden, waits for it and deletes it.
 * Every message goes to the console and to one shared log file.
 */
using System;
using System.Diagnostics;
using System.IO;
using WindowsVersion.Enums;

namespace ModifyOldInstaller
{
  public class Program
  {
    /// <summary>
    /// Set once per process, so all messages from one run append to the same file, which is named
    /// by a timestamp to the second.
    /// </summary>
    private static readonly string _logFilePath =
      Path.Combine(Path.GetTempPath(), $"VideoXpert_VxOpsCenter_ModifyOldInstaller_{DateTime.Now:yyyyMMddHHmmss}.log");

    private static void Main(string[] args)
    {
      try
      {
        if (WindowsVersion.Version.GetWindowsVersion() == WindowsOsVersion.WindowsServer2016 ||
            WindowsVersion.Version.GetWindowsVersion() == WindowsOsVersion.Windows10)
        {
          LogMessage(
            "We don't need to modify the old installers in Windows 10 and Windows 2016.");
          return;
        }

        if (args.Length < 1)
        {
          LogMessage(
            "Need one argument to indicate whether to modify the old installer or rollback the changes. 1 to modify and 0 to rollback.");
          return;
        }

        if (args[0] == "1")
          ExtractAndExecuteVbScript(Properties.Resources.ModifyOldInstaller);
        else if (args[0] == "0")
          ExtractAndExecuteVbScript(Properties.Resources.RollBackChangesToOldInstaller);
        else
          LogMessage(
            "Invalid argument. Please enter 1 to modify the old installer and 0 to rollback the changes made to the old installer");
      }
      catch (Exception e)
      {
        LogMessage(e.ToString());
      }
    }

    private static void ExtractAndExecuteVbScript(string vbScript)
    {
      try
      {
        // GetTempFileName creates an empty .tmp file, and only the renamed .vbs path is written,
        // which is why the finally block deletes both names.
        var filePath = Path.GetTempFileName().Replace(".tmp", ".vbs");
        File.WriteAllText(filePath, vbScript);
        LogMessage($"Path for vb script: {filePath}");

        if (!File.Exists(filePath)) LogMessage($"Can't find script in path {filePath}");

        var process = new Process();

        try
        {
          process.StartInfo.FileName = "cscript";
          // //B runs cscript in batch mode without prompts or error dialogs, and //Nologo
          // suppresses the banner; quoting keeps paths with spaces intact.
          process.StartInfo.Arguments = $"//B //Nologo \"{filePath}\"";
          process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
          process.Start();
          // Blocking here keeps the script file from being deleted while cscript is still running
          // it.
          process.WaitForExit();
        }
        catch (Exception e)
        {
          LogMessage($"Failed to run modify script. Error: {e}");
        }
        finally
        {
          process.Close();

          try
          {
            File.Delete(filePath);
            File.Delete(filePath.Replace(".vbs", ".tmp"));
          }
          catch
          {
          }
        }
      }
      catch (Exception e)
      {
        LogMessage(e.ToString());
      }
    }

    private static void LogMessage(string message)
    {
      Console.WriteLine(message);

      // Opens in append mode with a new writer for each message, creating the file on the first
      // write.
      using (var writer = new StreamWriter(_logFilePath, true))
      {
        writer.WriteLine(message);
      }
    }
  }
}
