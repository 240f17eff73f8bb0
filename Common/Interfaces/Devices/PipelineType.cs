namespace Dranetia.Phoenix.Interfaces.Devices
{
    /// <summary>
    /// The rendering pipeline a camera's video needs (panoramic cameras are dewarped).
    /// </summary>
    public enum PipelineType
    {
        None,
        Evolution,
        Optera,
        Fisheye
    }
}
