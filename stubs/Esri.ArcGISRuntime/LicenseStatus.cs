// Stand-in for Esri.ArcGISRuntime.LicenseStatus.
namespace Esri.ArcGISRuntime
{
    public enum LicenseStatus
    {
        Invalid,
        Expired,
        LoginRequired,
        Valid
    }
}
