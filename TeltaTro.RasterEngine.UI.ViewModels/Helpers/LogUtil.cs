// Writes the exceptions that the controls catch and go on from to the trace log.
using System;
using System.Diagnostics;

namespace TeltaTro.RasterEngine.UI.Helpers
{
    public static class LogUtil
    {
        public static void WriteLog(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }
    }
}
