/*
 * Wraps one outcome that FCPControler reports in an object whose only content is its Type, which
 * listeners such as RemoveDialog switch on to choose their reaction.
 */
namespace MelleZo
{
    /// <summary>
    /// What FCPControler reports after each operation it has run.
    /// </summary>
    public class FCPEvent
    {
        /// <summary>
        /// Most operations come as an OK and error pair. et_PortDisconnected and et_Aborted have no
        /// pair, and RemoveDialog closes itself on et_PortDisconnected.
        /// </summary>
        public enum EventType
        {
            et_PortOpened,
            et_PortOpenError,
            et_PortDisconnected,
            et_StartFCPOK,
            et_StartFCPError,
            et_StopFCPOK,
            et_StopFCPError,
            et_GetDeviceInfoOK,
            et_GetDeviceInfoErr,
            et_GetFileListOK,
            et_GetFileListError,
            et_UploadFileOK,
            et_UploadFileError,
            et_DownloadFileOK,
            et_DownloadFileError,
            et_DeleteFileOK,
            et_DeleteFileError,
            et_ChangeFileOK,
            et_ChangeFileError,
            et_Aborted
        }

        public FCPEvent(EventType type)
        {
            Type = type;
        }

        /// <summary>
        /// Set once in the constructor, and the private setter keeps listeners from changing it.
        /// </summary>
        public EventType Type { get; private set; }
    }
}
