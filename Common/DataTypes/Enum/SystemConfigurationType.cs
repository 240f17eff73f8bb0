namespace Dranetia.Phoenix.DataTypes.Enum
{
    /// <summary>
    /// What an entry of the workstation's systems list stands for.
    /// </summary>
    public enum SystemConfigurationType
    {
        Single,
        Msa,
        Local,
        WatchDog,
        // The client's other names for the same kinds.
        V5 = Single,
        MSA = Msa,
        LocalSystem = Local
    }
}
