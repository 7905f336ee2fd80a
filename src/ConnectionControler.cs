/*
 * Polls for the reader once a second on a timer and reports each change in its presence through
 * deviceStateEvent. Whether a session is connected is tracked separately, from the FCPControler
 * events passed into fcpAction. manualConnect and manualClose only queue operations on
 * FCPControler, so their outcome arrives later as those events. Polling runs from init until
 * close.
 */
using System.Threading;
using FCPLibrary;

namespace MelleZo
{
    /// <summary>
    /// Looks for the reader every second and follows the connection through FCPControler's events.
    /// </summary>
    class ConnectionControler
    {
        public delegate void DeviceStateDel(bool state, string port);
        public event DeviceStateDel deviceStateEvent;

        public delegate void ConnectionStateDel(bool state);
        public event ConnectionStateDel connectionStateEvent;

        private static ConnectionControler instance;
        /// <summary>
        /// System.Threading.Timer runs check on a thread-pool thread, so deviceStateEvent is raised
        /// off the UI thread.
        /// </summary>
        private Timer timer;
        private bool present;
        private bool connected;

        public static ConnectionControler getInstance()
        {
            if (instance == null)
                instance = new ConnectionControler();
            return instance;
        }

        public void init()
        {
            // Because present starts as false, a reader that is already plugged in is reported on
            // the first tick, one second after init.
            present = false;
            timer = new Timer(check, null, 1000, 1000);
        }

        public void close()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        /// <summary>
        /// Raises deviceStateEvent when the reader comes or goes; a reader gone while connected
        /// closes the port.
        /// </summary>
        private void check(object state)
        {
            string port = FCPReader.findReader();
            // Only a change in presence passes this test, so a reader found on every tick is
            // reported just once.
            if ((port != null) == present)
                return;
            present = port != null;
            if (deviceStateEvent != null)
                deviceStateEvent(present, port ?? "");
            // connected is set only by fcpAction, so a reader that disappears before et_StartFCPOK
            // has arrived does not close the port here.
            if (!present && connected)
                FCPControler.getInstance().closePort();
        }

        public void manualConnect(string port)
        {
            // Both calls queue in order, so the session start runs only after the port open has
            // run, whatever the open's outcome.
            FCPControler.getInstance().openPort(port);
            FCPControler.getInstance().startFCP();
        }

        public void manualClose()
        {
            FCPControler.getInstance().closeFCP();
            FCPControler.getInstance().closePort();
        }

        public void fcpAction(FCPEvent fcp_event)
        {
            // Only these two event types change connected; every other event is ignored.
            if (fcp_event.Type == FCPEvent.EventType.et_StartFCPOK)
            {
                connected = true;
                if (connectionStateEvent != null)
                    connectionStateEvent(true);
            }
            else if (fcp_event.Type == FCPEvent.EventType.et_PortDisconnected)
            {
                connected = false;
                if (connectionStateEvent != null)
                    connectionStateEvent(false);
            }
        }
    }
}
