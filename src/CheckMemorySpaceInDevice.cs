namespace MelleZo
{
    /// <summary>
    /// The reader's free memory, from the figures FCPControler read with the last file list.
    /// </summary>
    class CheckMemorySpaceInDevice
    {
        private static CheckMemorySpaceInDevice instance;

        public static CheckMemorySpaceInDevice getInstance()
        {
            if (instance == null)
                instance = new CheckMemorySpaceInDevice();
            return instance;
        }

        /// <summary>
        /// Less than a tenth of the reader's memory is free.
        /// </summary>
        public bool Warning()
        {
            return FCPControler.getInstance().getFreeMemory() * 10 < FCPControler.getInstance().getMemorySize();
        }

        public bool FullUsage()
        {
            return FCPControler.getInstance().getFreeMemory() <= 0;
        }

        /// <summary>
        /// Free memory in percent of the reader's, as text.
        /// </summary>
        public string Availablememory()
        {
            long size = FCPControler.getInstance().getMemorySize();
            return size > 0 ? (FCPControler.getInstance().getFreeMemory() * 100 / size).ToString() : "0";
        }
    }
}
