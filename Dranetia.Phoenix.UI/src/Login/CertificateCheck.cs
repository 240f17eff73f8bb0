/*
 * Carries mutable flags for whether to warn and whether a warning has happened, plus an attached
 * system model.
 */
namespace Dranetia.Phoenix.UI.Login
{
    internal class CertificateCheck
    {
        public CertificateCheck(bool shouldWarn)
        {
            ShouldWarn = shouldWarn;
        }

        public bool ShouldWarn { get; set; }

        public bool HasWarned { get; set; }

        public Common.Model.SystemModel SystemModel { get; set; }
    }
}
