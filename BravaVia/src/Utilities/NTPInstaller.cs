/*
 * Works with an NTP installation under the Program Files folder used for 32-bit programs. It
 * checks whether that installation is present, launches a given installer, and turns the server
 * entries of its ntp.conf into one space-separated string.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using BravaVia.Utilities;

namespace BravaVia.Utilities
{
    public static class NTPInstaller
    {
        public static bool IsNTPAlreadyInstalled()
        {
            // On a 64-bit OS this is the x86 Program Files folder; the presence of
            // NTP\Uninstall.exe there is the only test made.
            string path = Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles);
            return File.Exists(Path.Combine(path, "NTP", "Uninstall.exe"));
        }

        public static void ExecuteInstaller(string path)
        {
            // A null or blank path returns silently without starting anything.
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            try
            {
                // Start errors are swallowed, so the caller gets no sign that the launch failed.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path));
            }
            catch
            {
            }
        }
        public static string ReadAndPrepareServerAddressFromMeinbergNTPToWTS()
        {
            string targetData = string.Empty;
            string envPath = Environment.GetFolderPath(Environment.Is64BitOperatingSystem
                ? Environment.SpecialFolder.ProgramFilesX86
                : Environment.SpecialFolder.ProgramFiles);
            envPath = Path.Combine(envPath, "NTP", "etc", "ntp.conf");
            // A missing config file yields an empty string.
            if (!File.Exists(envPath))
            {
                return targetData.Trim();
            }

            // For example, "server a.example iburst" and "server b.example" become " a.example,0x1
            // b.example,0x1", which is trimmed to "a.example,0x1 b.example,0x1". Lines are split
            // on single spaces, so a doubled space after "server" gives an empty host, and
            // indented lines are not matched.
            targetData = File.ReadAllLines(envPath)
                .Where(s => !s.StartsWith("#"))
                .Where(validLine => validLine.StartsWith("server"))
                .Select(validLine => validLine.Split(' '))
                .Where(splits => splits.Length >= 2)
                .Aggregate(targetData, (current, splits) => current + " " + splits[1] + ",0x1");


            return targetData.Trim();
        }
    }
}
