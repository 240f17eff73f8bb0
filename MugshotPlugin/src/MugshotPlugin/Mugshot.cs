using System;

namespace MugshotPlugin
{
    /// <summary>
    /// One picture of the slideshow: its file, its caption and when it was taken.
    /// </summary>
    class Mugshot
    {
        public string FileName { get; set; }

        public string Description { get; set; }

        public DateTime? ImageTime { get; set; }
    }
}
