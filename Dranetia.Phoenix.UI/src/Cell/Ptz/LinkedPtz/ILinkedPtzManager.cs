/*
 * Finds and drives cameras linked for PTZ with a data source, and sends a point to a PTZ
 * controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz
{
    public interface ILinkedPtzManager
    {
        bool IsLinkedPtzAvailable(DataSourceModel dataSource);

        Task<IList<DataSourceModel>> GetLinkedDataSources(DataSourceModel dataSource);

        bool IsLinked(DataSourceModel dataSource);

        /// <summary>
        /// Sends the point as two doubles, x and y, to the given Serenity PTZ controller.
        /// </summary>
        void SendLinkedPtzPoint(ISerPtzController serPtzController, double x, double y);
    }
}
