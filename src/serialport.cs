/*
 * Declares an empty SerialPort class whose constructor sets no state.
 */
using System.Windows.Forms;
using RefresherClient;

namespace SMS_Smart
{
	public class SerialPort
	{
		public SerialPort ( )
		{
		}
	}
}
