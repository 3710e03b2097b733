using System.Net.Sockets;
using Ixsalin.Core;
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text;
using Ixsalin.IxsalinXamarin.Mac.INDI;
using System.Threading;
using System.Globalization;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    /// <summary>
    /// A client connection to an INDI server, not really the INDI spec so only the essential stuff here
    /// </summary>
    public class IxsalinINDIClient : BaseTimeListener, IIxsalinINDIClient {
        public IxsalinINDIClient(ITimingHelper timing, string settingsDir) : base(timing)
        {
            Host = new SmartHandler<string>(string.Empty);
            Port = new SmartHandler<int>();

            buffer = new byte[receiveBufferSize];
            focuserManager = new IxsalinINDIFocuserManager(timing, this);
            telescopeManager = new IxsalinINDITelescopeManager(timing, this);
        }

        /// <summary>
        /// Setup the connection to the INDI server
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        public bool Connect(string host,int port) 
		{
            try {
                Host.Value = host;
                Port.Value = port;

                client = new TcpClient(Host.Value, Port.Value);
                stream = client.GetStream();

                readThread = new Thread(new ThreadStart(Thread_Main));
                readThread.IsBackground = true;
                readThread.Name = "Dusk: INDIGO read thread";
                readThread.Start();

                QueryProperties();
                return true;
            }
            catch (Exception) { }

            return false;
		}
        public void Disconnect()
        {
            readThread?.Abort();
            client?.Close();
        }

        public void SendMessage(string output)
        {
            if(CreateXML(output) != null)
            {
                byte[] bufOut = Encoding.UTF8.GetBytes(output);
                stream.Write(bufOut, 0, bufOut.Length);
            }
        }
        /// <summary>
        /// Get all the settings from the INDI server
        /// </summary>
        public void QueryProperties()
        {
            // simple message
            XElement xml = new XElement("getProperties", new XAttribute("version", "1.7"));
            string output = xml.ToString();
            SendMessage(output);
        }

        //PARSING RESPONSE
        //-----------------------------------------------------
        private XElement CreateXML(string test)
        {
            try {
                if (!string.IsNullOrWhiteSpace(test)) {
                    return XElement.Parse("<document>" + test + "</document>");
                }
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Check for incoming XML messages
        /// </summary>
        private void Thread_Main() {
            while (true) {
                try {
                    // Read response
                    Int32 bytes = stream.Read(buffer, 0, receiveBufferSize);
                    if (bytes == 0) {
                        continue;
                    }

                    tempRawXMLHolder += Encoding.UTF8.GetString(buffer, 0, bytes);

                    // split by '>'
                    int idx = 0;
                    while(true) {
                        idx = tempRawXMLHolder.IndexOf('>', idx);
                        if(idx < 0) {
                            break;
                        }

                        string testString = tempRawXMLHolder.Substring(0, idx + 1);
                        XElement doc = CreateXML(testString);
                        if(doc == null) {
                            idx++;
                        }
                        else {
                            Thread_Parse(doc);
                            tempRawXMLHolder = tempRawXMLHolder.Substring(idx + 1);
                            idx = 0;
                        }
                    }
                }
                catch (Exception) { }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Ignore case when comparing XElement names
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool TestElementEqual(XElement elem,string value) {
            return elem.Name.ToString().ToLower().Equals(value);
        }

        /// <summary>
        /// Parse a complete XML document from INDI server
        /// </summary>
        /// <param name="doc"></param>
        private void Thread_Parse(XElement doc) {
            foreach (XElement element in doc.Elements()) {
                if (TestElementEqual(element, "settextvector") || TestElementEqual(element, "newtextvector") || TestElementEqual(element, "deftextvector")) {
                    try {
                        string device = element.Attribute("device").Value;

                        List<INDIText> headers = new List<INDIText>();
                        foreach (XElement child in element.Elements()) {
                            if (child.Name.ToString().ToLower() == "deftext" || child.Name.ToString().ToLower() == "newtext") {
                                INDIText newText = new INDIText(child.Attribute("name").Value, child.Attribute("label").Value, child.Value);
                                headers.Add(newText);
                            }

                            if (child.Name.ToString().ToLower() == "onetext") {
                                // update
                                Thread_Update(device,element.Attribute("name").Value, child.Attribute("name").Value, child.Value);
                            }
                        }

                        INDITextVector v = null;
                        if (element.Name.ToString().ToLower() != "settextvector" && element.Name.ToString().ToLower() != "newtextvector") {
                            v = new INDITextVector(device, element.Attribute("name").Value, element.Attribute("label").Value, element.Attribute("group").Value, element.Attribute("perm").Value, string.Empty, headers);
                            Thread_Update(v);
                        }
                    }
                    catch (Exception) { }
                    
                    continue;
                }

                if (TestElementEqual(element, "setswitchvector") || TestElementEqual(element, "newswitchvector") || TestElementEqual(element, "defswitchvector")) {
                    try {
                        string device = element.Attribute("device").Value;

                        List<INDISwitch> switchs = new List<INDISwitch>();
                        foreach (var optionChild in element.Elements()) {
                            string selementName = optionChild.Attribute("name").Value;
                            bool selementBool = optionChild.Value.Contains("On");

                            if (TestElementEqual(optionChild, "defswitch") || TestElementEqual(optionChild, "newswitch")) {
                                INDISwitch newText = new INDISwitch(selementName, optionChild.Attribute("label").Value, selementBool);
                                switchs.Add(newText);
                            }
                            else if(TestElementEqual(optionChild, "oneswitch")) {
                                // update
                                Thread_Update(device, element.Attribute("name").Value, selementName, selementBool);
                            }
                        }

                        if (TestElementEqual(element, "defswitchvector")) {
                            Thread_Update(new INDISwitchVector(device, element.Attribute("name").Value, element.Attribute("label").Value, element.Attribute("group").Value, element.Attribute("perm").Value, element.Attribute("rule").Value, switchs));
                        }
                    }
                    catch (Exception) { }
                    
                    continue;
                }

                if (element.Name.ToString().ToLower() == "setnumbervector" || element.Name.ToString().ToLower() == "newnumbervector" || element.Name.ToString().ToLower() == "defnumbervector") {
                    try {
                        string device = element.Attribute("device").Value;

                        List<INDINumber> numbers = new List<INDINumber>();
                        foreach (var optionChild in element.Elements()) {
                            if (optionChild.Name.ToString().ToLower() == "defnumber" || optionChild.Name.ToString().ToLower() == "newnumber") {
                                INDINumber newNumber = new INDINumber(optionChild.Attribute("name").Value, optionChild.Attribute("label").Value, optionChild.Attribute("format").Value, 0.0, 0.0, 0.0, 0.0);
                                newNumber.format = optionChild.Attribute("format").Value;
                                newNumber.min = double.Parse(optionChild.Attribute("min").Value, CultureInfo.InvariantCulture);
                                newNumber.max = double.Parse(optionChild.Attribute("max").Value, CultureInfo.InvariantCulture);
                                newNumber.step = double.Parse(optionChild.Attribute("step").Value, CultureInfo.InvariantCulture);
                                newNumber.value = double.Parse(optionChild.Value, CultureInfo.InvariantCulture);

                                // clamp, unless min equals max (no range in INDI)
                                if (newNumber.min != newNumber.max)
                                    newNumber.value = Math.Min(newNumber.max, Math.Max(newNumber.min, newNumber.value));

                                numbers.Add(newNumber);
                            }

                            double number;
                            if (optionChild.Name.ToString().ToLower() == "onenumber") {
                                if (double.TryParse(optionChild.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
                                    Thread_Update(device,element.Attribute("name").Value, optionChild.Attribute("name").Value, number);
                                }
                            }

                        }

                        INDINumberVector v = null;
                        if (element.Name.ToString().ToLower() != "setnumbervector" && element.Name.ToString().ToLower() != "newnumbervector") {
                            v = new INDINumberVector(device, element.Attribute("name").Value, element.Attribute("label").Value, element.Attribute("group").Value, element.Attribute("perm").Value, string.Empty, numbers);
                            Thread_Update(v);
                        }
                    }
                    catch(Exception) { }
                    
                    continue;
                }

                if (element.Name.ToString().ToLower() == "getproperties") {
                    //ignore
                    continue;
                }
            }
        }

        private void Thread_Update(INDISwitchVector vector) {
            if (focuserManager.Update(vector)) {
                return;
            }

            telescopeManager.Update(vector);
        }

        private void Thread_Update(INDINumberVector vector) {
            if (focuserManager.Update(vector)) {
                return;
            }
		
            telescopeManager.Update(vector);
	    }

		

        private void Thread_Update(INDITextVector vector) {
            if (focuserManager.Update(vector)) {
                return;
            }
		
		    telescopeManager.Update(vector);
		}

        private void Thread_Update(string device, string vec, string field, bool value) {
            if (focuserManager.Update(device, vec, field, value)) {
                return;
            }

            telescopeManager.Update(device, vec, field, value);
        }

        private void Thread_Update(string device, string vec, string field, string value)
        {
        }

        private void Thread_Update(string device, string vec, string field, double value) {
            focuserManager.Update(device, vec, field, value);
        }
        #region IIxsalinINDIClient implementation
        public ISetableSmartHandler<string> Host { get; }
        public ISetableSmartHandler<int> Port { get; }

        public ISmartToggle ConnectToggle { get; }

        public IxsalinINDIFocuserManager FocuserManager { get { return focuserManager; } }
        public IxsalinINDITelescopeManager TelescopeManager { get { return telescopeManager; } }

        public bool Connected { get { return client != null && client.Connected; } }
        #endregion

        private TcpClient client;
        private NetworkStream stream;
        private Thread readThread;
        private string tempRawXMLHolder;

        private readonly int receiveBufferSize = 32768;
        private readonly byte[] buffer;

        // sub managers
        private IxsalinINDIFocuserManager focuserManager;
        private IxsalinINDITelescopeManager telescopeManager;
    }
}
