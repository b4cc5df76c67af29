/*
 * Carries a failed download's messages to COM callers of DownloadFileCompleted.
 */
namespace AutoUpdateClient
{
    public class UpdCliErrorInfo : IUpdCliErrorInfo
    {
        public string errorMsg { get; set; }
        public string callStack { get; set; }
        public string innerErrorMsg { get; set; }
    }
}
