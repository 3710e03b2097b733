/*
 * Turns INDI XML from the server into calls on one focuser and builds focuser command messages.
 * ParseXML walks the direct children of a received element. Text, switch and number "def" vectors
 * become vector objects passed to the matching Update, while each "one" child is forwarded at once
 * as a single named value. Vector paths filter by device name; the single-value paths do not. Each
 * vector has its own try block, so a missing attribute or bad number drops only that vector and
 * the loop moves on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Ixsalin.IxsalinXamarin.Mac.INDI;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    /// <summary>
    /// Parse received INDI messages to find messages aimed for the focuser
    /// </summary>
    public class IxsalinINDIParser
    {
        private IxsalinINDIFocuser focuser;
        private IxsalinINDIClient client;

        public IxsalinINDIParser(ITimingHelper timing, IxsalinINDIClient client, IxsalinINDIFocuser focuser)
        {
            this.client = client;
            this.focuser = focuser;
        }

        /// <summary>
        /// A matching device goes straight through. For another device, the vector is still
        /// forwarded when its DRIVER_NAME reads as the integer 8.
        /// </summary>
        public void Update(INDITextVector vector)
        {
            if (vector.Device == focuser.Device)
            {
                focuser.Update(vector);
                return;
            }
            int focuserInterface;
            if (vector.TryGetInt("DRIVER_NAME", out focuserInterface))
            {
                if (focuserInterface == 8)
                {
                    focuser.Update(vector);
                }
            }
           
        }

        /// <summary>
        /// Builds the same FOCUS_MOTION switch as the focuser's direction message, but for a device
        /// named by the caller.
        /// </summary>
        public void ParseFocuserDirection(String name, FocuserDirection direction)
        {
            if (direction == FocuserDirection.Inward)
            {
                client.SendMessage(
                  new XElement("newSwitchVector",
                              new XAttribute("device", name), new XAttribute("name", "FOCUS_MOTION"),
                              new XElement("oneSwitch", new XAttribute("name", "FOCUS_INWARD"), "On")
                          ).ToString());
            }

            else
            {
                client.SendMessage(
                    new XElement("newSwitchVector",
                                new XAttribute("device", name), new XAttribute("name", "FOCUS_MOTION"),
                                new XElement("oneSwitch", new XAttribute("name", "FOCUS_OUTWARD"), "On")
                            ).ToString());

            }
        }

        /// <summary>
        /// Sends relative as given; its sign is not removed here.
        /// </summary>
        public void ParseFocuserPosition(string name, double relative)
        {

            client.SendMessage(
                   new XElement("newNumberVector",
                               new XAttribute("device", name), new XAttribute("name", "REL_FOCUS_POSITION"),
                               new XElement("oneNumber", new XAttribute("name", "FOCUS_RELATIVE_POSITION"), relative)
                           ).ToString());
        }

        public void UpdateText(string vector, string name, string value)
        {  
        
        }

        public void Update(INDISwitchVector vector)
        {
            if (vector.Device == focuser.Device)
            {
                focuser.Update(vector);
            }
        }

        /// <summary>
        /// No device check; the focuser filters only by vector and switch name.
        /// </summary>
        public void UpdateSwitch(string vector, string name, bool value)
        {
            focuser.UpdateSwitch(vector, name, value);
        }

        public void Update(INDINumberVector vector)
        {
            if (vector.Device == focuser.Device)
            {
                focuser.Update(vector);
            }
        }

        /// <summary>
        /// Invariant culture makes "1500.5" parse the same under any locale. Text that does not
        /// parse is dropped.
        /// </summary>
        public void UpdateNumber(string vector, string name, string value)
        {
          
            double d;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                focuser.Update(vector, name, d);
            }
        }

        /// <summary>
        /// The element name is lowercased before comparing, so value must be lowercase. For
        /// example, "defSwitchVector" matches "defswitchvector".
        /// </summary>
        private bool TestElementEqual(XElement elem, string value)
        {
            return elem.Name.ToString().ToLower().Equals(value);
        }

        public void ParseXML(XElement doc)
        {
            IEnumerable<XElement> elements = doc.Elements();
            foreach (XElement elem in elements)
            {
                if (TestElementEqual(elem, "settextvector") || TestElementEqual(elem, "newtextvector") || TestElementEqual(elem, "deftextvector"))
                {
                    try
                    {
                        // A missing attribute makes Value throw; the catch below skips the whole
                        // vector.
                        string device = elem.Attribute("device").Value;
                        var texts = new List<INDIText>();
                        foreach (XElement textElem in elem.Elements())
                        {
                            if (textElem.Name.ToString().ToLower() == "deftext" || textElem.Name.ToString().ToLower() == "newtext")
                            {
                                INDIText text = new INDIText(textElem.Attribute("name").Value, textElem.Attribute("label").Value, textElem.Value);
                                texts.Add(text);
                            }
                            else if (textElem.Name.ToString().ToLower() == "onetext")
                            {
                                // oneText values go to UpdateText, which does nothing with them.
                                this.UpdateText(elem.Attribute("name").Value, textElem.Attribute("name").Value, textElem.Value);
                            }
                        }
                        INDITextVector textVector = null;
                        // Only defTextVector builds a vector object, with an empty string as rule.
                        // The defText/newText children collected for set or new vectors are not
                        // used.
                        if (elem.Name.ToString().ToLower() != "settextvector" && elem.Name.ToString().ToLower() != "newtextvector")
                        {
                            textVector = new INDITextVector(device, elem.Attribute("name").Value, elem.Attribute("label").Value, elem.Attribute("group").Value, elem.Attribute("perm").Value, string.Empty, texts);
                            this.Update(textVector);
                        }
                        continue;
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
                if (TestElementEqual(elem, "setswitchvector") || TestElementEqual(elem, "newswitchvector") || TestElementEqual(elem, "defswitchvector"))
                {

                    try
                    {
                        string device = elem.Attribute("device").Value;
                        var switches = new List<INDISwitch>();

                        foreach (XElement switchElem in elem.Elements())
                        {
                            // The name is read before the child type is checked, so any child
                            // without a name attribute aborts the whole vector.
                            string name = switchElem.Attribute("name").Value;
                            // A switch counts as on when its text contains "On" anywhere, so " On
                            // " is true and "Off" is false.
                            bool on = switchElem.Value.Contains("On");
                            if (TestElementEqual(switchElem, "defswitch") || TestElementEqual(switchElem, "newswitch"))
                            {
                                switches.Add(new INDISwitch(name, switchElem.Attribute("label").Value, on));
                            }
                            else if (TestElementEqual(switchElem, "oneswitch"))
                            {
                                UpdateSwitch(elem.Attribute("name").Value, name, on);
                            }
                        }
                        // Only definitions become an INDISwitchVector; set and new vectors act
                        // through their oneSwitch children alone.
                        if (TestElementEqual(elem, "defswitchvector"))
                        {
                            Update(new INDISwitchVector(device, elem.Attribute("name").Value, elem.Attribute("label").Value, elem.Attribute("group").Value, elem.Attribute("perm").Value, elem.Attribute("rule").Value, switches));
                        }
                        continue;
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
                if (elem.Name.ToString().ToLower() == "setnumbervector" || elem.Name.ToString().ToLower() == "newnumbervector" || elem.Name.ToString().ToLower() == "defnumbervector")
                {

                    try
                    {
                        string device = elem.Attribute("device").Value;
                        var numbers = new List<INDINumber>();

                        foreach (XElement numberElem in elem.Elements())
                        {
                            if (numberElem.Name.ToString().ToLower() == "defnumber" || numberElem.Name.ToString().ToLower() == "newnumber")
                            {
                                // Built with zeros, then filled from attributes. Double.Parse
                                // throws on malformed text, which drops the whole vector.
                                INDINumber number = new INDINumber(numberElem.Attribute("name").Value, numberElem.Attribute("label").Value, numberElem.Attribute("format").Value, 0, 0, 0, 0);
                                number.format = numberElem.Attribute("format").Value;
                                number.min = Double.Parse(numberElem.Attribute("min").Value, CultureInfo.InvariantCulture);
                                number.max = Double.Parse(numberElem.Attribute("max").Value, CultureInfo.InvariantCulture);
                                number.step = Double.Parse(numberElem.Attribute("step").Value, CultureInfo.InvariantCulture);
                                number.value = Double.Parse(numberElem.Value, CultureInfo.InvariantCulture);
                                // Clamps the value into [min, max] unless min equals max (no range in INDI); for
                                // example min 0, max 50000 and text 60000 gives 50000.
                                if (number.min != number.max)
                                    number.value = Math.Min(number.max, Math.Max(number.min, number.value));
                                numbers.Add(number);
                            }
                            else if (numberElem.Name.ToString().ToLower() == "onenumber")
                            {
                                // Forwarded as raw text; UpdateNumber does the parsing.
                                this.UpdateNumber(elem.Attribute("name").Value, numberElem.Attribute("name").Value, numberElem.Value);
                            }
                        }
                        INDINumberVector numberVector = null;
                        // Only defNumberVector builds a vector object, and only that one reaches
                        // the focuser's range and position update.
                        if (elem.Name.ToString().ToLower() != "setnumbervector" && elem.Name.ToString().ToLower() != "newnumbervector")
                        {
                            numberVector = new INDINumberVector(device, elem.Attribute("name").Value, elem.Attribute("label").Value, elem.Attribute("group").Value, elem.Attribute("perm").Value, string.Empty, numbers);
                            this.Update(numberVector);
                        }
                        continue;
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
            }
            return;
        }
    }
}
