/*
 * Collects, as string constants, the INDI property and element names this client uses for driver
 * information, connection, focuser movement and telescope abort, drift and guiding.
 */
namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI {
    /// <summary>
    /// Relates to this library only, a set of common XML definitions as
    /// used here.
    /// </summary>
    public static class IxsalinINDI {

        public const string XML_DRIVER_NAME = "DRIVER_NAME";
        public const string XML_DRIVER_INTERFACE = "DRIVER_INTERFACE";

        /// <summary>
        /// CONNECTION names the switch property; CONNECT and DISCONNECT are its two elements.
        /// </summary>
        public const string XML_CONNECTION = "CONNECTION";
        public const string XML_CONNECT = "CONNECT";
        public const string XML_DISCONNECT = "DISCONNECT";



        /// <summary>
        /// Constants marked VECTOR name a property and the others an element within it, so this
        /// property holds the next.
        /// </summary>
        public const string XML_VECTOR_FOCUSER_POSITION = "ABS_FOCUS_POSITION";
        public const string XML_FOCUSER_POSITION = "FOCUS_ABSOLUTE_POSITION";

        /// <summary>
        /// Despite lacking the VECTOR marker, this names the property holding inward and outward.
        /// </summary>
        public const string XML_FOCUS_MOTION = "FOCUS_MOTION";
        public const string XML_FOCUS_INWARD = "FOCUS_INWARD";
        public const string XML_FOCUS_OUTWARD = "FOCUS_OUTWARD";

        /// <summary>
        /// This property holds the relative position element below.
        /// </summary>
        public const string XML_REL_FOCUS_POSITION = "REL_FOCUS_POSITION";
        public const string XML_FOCUS_RELATIVE_POSITION = "FOCUS_RELATIVE_POSITION";



        //Abort
        public const string XML_VECTOR_TELESCOPE_ABORT_MOTION = "TELESCOPE_ABORT_MOTION";
        public const string XML_TELESCOPE_ABORT_MOTION = "ABORT_MOTION";

        //Drift
        public const string XML_VECTOR_TELESCOPE_MOTION_NS = "TELESCOPE_MOTION_NS";
        public const string XML_TELESCOPE_MOTION_NORTH = "MOTION_NORTH";
        public const string XML_TELESCOPE_MOTION_SOUTH = "MOTION_SOUTH";

        public const string XML_VECTOR_TELESCOPE_MOTION_WE = "TELESCOPE_MOTION_WE";
        public const string XML_TELESCOPE_MOTION_WEST = "MOTION_WEST";
        public const string XML_TELESCOPE_MOTION_EAST = "MOTION_EAST";

        //Guide
        public const string XML_VECTOR_TELESCOPE_TIMED_GUIDE_NS = "TELESCOPE_TIMED_GUIDE_NS";
        /// <summary>
        /// Guide pulse durations are given in milliseconds by the INDI standard.
        /// </summary>
        public const string XML_VECTOR_TELESCOPE_TIMED_GUIDE_WE = "TELESCOPE_TIMED_GUIDE_WE";

        /// <summary>
        /// N and S are elements of the NS guide property; E and W of the WE one.
        /// </summary>
        public const string XML_TELESCOPE_TIMED_GUIDE_NORTH = "TIMED_GUIDE_N";
        public const string XML_TELESCOPE_TIMED_GUIDE_SOUTH = "TIMED_GUIDE_S";
        public const string XML_TELESCOPE_TIMED_GUIDE_EAST = "TIMED_GUIDE_E";
        public const string XML_TELESCOPE_TIMED_GUIDE_WEST = "TIMED_GUIDE_W";
    }
}
