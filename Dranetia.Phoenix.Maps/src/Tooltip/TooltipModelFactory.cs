/*
 * Chooses the tooltip content for a map marker. Data-source markers get a CameraTooltipModel, and
 * any other marker returns its related resource model itself. The camera model is returned at
 * once, showing the resource's own name and number. A background task then overwrites those from
 * the repository, adds a snapshot and clears the loading flag.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Extensions;
using System.ComponentModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Maps.ViewModels;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.Maps.Tooltip
{
    public class TooltipModelFactory
    {
        private readonly ISerRepository _repository;

        public TooltipModelFactory(ISerRepository repository)
        {
            _repository = repository;
        }

        public INotifyPropertyChanged Get(MapMarkerModel feature)
        {
            // A null feature or resource fails this test through the null-conditional chain and
            // falls through, so the method then returns null.
            if (feature?.RelatedResourceModel?.ResourceType == MapResourceType.DataSource)
            {
                return GetCameraCalloutViewModel(feature.RelatedResourceModel);
            }
            return feature?.RelatedResourceModel;
        }

        public INotifyPropertyChanged GetCameraCalloutViewModel(RelatedResourceModel relatedResourceModel)
        {
            var vm = new CameraTooltipModel
            {
                Name = relatedResourceModel.Name,
                Number = relatedResourceModel.Number ?? -1
            };
            // The model is returned before the fetch completes, and later property changes fill it
            // in.
            Task.Run(async () => await UpdateCameraTooltipModel(vm, relatedResourceModel.Id)).RunAsync();
            return vm;
        }

        private async Task UpdateCameraTooltipModel(CameraTooltipModel model, string id)
        {
            try
            {
                // Because of ConfigureAwait(false), the setters that follow may run off the UI
                // thread.
                var dataSource = await _repository.DataSources.GetDataSourceAsync(id, false).ConfigureAwait(false);
                if (dataSource == null)
                {
                    // When the data source is not found, only the name changes, and the snapshot
                    // stays null.
                    model.Name = PhoenixStrings.Unknown;
                    return;
                }

                model.Name = dataSource.Name;
                model.Number = dataSource.Number ?? -1;
                var bitmapSource = await dataSource.SnapShot(300).ConfigureAwait(false);
                model.Snapshot = bitmapSource;
            }
            finally
            {
                // This runs after success, after a missing data source and after an exception, so
                // the loading flag is always cleared. Exceptions still leave the task.
                model.IsSnapshotLoading = false;
            }
        }
    }
}
