using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// A memory manager that tracks nothing, for programs that hold few videos.
    /// </summary>
    public class NullMemoryManager : IMemoryManager
    {
        public Task CleanupAsync()
        {
            return Task.CompletedTask;
        }

        public string Register(object obj)
        {
            return string.Empty;
        }

        public bool Unregister(string registrationKey)
        {
            return false;
        }
    }
}
