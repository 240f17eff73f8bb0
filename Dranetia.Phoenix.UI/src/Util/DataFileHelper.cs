/*
 * Writes and reads whole text files, logging some failures instead of letting them escape.
 */
using System.IO;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Util
{
    public static class DataFileHelper
    {
        public static void WriteDataToFile(string data, string filePath)
        {
            var maxAttempts = 3;
            var attempts = 0;

            while (true)
            {
                try
                {
                    File.WriteAllText(filePath, data);
                    break;
                }
                catch (IOException ex)
                {
                    // Only IOException is retried, immediately and with no delay; two failures
                    // followed by a success still write the file, while a third failure is logged
                    // and dropped.
                    attempts++;
                    if (attempts >= maxAttempts)
                    {
                        Log.DebugException(ex);
                        break;
                    }
                }
            }
        }

        public static string ReadDataFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                // A missing file and a failed read both return null, so callers cannot tell them
                // apart.
                return null;
            }

            try
            {
                return File.ReadAllText(filePath);
            }
            catch (System.Exception ex)
            {
                Log.DebugException(ex);
                return null;
            }
        }
    }
}
