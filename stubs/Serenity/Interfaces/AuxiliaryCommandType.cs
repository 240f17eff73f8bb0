// Stand-in for the video management server's client SDK (Dranetia.Serenity): the kinds of auxiliary command.
namespace Dranetia.Serenity.Interfaces
{
    public enum AuxiliaryCommandType
    {
        Generic,
        AutoIR,
        IROff,
        IROn,
        WashProcedureOff,
        WashProcedureOn,
        WasherOff,
        WasherOn,
        WiperOff,
        WiperOn
    }
}
