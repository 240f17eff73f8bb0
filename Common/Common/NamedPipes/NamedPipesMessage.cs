namespace Dranetia.Phoenix.Common.NamedPipes
{
    /// <summary>
    /// A message exchanged over the named pipe with a companion tool; written as one JSON line.
    /// </summary>
    public abstract class NamedPipesMessage
    {
    }
}
