using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Keeps track of objects that hold video resources, to release them when memory runs short.
    /// </summary>
    public interface IMemoryManager
    {
        Task CleanupAsync();

        string Register(object obj);

        bool Unregister(string registrationKey);
    }
}
