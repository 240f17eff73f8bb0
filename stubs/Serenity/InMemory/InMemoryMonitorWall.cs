// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor wall of an in-memory system as one session's user sees it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.InMemory
{
    public class InMemoryMonitorWall : ISerMonitorWall
    {
        private readonly SerMonitorWall _record;
        private readonly InMemorySystem _system;
        private readonly SerUser _user;
        private readonly SerSystemData _data;
        private readonly string _workstationId;

        internal InMemoryMonitorWall(SerMonitorWall record, InMemorySystem system, SerSystemData data, SerUser user, string workstationId)
        {
            _workstationId = workstationId;
            _record = record;
            _system = system;
            _data = data;
            _user = user;
        }

        public string Id => _record.Id;
        public string Name => _record.Name;

        public IReadOnlyList<SerMonitorPosition> Positions
        {
            get { lock (_record) { return _record.Positions.ToList(); } }
        }

        public IReadOnlyList<SerMonitorCellSelection> Selections
        {
            get { lock (_record) { return _record.Selections.ToList(); } }
        }

        /// <summary>
        /// The monitors at the wall's positions, in position order.
        /// </summary>
        public async Task<IList<ISerMonitor>> GetMonitorsAsync()
        {
            var monitors = await _system.GetMonitorsAsync();
            return Positions.Select(p => monitors.FirstOrDefault(m => m.Id == p.MonitorId)).Where(m => m != null).ToList();
        }

        /// <summary>
        /// Every client hears of the change through a "system/monitorwallselections_modified" event.
        /// </summary>
        public Task<bool> SaveMonitorCellSelectionAsync(int? monitorIndex, int? cellIndex, string inputMode)
        {
            List<SerMonitorCellSelection> original;
            lock (_record)
            {
                if (monitorIndex.HasValue && (monitorIndex < 1 || monitorIndex > _record.Positions.Count))
                {
                    return Task.FromResult(false);
                }
                original = _record.Selections.ToList();
                _record.Selections.RemoveAll(s => s.Username == _user.UPN);
                if (monitorIndex.HasValue && cellIndex.HasValue)
                {
                    _record.Selections.Add(new SerMonitorCellSelection
                    {
                        MonitorIndex = monitorIndex.Value,
                        CellIndex = cellIndex.Value,
                        Username = _user.UPN,
                        InputMode = inputMode,
                        LastModifiedTime = DateTime.UtcNow
                    });
                }
                AddModifiedEvent(original, _record.Selections.ToList());
            }
            return Task.FromResult(true);
        }

        private void AddModifiedEvent(List<SerMonitorCellSelection> original, List<SerMonitorCellSelection> changed)
        {
            _data.AddChangeEvent("system/monitorwallselections_modified", new Dictionary<string, object>
            {
                { "MonitorWallId", _record.Id },
                { "ModOriginal", new SerMonitorWallChanges { Selections = original } },
                { "ModChanges", new SerMonitorWallChanges { Selections = changed } }
            }, _user, _workstationId);
        }
    }
}
