/*
 * Answers linked-PTZ questions for a data source from its LinkedPtzInfoList and turns each entry
 * into a data source model by looking up its IP in the repository. When a linked camera's
 * controller allows it, a point is sent to that controller as a pair of polar angles. Angles above
 * π are first shifted into the range −π to π.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz
{
    public class LinkedPtzManager : SeManagerBase, ILinkedPtzManager
    {
        #region Constructors

        public LinkedPtzManager(ISecurityManager securityManager, IMessenger messenger = null)
            : base(securityManager, messenger)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// The result is null when the source has no link list. Otherwise there is one model per
        /// list entry, in the list's order.
        /// </summary>
        public async Task<IList<DataSourceModel>> GetLinkedDataSources(DataSourceModel dataSource)
        {
            IList<DataSourceModel> models = null;

            // Get all the DataSources linked with this one
            if (dataSource.LinkedPtzInfoList != null)
            {
                List<Task<DataSourceModel>> tasks = new List<Task<DataSourceModel>>();
                foreach (LinkedPtzInfoModel item in dataSource.LinkedPtzInfoList)
                {
                    tasks.Add(GetDataSourceModel(item));
                    // Task.WhenAll keeps results in the order the tasks were added, so model i
                    // matches list entry i.
                    models = (await Task.WhenAll(tasks)).ToList();
                }
            }

            return models;
        }

        /// <summary>
        /// A repository miss still produces a model: a placeholder built from the entry's IP and
        /// name, with a freshly generated ID, so that ID changes on every call.
        /// </summary>
        private async Task<DataSourceModel> GetDataSourceModel(LinkedPtzInfoModel item)
        {
            Dranetia.Serenity.Interfaces.ISerDataSource linkedDataSource = await Repository.DataSources.GetDataSourceByIpAsync(item.IP, false);
            if (linkedDataSource != null)
            {
                return new IxmeriaDataSourceModel(linkedDataSource);
            }
            else
            {
                return new DataSourceModel()
                {
                    DataSourceID = Guid.NewGuid().ToString(),
                    IPAddress = item.IP,
                    Name = item.Name
                };
            }
        }

        public bool IsLinked(DataSourceModel dataSource)
        {
            // Only the list's presence is tested, so an empty list still counts as linked.
            return dataSource.LinkedPtzInfoList != null;
        }

        public bool IsLinkedPtzAvailable(DataSourceModel dataSource)
        {
            // Is there any DataSource linked with this one?
            return dataSource.LinkedPtzInfoList != null;
        }

        public void SendLinkedPtzPoint(ISerPtzController serPtzController, double x, double y)
        {
            // No point is sent for a null controller or for one that reports it cannot take linked
            // points.
            if (serPtzController != null && serPtzController.CanSendLinkedPtzPoint)
            {
                double convertedX = TransformImmersiveToolkitAngleToOptera(x); //Immersive gives us a value between 0 and 2 PI rads instead of -PI to PI, so we need to convert back
                double convertedY = TransformImmersiveToolkitAngleToOptera(y);
                serPtzController.SendLinkedPtzPoint(new SerOpteraPtzPoint(new SerPolarPtzPoint(convertedX, convertedY)));
            }
        }

        /// <summary>
        /// Subtracts a full turn from any angle above π. For example, 3π/2 becomes −π/2 and 4
        /// becomes about −2.28, while π itself and smaller angles pass through unchanged.
        /// </summary>
        private double TransformImmersiveToolkitAngleToOptera(double angle)
        {
            if (angle > Math.PI)
            {
                return angle - (2 * Math.PI);
            }

            return angle;
        }
        #endregion
    }
}
