namespace MelleZo
{
    /// <summary>
    /// Transfers waiting in FCPControler, the one in progress included.
    /// </summary>
    class FCPInfo
    {
        private int toUpload;
        private int toDownload;

        public FCPInfo(int toUpload, int toDownload)
        {
            this.toUpload = toUpload;
            this.toDownload = toDownload;
        }

        public int numberFilesToUpload()
        {
            return toUpload;
        }

        public int numberFilesToDownload()
        {
            return toDownload;
        }
    }
}
