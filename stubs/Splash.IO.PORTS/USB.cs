// Stand-in for Splash.IO.PORTS (a USB watcher library that can't be had): the members UsbDisTaxId
// calls, over System.Management's WMI events on Win32_USBControllerDevice.
using System;
using System.Management;

namespace Splash.IO.PORTS
{
    /// <summary>One Win32_USBControllerDevice: the controller and the device hanging on it.</summary>
    public struct USBControllerDevice
    {
        public string Antecedent;
        public string Dependent;
    }

    public class USB
    {
        private ManagementEventWatcher insertWatcher;
        private ManagementEventWatcher removeWatcher;

        /// <summary>Watches devices plugged in and pulled out, polled every withinInterval.</summary>
        public bool AddUSBEventWatcher(EventArrivedEventHandler usbInsertHandler, EventArrivedEventHandler usbRemoveHandler, TimeSpan withinInterval)
        {
            try
            {
                var scope = new ManagementScope("root\\CIMV2");
                scope.Options.EnablePrivileges = true;
                insertWatcher = Watch(scope, "__InstanceCreationEvent", withinInterval, usbInsertHandler);
                removeWatcher = Watch(scope, "__InstanceDeletionEvent", withinInterval, usbRemoveHandler);
                return true;
            }
            catch (Exception)
            {
                RemoveUSBEventWatcher();
                return false;
            }
        }

        private static ManagementEventWatcher Watch(ManagementScope scope, string eventClass, TimeSpan within, EventArrivedEventHandler handler)
        {
            if (handler == null)
                return null;
            var watcher = new ManagementEventWatcher(scope, new WqlEventQuery(eventClass, within, "TargetInstance isa 'Win32_USBControllerDevice'"));
            watcher.EventArrived += handler;
            watcher.Start();
            return watcher;
        }

        public void RemoveUSBEventWatcher()
        {
            foreach (var watcher in new[] { insertWatcher, removeWatcher })
            {
                if (watcher != null)
                {
                    watcher.Stop();
                    watcher.Dispose();
                }
            }
            insertWatcher = null;
            removeWatcher = null;
        }

        /// <summary>The device an event is about, quotes taken out of its WMI paths; none for other events.</summary>
        public static USBControllerDevice[] WhoUSBControllerDevice(EventArrivedEventArgs e)
        {
            var mbo = e.NewEvent["TargetInstance"] as ManagementBaseObject;
            if (mbo == null || mbo.ClassPath.ClassName != "Win32_USBControllerDevice")
                return new USBControllerDevice[0];
            return new[]
            {
                new USBControllerDevice
                {
                    Antecedent = (mbo["Antecedent"] as string ?? "").Replace("\"", ""),
                    Dependent = (mbo["Dependent"] as string ?? "").Replace("\"", "")
                }
            };
        }
    }
}
