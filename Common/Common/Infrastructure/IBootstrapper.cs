namespace Dranetia.Phoenix.Common.Infrastructure
{
    /// <summary>
    /// Fills a program's container with its modules, one after another.
    /// </summary>
    public interface IBootstrapper
    {
        IBootstrapper RegisterModule<T>() where T : IModule, new();
    }
}
