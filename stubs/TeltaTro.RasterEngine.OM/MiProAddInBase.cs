// Stand-in for the desktop GIS host's add-in base: the add-in's switches, held in memory.
namespace TeltaTro.RasterEngine.OM
{
    public abstract class MiProAddInBase
    {
        static MiProAddInBase()
        {
            PassiveSelectionEventHandlingEnabled = true;
        }

        /// <summary>
        /// Whether the tools follow the host's selection when the user comes back to them.
        /// </summary>
        public static bool PassiveSelectionEventHandlingEnabled { get; set; }
    }
}
