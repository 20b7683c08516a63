namespace lanvivan.Lib
{
    /// <summary>
    /// This enumeration is used to track events in a port
    /// </summary>
    public enum PortEventEnum
    {
        /// <summary>
        /// Members are numbered implicitly from zero in this order, so inserting or reordering them
        /// changes every later value.
        /// </summary>
        DataReceived, // Data received on port
        DataSent, // Data sent on port
        Warning, // Non fatal error
        ErrorOccoured, // Port error eg. timeout communicating with port
        PortConfig, // Opening port
        PortOpen, // Port is now open
        PortClose, // Port is now closed
    }


    public delegate void PortEventHandler(object sender, PortEventArgs e);
}
