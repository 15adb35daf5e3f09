using System.Diagnostics;

namespace SMS_Smart
{
	/// <summary>
	/// Writes diagnostic messages to the program's trace output.
	/// </summary>
	public class Debug
	{
		public static void Disp(string str)
		{
			Trace.WriteLine(str);
		}
	}
}
