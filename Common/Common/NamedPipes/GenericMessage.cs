namespace Dranetia.Phoenix.Common.NamedPipes
{
    /// <summary>
    /// Any message the companion tool sends: its text as it came.
    /// </summary>
    public class GenericMessage : NamedPipesMessage
    {
        public string Text { get; set; }
    }
}
