/*
 * A tool's results, shown as lines of a name and its value in a fly-out grid. The lines are read
 * afresh each time the view asks for them; a failure to read them gives one line with its message.
 */
using System;
using System.Collections.Generic;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Analysis
{
    public class OutputMessageGridWindowVM : BaseVm
    {
        private readonly Func<IList<KeyValuePair<string, string>>> _readMessages;

        public OutputMessageGridWindowVM(Func<IList<KeyValuePair<string, string>>> readMessages)
        {
            _readMessages = readMessages;
        }

        public IList<KeyValuePair<string, string>> Messages
        {
            get
            {
                try
                {
                    return _readMessages();
                }
                catch (Exception e)
                {
                    LogUtil.WriteLog(e);
                    return new[] { new KeyValuePair<string, string>(Strings.OutputMessage_Error, e.Message) };
                }
            }
        }
    }
}
