// The host's utility calls under the UI's object-model namespace: the same class as
// TeltaTro.RasterEngine.OM.MiMapBasicUtility (the host stand-in), whose static members it passes on.
namespace TeltaTro.RasterEngine.UI.OM
{
    public class MiMapBasicUtility : TeltaTro.RasterEngine.OM.MiMapBasicUtility
    {
        private MiMapBasicUtility()
        {
        }
    }
}
