/*
 * Turns the live state of two cameras, a main camera and a guide camera, into display strings for
 * a status view. The constructor wraps each camera in a handler and creates five string handlers
 * per camera. It then registers listeners on the camera's connection, name, status, cooler
 * presence and sensor temperature. Each listener rebuilds one string and stores it through a
 * private setter, and each string handler is registered with its matching property. The guide half
 * is built the same way as the main half, right after it.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class CameraInfoVM : VMBaseCore
    {
        /// <summary>
        /// Backing handlers for the main camera's five display strings. Each is written only by its
        /// listener in the constructor, through the matching private setter.
        /// </summary>
        SmartHandler<string> mainCameraInfoConnected;
        SmartHandler<string> mainCameraInfoName;
        SmartHandler<string> mainCameraInfoStatus;
        SmartHandler<string> mainCameraInfoCoolerConnected;
        SmartHandler<string> mainCameraInfoCoolerTemp;

        SmartHandler<string> guideCameraInfoConnected;
        SmartHandler<string> guideCameraInfoName;
        SmartHandler<string> guideCameraInfoStatus;
        SmartHandler<string> guideCameraInfoCoolerConnected;
        SmartHandler<string> guideCameraInfoCoolerTemp;

        /// <summary>
        /// Hold the two cameras. The MainCamera and GuideCamera properties read and write their
        /// values.
        /// </summary>
        SmartHandler<ICamera2> mainCamera;
        SmartHandler<ICamera2> guideCamera;

        public CameraInfoVM(ICamera2 mainCamera, ICamera2 guideCamera) : base(null)
        {
            // This must run before the AddListen calls below, since each listener source is
            // reached through MainCamera, which reads this handler's value. The string handlers
            // must also exist before any listener writes into them.
            this.mainCamera = new SmartHandler<ICamera2>(mainCamera);
            mainCameraInfoConnected = new SmartHandler<string>();
            mainCameraInfoName = new SmartHandler<string>();
            mainCameraInfoStatus = new SmartHandler<string>();
            mainCameraInfoCoolerConnected = new SmartHandler<string>();
            mainCameraInfoCoolerTemp = new SmartHandler<string>();

            // The listener sources are taken from the camera held at this moment. If MainCamera is
            // later set to another camera, the listeners stay on these objects.
            AddListen(MainCamera.Connection.IsConnected, () =>
            {
                MainCameraInfoConnected = MainCamera.Connection.IsConnected.Value ? "Connected" : "Not Connected";
            }, true);

            AddListen(MainCamera.Name, () =>
            {
                MainCameraInfoName = "Name: " + MainCamera.Name.Value;
            }, true);

            AddListen(MainCamera.Status, () =>
            {
                MainCameraInfoStatus = "Status: " + MainCamera.Status.Value.ToString().RemoveCamelCase();
            }, true);

            AddListen(MainCamera.CoolingControl.HasCooling, () =>
            {
                MainCameraInfoCoolerConnected = MainCamera.CoolingControl.HasCooling.Value ? "Cooler Connected" : "No Cooler";
            }, true);

            AddListen(MainCamera.CoolingControl.Temperature, () =>
            {
                // The temperature is appended in its default string form, so no rounding or unit
                // is added here.
                MainCameraInfoCoolerTemp = "Sensor Temp: " + MainCamera.CoolingControl.Temperature.Value;
            }, true);

            // Registers each string handler together with the property its lambda reads, pairing
            // the stored text with the bound property.
            AddFireChange(mainCameraInfoConnected, () => MainCameraInfoConnected);
            AddFireChange(mainCameraInfoName, () => MainCameraInfoName);
            AddFireChange(mainCameraInfoStatus, () => MainCameraInfoStatus);
            AddFireChange(mainCameraInfoCoolerConnected, () => MainCameraInfoCoolerConnected);
            AddFireChange(mainCameraInfoCoolerTemp, () => MainCameraInfoCoolerTemp);

            // The guide camera gets the same wiring as the main camera, with its own handlers, so
            // the two sets of strings change independently.
            this.guideCamera = new SmartHandler<ICamera2>(guideCamera);
            guideCameraInfoConnected = new SmartHandler<string>();
            guideCameraInfoName = new SmartHandler<string>();
            guideCameraInfoStatus = new SmartHandler<string>();
            guideCameraInfoCoolerConnected = new SmartHandler<string>();
            guideCameraInfoCoolerTemp = new SmartHandler<string>();

            AddListen(GuideCamera.Connection.IsConnected, () =>
            {
                GuideCameraInfoConnected = GuideCamera.Connection.IsConnected.Value ? "Connected" : "Not Connected";
            }, true);

            AddListen(GuideCamera.Name, () =>
            {
                GuideCameraInfoName = "Name: " + GuideCamera.Name.Value;
            }, true);

            AddListen(GuideCamera.Status, () =>
            {
                GuideCameraInfoStatus = "Status: " + GuideCamera.Status.Value.ToString().RemoveCamelCase();
            }, true);

            AddListen(GuideCamera.CoolingControl.HasCooling, () =>
            {
                GuideCameraInfoCoolerConnected = GuideCamera.CoolingControl.HasCooling.Value ? "Cooler Connected" : "No Cooler";
            }, true);

            AddListen(GuideCamera.CoolingControl.Temperature, () =>
            {
                GuideCameraInfoCoolerTemp = "Sensor Temp: " + GuideCamera.CoolingControl.Temperature.Value;
            }, true);

            AddFireChange(guideCameraInfoConnected, () => GuideCameraInfoConnected);
            AddFireChange(guideCameraInfoName, () => GuideCameraInfoName);
            AddFireChange(guideCameraInfoStatus, () => GuideCameraInfoStatus);
            AddFireChange(guideCameraInfoCoolerConnected, () => GuideCameraInfoCoolerConnected);
            AddFireChange(guideCameraInfoCoolerTemp, () => GuideCameraInfoCoolerTemp);
        }

        /// <summary>
        /// Setting this only replaces the handler's value. The listeners registered in the
        /// constructor are not moved to the new camera.
        /// </summary>
        public ICamera2 MainCamera
        {
            get
            {
                return mainCamera.Value;
            }

            set
            {
                mainCamera.Value = value;
            }
        }

        public string MainCameraInfoConnected
        {
            get
            {
                // Returning the handler as a string relies on an implicit conversion from
                // SmartHandler<string> to string. The same holds for every info getter below.
                return mainCameraInfoConnected;
            }

            // Private, so only the constructor's listeners write the text; the view reads it
            // through the getter.
            private set
            {
                mainCameraInfoConnected.Value = value;
            }
        }

        public string MainCameraInfoName
        {
            get
            {
                return mainCameraInfoName;
            }

            private set
            {
                mainCameraInfoName.Value = value;
            }
        }

        public string MainCameraInfoStatus
        {
            get
            {
                return mainCameraInfoStatus;
            }

            private set
            {
                mainCameraInfoStatus.Value = value;
            }
        }

        public string MainCameraInfoCoolerConnected
        {
            get
            {
                return mainCameraInfoCoolerConnected;
            }

            private set
            {
                mainCameraInfoCoolerConnected.Value = value;
            }
        }

        public string MainCameraInfoCoolerTemp
        {
            get
            {
                return mainCameraInfoCoolerTemp;
            }

            private set
            {
                mainCameraInfoCoolerTemp.Value = value;
            }
        }

        /// <summary>
        /// As with MainCamera, setting this does not re-register the guide camera listeners.
        /// </summary>
        public ICamera2 GuideCamera
        {
            get
            {
                return guideCamera.Value;
            }

            set
            {
                guideCamera.Value = value;
            }
        }

        public string GuideCameraInfoConnected
        {
            get
            {
                return guideCameraInfoConnected;
            }

            private set
            {
                guideCameraInfoConnected.Value = value;
            }
        }

        public string GuideCameraInfoName
        {
            get
            {
                return guideCameraInfoName;
            }

            private set
            {
                guideCameraInfoName.Value = value;
            }
        }

        public string GuideCameraInfoStatus
        {
            get
            {
                return guideCameraInfoStatus;
            }

            private set
            {
                guideCameraInfoStatus.Value = value;
            }
        }

        public string GuideCameraInfoCoolerConnected
        {
            get
            {
                return guideCameraInfoCoolerConnected;
            }

            private set
            {
                guideCameraInfoCoolerConnected.Value = value;
            }
        }

        public string GuideCameraInfoCoolerTemp
        {
            get
            {
                return guideCameraInfoCoolerTemp;
            }

            private set
            {
                guideCameraInfoCoolerTemp.Value = value;
            }
        }
    }


}
