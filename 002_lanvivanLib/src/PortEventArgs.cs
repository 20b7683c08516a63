namespace lanvivan.Lib
{
	/// <summary>
	/// Hält die Parameter der Ereignisse aus Serieller Schnittstelle
	/// durch PostMessage zurück.
	/// </summary>
	public class PortEventArgs
	{
		/// <summary>
		/// This tells which port event occurred. Data and ErrorText are filled according to that
		/// event.
		/// </summary>
		public PortEventEnum PortEvent;
		public byte[] Data;
		public string ErrorText;
	}
}
