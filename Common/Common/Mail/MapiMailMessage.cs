using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Dranetia.Phoenix.Common.Mail
{
    /// <summary>
    /// An e-mail handed to the user's mail program to edit and send.
    /// </summary>
    public class MapiMailMessage
    {
        public MapiMailMessage(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }

        public string Subject { get; }

        public string Body { get; }

        public List<string> Recipients { get; } = new List<string>();

        /// <summary>
        /// Files to attach; a mailto: link can't carry them, so the user attaches them (their paths are added to the body).
        /// </summary>
        public List<string> Files { get; } = new List<string>();

        /// <summary>
        /// Opens the message in the default mail program (a mailto: link).
        /// </summary>
        public void ShowDialog(bool waitForExit)
        {
            string uri = "mailto:" + string.Join(";", Recipients.Select(Uri.EscapeDataString)) +
                "?subject=" + Uri.EscapeDataString(Subject ?? string.Empty) +
                "&body=" + Uri.EscapeDataString(string.Join(Environment.NewLine, new[] { Body ?? string.Empty }.Concat(Files)));
            using (Process process = Process.Start(uri))
            {
                if (waitForExit)
                {
                    process?.WaitForExit();
                }
            }
        }
    }
}
