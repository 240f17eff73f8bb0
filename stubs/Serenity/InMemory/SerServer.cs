// Stand-in for the video management server's client SDK (Dranetia.Serenity): the in-memory systems that the stand-in answers for, read from serenity-system.json beside the assembly or given by a test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;

namespace Dranetia.Serenity.InMemory
{
    public static class SerServer
    {
        public const string DATA_FILE_NAME = "serenity-system.json";

        private static readonly object _lock = new object();
        private static List<SerSystemData> _systems;

        /// <summary>
        /// The systems held; read from the data file beside this assembly on first use.
        /// </summary>
        public static IList<SerSystemData> Systems
        {
            get
            {
                lock (_lock)
                {
                    if (_systems == null)
                    {
                        var path = Path.Combine(Path.GetDirectoryName(typeof(SerServer).Assembly.Location) ?? ".", DATA_FILE_NAME);
                        _systems = File.Exists(path) ? Parse(File.ReadAllText(path)) : new List<SerSystemData>();
                    }
                    return _systems;
                }
            }
        }

        /// <summary>
        /// Replaces the systems held with those of the given JSON (an array of systems).
        /// </summary>
        public static void Load(string json)
        {
            lock (_lock)
            {
                _systems = Parse(json);
            }
        }

        public static SerSystemData Find(string address, int port)
        {
            return Systems.FirstOrDefault(s => s.Port == port && SameHost(s.Host, address));
        }

        private static List<SerSystemData> Parse(string json)
        {
            return JsonConvert.DeserializeObject<List<SerSystemData>>(json) ?? new List<SerSystemData>();
        }

        private static bool SameHost(string held, string asked)
        {
            if (string.Equals(held, asked, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return IsLoopback(held) && IsLoopback(asked);
        }

        private static bool IsLoopback(string host)
        {
            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
                   (IPAddress.TryParse(host ?? string.Empty, out var ip) && IPAddress.IsLoopback(ip));
        }
    }
}
