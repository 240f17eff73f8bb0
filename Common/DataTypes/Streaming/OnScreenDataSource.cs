namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// A data source shown in a cell, by id and camera number.
    /// </summary>
    public class OnScreenDataSource
    {
        public OnScreenDataSource(string id, string number)
        {
            ID = id;
            Number = number;
        }

        public string ID { get; }

        public string Number { get; }
    }
}
