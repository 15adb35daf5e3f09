namespace SMS_Smart
{
	/// <summary>
	/// Summary description for AtNokia.
	/// </summary>
	public class AtNokia:AtCommon
	{
		/// <summary>
		/// Uses every AtCommon command and parser as inherited.
		/// </summary>
		public AtNokia()
		{
		}


	}
}
