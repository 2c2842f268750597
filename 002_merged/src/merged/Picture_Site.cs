/*
 * Tracks cameras reported by a native device-event callback, filing every accepted camera handle
 * under its Device string and announcing at most one handle per Device to subscribers.
 * Device-added and device-removed notifications arrive through DetectCamera, which takes _syncLock
 * and hands off to ProcessCameraEvent. That method and GenerateConfig keep _cameras and
 * _activeCameras in step, and raise ToggleRegistry or BuildDisk whenever the announced handle of a
 * Device changes. RemoveSelection runs the monitoring loop, and ExitDockingPane only returns once
 * RemoveSelection has stored _stop and then seen _called. The remaining types are small helpers: a
 * reader for native byte strings, two value-equality pairs and a string hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace merged
{
    public sealed class PcitureSite : MenuItem
    {
        #region Members

        /// <summary>
        /// Held in a field so the callback object that StartDeviceMonitor passes to
        /// Assistant.ToggleRegistry stays reachable for as long as this instance.
        /// </summary>
        private ResourceToken _deviceCallback;
        /// <summary>
        /// Guards both dictionaries; DetectCamera, RemoveAllCameras and GenerateConfig take it
        /// before touching them.
        /// </summary>
        private object _syncLock = new object();
        /// <summary>
        /// Maps a Device string to its native handles (as Int64) and their Camera objects; one
        /// Device can hold several handles, for example of different connection types, which
        /// GenerateConfig switches between. A group is left in place when its last handle is
        /// removed.
        /// </summary>
        private readonly Dictionary<string, Dictionary<long, Camera>> _cameras
            = new Dictionary<string, Dictionary<long, Camera>>();
        /// <summary>
        /// The single handle per Device that subscribers were told about, with its connection type;
        /// each such handle is also filed in _cameras under the same Device.
        /// </summary>
        private readonly Dictionary<string, (long Handle, USB.ConnectionType Source)> _activeCameras
            = new Dictionary<string, (long Handle, USB.ConnectionType Source)>();
        /// <summary>
        /// Connection filter set by RemoveSelection: in CreateCamera, WPD rejects WiFi cameras and
        /// Invalidate rejects USB cameras.
        /// </summary>
        private RequestCompletionHandle _callback;
        private Action<string> _logger;
        /// <summary>
        /// Set by RemoveSelection once it has seen _called; ExitDockingPane keeps signalling until
        /// it is true.
        /// </summary>
        private bool _active = false;
        /// <summary>
        /// Set by ExitDockingPane to tell the RemoveSelection loop to stop instead of starting
        /// over.
        /// </summary>
        private bool _called = false;
        /// <summary>
        /// Value from Assistant.fob() that ExitDockingPane hands back to Assistant.ToggleRegistry.
        /// </summary>
        private unsafe void* _stop;

        #endregion

        #region Events

        /// <summary>
        /// Raised through OnCameraDetected whenever a handle becomes the announced camera of its
        /// Device.
        /// </summary>
        public event CameraEventProvider ToggleRegistry;
        /// <summary>
        /// Raised through OnCameraRemoved before an announced handle stops being announced.
        /// </summary>
        public event CameraEventProvider BuildDisk;

        #endregion

        /// <summary>
        /// Opens a session on the native handle and wraps it. Returns null when the session yields
        /// no Device or when _callback excludes the camera's connection type; only cameras passing
        /// both checks are filed in _cameras. Exceptions from OpenSession reach ProcessCameraEvent.
        /// </summary>
        private unsafe Camera CreateCamera(void* cameraHandle)
        {
            IntPtr pCam = new IntPtr(cameraHandle);
            var cam = new CameraToken(pCam, _logger);
            cam.OpenSession(false, out bool success, CancellationToken.None, true);
            if (cam.Device is null)
                return null;
            Camera retval = new Camera(cam);
            // && binds tighter than ||, so this reads as (WPD and WiFi) or (Invalidate and USB).
            if (this._callback == RequestCompletionHandle.WPD && retval.Source == USB.ConnectionType.WiFi ||
                this._callback == RequestCompletionHandle.Invalidate && retval.Source == USB.ConnectionType.USB)
                return null;

            if (!_cameras.ContainsKey(cam.Device))
                _cameras[cam.Device] = new Dictionary<long, Camera>();

            _cameras[cam.Device][pCam.ToInt64()] = retval;

            return retval;
        }

        #region Device/Camera Detection

        /// <summary>
        /// Entry point for native device events; the lock keeps them from interleaving with
        /// RemoveAllCameras and GenerateConfig.
        /// </summary>
        private void DetectCamera(ref CommandType camera)
        {
            lock (_syncLock)
            {
                ProcessCameraEvent(ref camera);
            }
        }

        /// <summary>
        /// Caller must hold _syncLock. Event types other than the two add kinds and DeviceRemoved
        /// are ignored.
        /// </summary>
        private unsafe void ProcessCameraEvent(ref CommandType camera)
        {
            if (camera.eventType == VirtualProgress.PTPDeviceAdded ||
                camera.eventType == VirtualProgress.DeviceAdded)
            {
                IntPtr handle = new IntPtr(camera.camera);
                // A handle already filed under any Device is a repeated add and is ignored, so one
                // handle never yields two Camera objects.
                if (_cameras.Values.Any(value => value.ContainsKey(handle.ToInt64())))
                    return;
                Camera dev2 = null;
                // The three listed exception types leave dev2 null without logging; EmulatorHelper
                // is logged twice, once to the activity and once with a location tag, and also
                // leaves dev2 null.
                try
                {
                    dev2 = CreateCamera(camera.camera);
                }
                catch (DeploymentDesigner) { dev2 = null; }
                catch (USB.DeviceDisconnectedException) { dev2 = null; }
                catch (USB.CannotPairOverNetworkExeption) { dev2 = null; }
                catch (EmulatorHelper x)
                {
                    PhotoSource.LogError(x, PhotoSource.ActivityDictionary.Invalidate);
                    PhotoSource.LogError(x, "PictureSite::DetectCamera::camera");
                }

                if (dev2 is not null)
                {
                    if (dev2.Device is null)
                    {
                        PhotoSource.Log(
                            "Camera created by OpenSession exists, but Device == null. DeviceAdded event suppressed.",
                            PhotoSource.ActivityDictionary.Invalidate);
                        return;
                    }

                    // Only fire the DeviceDetected event for the first camera
                    if (!_activeCameras.ContainsKey(dev2.Device))
                    {
                        OnCameraDetected(new BitmapLayout(dev2));
                        // Recorded after the event is raised, so handlers run while this Device
                        // has no announced entry yet.
                        _activeCameras[dev2.Device] = (handle.ToInt64(), dev2.Source);
                    }
                }
            }
            else if (camera.eventType == VirtualProgress.DeviceRemoved)
            {
                // Converted the same way as on add so the key matches the one CreateCamera stored.
                long handle = new IntPtr(camera.camera).ToInt64();
                var cameraList
                    = _cameras.Values.FirstOrDefault(
                        value => value.ContainsKey(handle)
                    );
                // A handle that was never accepted, or is already removed, matches no group and is
                // ignored.
                if (cameraList is null)
                    return;

                var cam = cameraList[handle];
                // Removed before the null-Device check, so even a suppressed removal forgets the
                // handle.
                var removed = cameraList.Remove(handle);
                if (cam.Device is null)
                {
                    PhotoSource.Log(
                        "Camera object holds a null Device object. DeviceRemoved event suppressed.",
                        PhotoSource.ActivityDictionary.Invalidate);
                    return;
                }

                // Only fire the DeviceRemoved event if this is the camera that was fired.
                if (_activeCameras.ContainsKey(cam.Device))
                {
                    var activeCam = _activeCameras[cam.Device];
                    // A handle that was filed but not announced disappears without any event.
                    if (activeCam.Item1 == handle)
                    {
                        // Check whether any cameras with the same serial number remain in
                        // the camera list; if so, fire the DeviceDetected event for the
                        // remaining camera object.
                        OnCameraRemoved(new BitmapLayout(cam));
                        var removeResult = _activeCameras.Remove(cam.Device);
                        // The removed handle is already gone from cameraList, so with handles 10
                        // and 20 under one Device and 10 announced, removing 10 raises BuildDisk
                        // for 10, then ToggleRegistry for 20, and records 20 as announced.
                        if (cameraList.Any())
                        {
                            // Takes whichever entry the dictionary enumerates first, not one
                            // picked by connection type.
                            var newCam = cameraList.First();
                            OnCameraDetected(new BitmapLayout(newCam.Value));
                            _activeCameras[cam.Device] = (newCam.Key, newCam.Value.Source);
                        }
                    }
                }
            }
        }

        protected void OnCameraDetected(BitmapLayout args)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null delegate.
            CameraEventProvider handler = ToggleRegistry;
            if (handler != null)
                handler.Invoke(this, args);
        }

        protected void OnCameraRemoved(BitmapLayout args)
        {
            CameraEventProvider handler = BuildDisk;
            if (handler != null)
                handler.Invoke(this, args);
        }

        /// <summary>
        /// Retries registration up to six times; after the n-th failure it logs the code and sleeps
        /// the n-th delay in seconds, so a call that never succeeds waits 1+5+15+30+60+300 = 411
        /// seconds, including the sleep after the last try, before throwing.
        /// </summary>
        private unsafe void StartDeviceMonitor()
        {
            // A new callback object is created on each call, and RemoveSelection calls this once
            // per pass of its loop.
            _deviceCallback = new ResourceToken(DetectCamera);
            try
            {
                uint result = 0u;
                foreach (int delay in new List<int> { 1, 5, 15, 30, 60, 300 })
                {
                    void* context;
                    result = Assistant.ToggleRegistry(_deviceCallback, 0u, 0u, 0u, out context);
                    if (result == 0u)
                        break;
                    _logger(string.Format(PartitionFactory.ToggleRegistry(168295), Assistant.foz(result), result, delay));
                    Thread.Sleep(delay * 1000);
                }

                if (result != 0u)
                    throw new EmulatorHelper(string.Format(PartitionFactory.ToggleRegistry(168499), Assistant.foz(result), result));
            }
            catch (EmulatorHelper)
            {
                // EmulatorHelper passes through unchanged; any other exception is replaced by one
                // with a fixed message and the original is not attached.
                throw;
            }
            catch (Exception)
            {
                throw new EmulatorHelper(PartitionFactory.ToggleRegistry(168647));
            }
        }

        #endregion

        #region Visible Methods

        public bool RemoveDomain => true;

        public bool EditMenuItem()
        {
            // True when ComponentInvoker.lockCollection is at least the parsed version; otherwise
            // the result depends on whether the directory exists. Version.Parse throws if the
            // string is not a valid version.
            if (ComponentInvoker.lockCollection >= Version.Parse(PartitionFactory.ToggleRegistry(168722)))
                return true;
            return Directory.Exists(PartitionFactory.ToggleRegistry(168733));
        }

        /// <summary>
        /// Each pass registers the callback, stores the value of Assistant.fob() in _stop and calls
        /// Assistant.ToggleRegistry(); once that returns, it sets _active and returns if _called is
        /// set, or else removes all cameras and starts another pass.
        /// </summary>
        public unsafe void RemoveSelection(RequestCompletionHandle callback, Action<string> errors)
        {
            _callback = callback;
            _logger = errors;
            while (true)
            {
                _logger(PartitionFactory.ToggleRegistry(168782));
                // Initial setup
                StartDeviceMonitor();
                _stop = Assistant.fob();
                Assistant.ToggleRegistry();
                if (this._called)
                {
                    this._active = true;
                    _logger(PartitionFactory.ToggleRegistry(168847));
                    return;
                }

                _logger(PartitionFactory.ToggleRegistry(168894));
                // Synthesized removals let subscribers drop every camera before the monitor is
                // registered again.
                RemoveAllCameras();
            }
        }

        /// <summary>
        /// Sets _called, polls every 300 ms until RemoveSelection has stored _stop, then calls
        /// Assistant.ToggleRegistry(_stop) every 100 ms until RemoveSelection reports _active; it
        /// does not return until both have happened.
        /// </summary>
        public unsafe void ExitDockingPane()
        {
            _called = true;
            while (_stop == null)
            {
                Thread.Sleep(300);
            }

            while (!_active)
            {
                Assistant.ToggleRegistry(_stop);
                Thread.Sleep(100);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both the outer and inner collections are copied with ToList because ProcessCameraEvent
        /// removes handles from the inner dictionaries during the loop. Each handle goes through
        /// the normal removal path, so for handles 10 and 20 with 10 announced this raises
        /// BuildDisk for 10, ToggleRegistry for 20, then BuildDisk for 20.
        /// </summary>
        private unsafe void RemoveAllCameras()
        {
            lock (_syncLock)
            {
                foreach (var pair in _cameras.Values.ToList())
                {
                    foreach (var key in pair.Keys.ToList())
                    {
                        var data = new CommandType();
                        data.camera = new IntPtr(key).ToPointer();
                        data.eventType = VirtualProgress.DeviceRemoved;
                        this.ProcessCameraEvent(ref data);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the announced camera for cameraID from a non-USB handle to a USB handle of the
        /// same Device. Returns without change when nothing is announced, the announced handle is
        /// already USB, the group is missing, the announced handle is no longer in the group, or no
        /// USB handle exists.
        /// </summary>
        public void GenerateConfig(string cameraID)
        {
            lock (_syncLock)
            {
                if (!_activeCameras.TryGetValue(
                    cameraID,
                    out (long Handle, USB.ConnectionType Source) activeCam
                ))
                    return;
                if (activeCam.Source == USB.ConnectionType.USB)
                    return;
                if (!_cameras.TryGetValue(cameraID, out Dictionary<long, Camera> cameraList))
                    return;
                // Lazy query; Any and First below each enumerate it again.
                var activeCams = cameraList.Where(k => k.Key == activeCam.Handle).Select(kvp => kvp.Value);
                if (!activeCams.Any())
                    return;
                var altPairs = cameraList.Where(k => k.Value.Source == USB.ConnectionType.USB);
                if (!altPairs.Any())
                    return;
                KeyValuePair<long, Camera> altCam = altPairs.First();
                // BuildDisk for the old camera fires before ToggleRegistry for the first USB
                // entry, matching the order used on removal.
                OnCameraRemoved(new BitmapLayout(activeCams.First()));
                var removeResult = _activeCameras.Remove(cameraID);
                OnCameraDetected(new BitmapLayout(altCam.Value));
                _activeCameras[cameraID] = (altCam.Key, altCam.Value.Source);
            }
        }

        #endregion
    }

    #region Camera and Device Messaging

    internal sealed class PackageFactory
    {
        public static Int32 _deviceCounter = 0;
        public static Int32 _cameraCounter = 0;
    }

    internal static class TextFileSerializer
    {
        /// <summary>
        /// Counts bytes up to the first zero byte, copies them and decodes them as UTF-8; for the
        /// bytes 0x48 0x69 0x00 the length is 2 and the result is "Hi". IntPtr.Zero gives null.
        /// </summary>
        public static string ToggleRegistry(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero) return null;

            int len = 0;
            while (Marshal.ReadByte(ptr, len) > 0) len++;
            byte[] buffer = new byte[len];
            Marshal.Copy(ptr, buffer, 0, len);

            return System.Text.Encoding.UTF8.GetString(buffer);
        }
    }
    #endregion

    #region Event Arguments

    /// <summary>
    /// Carries no message; ProcessCameraEvent treats it as a failed camera creation and drops the
    /// camera.
    /// </summary>
    internal sealed class DeploymentDesigner : Exception
    {
        #region Constructors

        public DeploymentDesigner() { }

        #endregion
    }

    /// <summary>
    /// Immutable pair with value equality: Equals requires another instance of the same closed
    /// generic type and compares both fields with the default comparers, so two null fields count
    /// as equal.
    /// </summary>
    internal sealed class DatabaseEventArgs<T0, T1>
    {
        private readonly T0 _backend;
        private readonly T1 _driver;

        #region Constructors

        public DatabaseEventArgs(
            T0 deviceName,
            T1 bus
        ) { _backend = deviceName; _driver = bus; }
        #endregion
        public T0 Index => _backend;
        public T1 Value => _driver;

        public override bool Equals(object value)
        {
            var other = value as DatabaseEventArgs<T0, T1>;
            return other != null
                && EqualityComparer<T0>.Default.Equals(_backend, other._backend)
                && EqualityComparer<T1>.Default.Equals(_driver, other._driver);
        }

        public override int GetHashCode()
        {
            // Combines the two field hashes with fixed multipliers; unchecked lets the products
            // wrap on overflow, and a null field contributes 0 through the default comparer, so
            // equal pairs always hash alike.
            return unchecked((-822592665 * -1521134295 + EqualityComparer<T0>.Default.GetHashCode(_backend)) * -1521134295
                + EqualityComparer<T1>.Default.GetHashCode(_driver));
        }

        public override string ToString()
        {
            // A null field is passed as a null argument, which string.Format renders as empty
            // text.
            return string.Format(null, PartitionFactory.ToggleRegistry(159929), _backend?.ToString(), _driver?.ToString());
        }
    }

    /// <summary>
    /// Same shape and equality rules as DatabaseEventArgs, with source and destination accessors
    /// and a different hash seed.
    /// </summary>
    internal sealed class PathScope<T0, T1>
    {
        private readonly T0 _backend;
        private readonly T1 _driver;

        #region Constructors

        public PathScope(
            T0 sourceDevice,
            T1 destinationDevice
        ) { _backend = sourceDevice; _driver = destinationDevice; }
        #endregion
        public T0 source => _backend;
        public T1 destination => _driver;

        public override bool Equals(object value)
        {
            var other = value as PathScope<T0, T1>;
            return other != null
                && EqualityComparer<T0>.Default.Equals(_backend, other._backend)
                && EqualityComparer<T1>.Default.Equals(_driver, other._driver);
        }

        public override int GetHashCode()
        {
            return unchecked((1369675425 * -1521134295 + EqualityComparer<T0>.Default.GetHashCode(_backend)) * -1521134295
                + EqualityComparer<T1>.Default.GetHashCode(_driver));
        }

        public override string ToString()
        {
            return string.Format(null, PartitionFactory.ToggleRegistry(159990), _backend?.ToString(), _driver?.ToString());
        }
    }

    #endregion

    internal sealed class PartitionTree
    {
        // FNV-1a hash of the string's characters.
        internal static uint ToggleRegistry(string Name)
        {
            // Null input returns 0; an empty string returns the offset basis 2166136261 unchanged.
            uint hashedValue = default;
            if (Name != null)
            {
                hashedValue = 2166136261;

                for (int i = 0; i < Name.Length; i++)
                {
                    // XORs each 16-bit UTF-16 code unit rather than each byte, so non-ASCII text
                    // hashes differently from byte-wise FNV-1a over UTF-8; the multiply by the FNV
                    // prime wraps modulo 2^32 unless compiled as checked.
                    hashedValue = (Name[i] ^ hashedValue) * 16777619u;
                }
            }
            return hashedValue;
        }
    }
}
