using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.Services.PixelSearch
{
    /// <summary>
    /// One search of a data source's recordings for motion in chosen cells of a grid laid over the
    /// picture. The server answers with the motion clips of the range; each page of clips is handed
    /// to the page callback as it arrives. A cancelled search hands on no more pages.
    /// </summary>
    public class PixelSearchOperation
    {
        private readonly ISerDataSource _dataSource;
        private readonly int _columns;
        private readonly int _rows;
        private readonly DateTime _start;
        private readonly DateTime _end;
        private readonly IList<Int32Rect> _zones;
        private readonly Action<IEnumerable<ISerClip>> _onClipPageReceived;
        private readonly List<PixelSearchClip> _clips = new List<PixelSearchClip>();
        private bool _isCancelled;

        public PixelSearchOperation(ISerDataSource dataSource, int columns, int rows, DateTime start, DateTime end,
            IEnumerable<Int32Rect> zones, Action<IEnumerable<ISerClip>> onClipPageReceived)
        {
            _dataSource = dataSource;
            _columns = columns;
            _rows = rows;
            _start = start;
            _end = end;
            _zones = zones.ToList();
            _onClipPageReceived = onClipPageReceived;
        }

        public IReadOnlyList<PixelSearchClip> Clips => _clips;

        public OperationStatus Status { get; private set; } = OperationStatus.NotStarted;

        public async Task Search()
        {
            Status = OperationStatus.Running;
            try
            {
                var queryParams = new Dictionary<string, string>
                {
                    { "grid", $"{_columns}x{_rows}" },
                    { "zones", string.Join(";", _zones.Select(z => $"{z.X},{z.Y},{z.Width},{z.Height}")) }
                };
                IList<ISerClip> page = await _dataSource.GetClipsAsync(ClipType.Motion, _start.ToUniversalTime(), _end.ToUniversalTime(), queryParams);
                if (_isCancelled)
                {
                    Status = OperationStatus.Cancelled;
                    return;
                }

                if (page != null)
                {
                    _clips.AddRange(page.Select(c => new PixelSearchClip(c)));
                    _onClipPageReceived?.Invoke(page);
                }

                Status = OperationStatus.Completed;
            }
            catch
            {
                Status = OperationStatus.Failed;
                throw;
            }
        }

        public void Cancel()
        {
            _isCancelled = true;
            if (Status == OperationStatus.Running || Status == OperationStatus.NotStarted)
            {
                Status = OperationStatus.Cancelled;
            }
        }

        /// <summary>
        /// Forgets the results; the server keeps no search state for this client.
        /// </summary>
        public Task Delete()
        {
            _isCancelled = true;
            _clips.Clear();
            return Task.CompletedTask;
        }
    }
}
