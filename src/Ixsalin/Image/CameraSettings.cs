/*
 * Offers the cameras a device may switch to, taken from the selector. With no active camera, or
 * with the demo camera active, every available camera is offered; otherwise every camera that is
 * the same as the active one is left out. Selector changes rebuild the choices, while camera
 * description, serial and status changes only raise FireUpdated. The constructor builds the first
 * list itself.
 */
using System;
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// The details required to choose the <see cref="ICamera2"/> that a device ist targeting.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CameraSettings : BaseSimpleUpdatable, ICameraSettings
	{
		public CameraSettings (ICamera2 camera, ICameraSelector cameraSelector)
		{
			this.camera = camera;
			this.cameraSelector = cameraSelector;
			this.cameras = new Choices<ICameraDetails2> ();

			AddListen (cameraSelector.ActiveCameraDetails, AssertList, false);
			AddListen (cameraSelector.AvailableCameras, AssertList, false);
			AddListen (camera.Description, OnCameraChanged, false);
			AddListen (camera.SerialNumber, OnCameraChanged, false);
			AddListen (camera.Status, FireUpdated, false);

			AssertList ();
		}

		private void AssertList ()
		{
			var activeCamera = cameraSelector.ActiveCameraDetails.Value;
			if (activeCamera == null) {
				cameras.SetFrom (cameraSelector.AvailableCameras);
				return;
			}

			var cam = new SimpleArray<ICameraDetails2> ();
			if (activeCamera.IsTheSameAs (cameraSelector.DemoCam)) {
				// demo cam can connect to all
				cameras.SetFrom (cameraSelector.AvailableCameras);
				return;
			}

			// Example: with A, B and the demo camera available and A active, the choices are B and
			// the demo camera.
			foreach (var details in cameraSelector.AvailableCameras) {
				if (!details.IsTheSameAs (activeCamera)) {
					cam.Add (details);
				}
			}

			cameras.SetFrom (cam);
		}

		private void OnCameraStatusChanged (Object sender, EventArgs e)
		{
			FireUpdated ();
		}

		private void OnCameraChanged()
		{
			FireUpdated ();
		}

		public void SetCamera (ICameraDetails2 camera)
		{
			// Selection is delegated to the selector. The choices here change only when its
			// ActiveCameraDetails or AvailableCameras update.
			cameraSelector.SetCamera (camera);
		}

		private Choices<ICameraDetails2> cameras;
		public IChoices<ICameraDetails2> Cameras { get { return cameras; } }

		public ICameraDetails2 Details { get { return camera; } }

		private ICamera2 camera;
		private ICameraSelector cameraSelector;
	}
}
