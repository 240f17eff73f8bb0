/*
 * Window manager contract extended with an asynchronous application start.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Services.WindowManager
{
    internal interface IGlobalWindowManager : IWindowManager
    {
        Task StartApplicationAsync();
    }
}
