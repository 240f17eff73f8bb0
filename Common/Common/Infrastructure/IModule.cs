using Unity;

namespace Dranetia.Phoenix.Common.Infrastructure
{
    /// <summary>
    /// A group of registrations a program adds to its container at start.
    /// </summary>
    public interface IModule
    {
        void RegisterTypes(IUnityContainer container);
    }
}
