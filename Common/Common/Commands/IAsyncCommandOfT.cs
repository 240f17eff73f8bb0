namespace Dranetia.Phoenix.Common.Commands
{
    /// <summary>
    /// An asynchronous command whose parameter is of type T.
    /// </summary>
    public interface IAsyncCommand<T> : IAsyncCommand
    {
    }
}
