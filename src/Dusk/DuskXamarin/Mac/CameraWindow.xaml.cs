/*
 * Binds a Xamarin.Forms page to its camera-window view model, mirrors the model's show/hide toggle
 * onto the native macOS window, and lets the user connect or disconnect the shared INDI client.
 * Each click on the connect button checks client.Connected to choose a direction. It then updates
 * the button caption and a status label with a green, red or white message.
 */
using System;
using AppKit;
using Dusk.Core.VM;
using Xamarin.Forms;
using Ixsalin.IxsalinXamarin.Mac.IxsalinINDI;
using Dusk.DuskXamarin.Mac.Views.Tabs;

namespace Dusk.DuskXamarin.Mac
{
	public partial class CameraWindow : ContentPage
	{
        NSWindow window;
        CameraWindowVM vm;
        IxsalinINDIClient client;

        public CameraWindow(CameraWindowVM vm, NSWindow window, IxsalinINDIClient client)
        {
            BindingContext = vm;

            this.client = client;

            InitializeComponent();

            this.window = window;
            this.vm = vm;
            this.vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }
        
        private void OnWindowVisibilityChanged()
        {
            window.IsVisible = vm.ShowHideToggle.IsOn.Value;
        }

        void Handle_CurrentPageChanged(System.Object sender, System.EventArgs e)
        {            
        }

        /// <summary>
        /// The caption is set through a cast of sender, so this handler must only be attached to a
        /// Button; with any other sender the cast yields null and setting Text throws.
        /// </summary>
        void INDIClient_Connect(object sender, EventArgs e)
	    {
		    if (!client.Connected)
		    {
			    // The server is always on this machine; an empty or non-numeric port box
			    // counts as a failed connection.
			    if (int.TryParse(INDIPort.Text, out int port) && client.Connect("127.0.0.1", port))
				{
					(sender as Button).Text = "Disconnect";
					INDIClientError.TextColor = Xamarin.Forms.Color.Green;
					INDIClientError.Text = "Established Connection";
			    } else {
				    INDIClientError.TextColor = Xamarin.Forms.Color.Red;
				    INDIClientError.Text = "Failed to Connect";
			    }
		    } else {
			    (sender as Button).Text = "Connect";
			    INDIClientError.TextColor = Xamarin.Forms.Color.White;
			    INDIClientError.Text = "Disconnected";
			    client.Disconnect();
		    }
        }
	}
}
