using System.Drawing;

namespace MelleZo
{
    /// <summary>
    /// Keeps the texts and icon of the next MessageDialog, where the dialog reads them, and the
    /// answer it leaves: 1 OK or yes, 2 no, -1 closed with no answer.
    /// </summary>
    class MessageDialogManager
    {
        public static string Message { get; private set; }
        public static string Title { get; private set; }
        public static bool YesNo { get; private set; }
        public static Icon DialogIcon { get; private set; }
        public static int Result { get; set; }

        public MessageDialogManager(string message, string title, bool yesNo, Icon icon)
        {
            Message = message;
            Title = title;
            YesNo = yesNo;
            DialogIcon = icon;
            Result = -1;
        }

        public int GetResult()
        {
            return Result;
        }
    }
}
