// Stand-in for the reader maker's FCP protocol library: what the reader reports of itself.
namespace FCPLibrary
{
    public class DeviceInfo
    {
        private string version = "";
        private string serial = "";

        public DeviceInfo()
        {
        }

        public DeviceInfo(string version, string serial)
        {
            this.version = version;
            this.serial = serial;
        }

        public string getVersion()
        {
            return version;
        }

        public string getSerial()
        {
            return serial;
        }
    }
}
