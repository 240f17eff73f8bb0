namespace Dranetia.Phoenix.Common.Serialization
{
    public interface IWorkstationDataRepository
    {
        /// <summary>
        /// The data last loaded, or null before the first Load.
        /// </summary>
        WorkstationData WorkstationData { get; }

        WorkstationData Load();

        void Save();
    }
}
