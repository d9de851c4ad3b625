/*
 * Reads the device's Wi-Fi MAC address on a background thread and reports the outcome through
 * events. If Wi-Fi is already on, the address is read once. Otherwise Wi-Fi is switched on, the
 * connection info is polled until an address appears or 10 seconds pass, and then Wi-Fi is
 * switched off again. Every event is raised on the worker thread, so handlers that touch UI must
 * marshal back themselves. MacAddress and RetrievalDuration are set before the final Retrieved or
 * Unavailable event fires.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Net.Wifi;
using TalreLio;



namespace SyteRo.Classes.Helper
{
    public class WifiHelper
    {
        private Context context = null;

        public string MacAddress { get; private set; }
        /// <summary>
        /// Milliseconds from the start of the worker to just before the final event, including any
        /// time spent enabling and disabling Wi-Fi.
        /// </summary>
        public double RetrievalDuration { get; private set; }


        public event EventHandler<EventArgs> WifiEnabled;
        private void RaiseWifiEnabled()
        {
            EventHandler<EventArgs> handler = WifiEnabled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> WifiDisabled;
        private void RaiseWifiDisabled()
        {
            EventHandler<EventArgs> handler = WifiDisabled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> MacAddressRetrieved;
        private void RaiseMacAddressRetrieved()
        {
            EventHandler<EventArgs> handler = MacAddressRetrieved;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> MacAddressUnavailable;
        private void RaiseMacAddressUnavailable()
        {
            EventHandler<EventArgs> handler = MacAddressUnavailable;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> RetrievalTimedOut;
        private void RaiseRetrievalTimedOut()
        {
            EventHandler<EventArgs> handler = RetrievalTimedOut;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }



        public WifiHelper(Context context)
        {
            this.context = context;
        }

        ~WifiHelper()
        {
            context = null;
        }


        /// <summary>
        /// Returns immediately. The result arrives later through MacAddressRetrieved or
        /// MacAddressUnavailable.
        /// </summary>
        public void GetMacAddress()
        {
            Thread t = new Thread(GetMacAddress_Worker);
            t.Start();
        }

        public void GetMacAddress_Worker()
        {
            // Start time for both the 10000 ms timeout and RetrievalDuration.
            DateTime startTime = DateTime.Now;
            double timeout = 10000;

            WifiManager wifiMgr = (WifiManager)context.GetSystemService(global::Android.Content.Context.WifiService);

            if (wifiMgr.IsWifiEnabled == true)
            {
                WifiInfo wInfo = wifiMgr.ConnectionInfo;
                MacAddress = wInfo.MacAddress;
            }
            else
            {
                wifiMgr.SetWifiEnabled(true);
                RaiseWifiEnabled();

                // Tight poll with no pause. Exceptions from ConnectionInfo while the radio starts
                // up are ignored so the loop keeps retrying.
                do
                {
                    try
                    {
                        WifiInfo wInfo = wifiMgr.ConnectionInfo;
                        MacAddress = wInfo.MacAddress;
                    }
                    catch (Exception) { }

                    // A timeout raises RetrievalTimedOut and is normally followed by
                    // MacAddressUnavailable. If the address was read in that same final pass,
                    // MacAddressRetrieved is raised instead.
                    if ((DateTime.Now - startTime).TotalMilliseconds > timeout)
                    {
                        RaiseRetrievalTimedOut();
                        break;
                    }
                } while (MacAddress.HasVisibleCharacters() == false);

                // Turns Wi-Fi back off because this branch only runs when it was off at the start.
                wifiMgr.SetWifiEnabled(false);
                RaiseWifiDisabled();
            }

            DateTime endTime = DateTime.Now;
            RetrievalDuration = (endTime - startTime).TotalMilliseconds;


            if (MacAddress.HasVisibleCharacters() == true)
                RaiseMacAddressRetrieved();
            else
                RaiseMacAddressUnavailable();
        }
    }
}
