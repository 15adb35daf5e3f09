using System;
using System.Windows.Forms;


namespace SMS_Smart
{
	/// <summary>
	/// Summary description for AtSiemens.
	/// </summary>
	public class AtSiemens:AtCommon
	{
		public AtSiemens()
		{
			// Siemens overrides the firmware-revision query with AT+GMR.
			AT_CGMR="AT+GMR\r";

		}

		/// <summary>
		/// Returns the fourth field after splitting on ':' and ','. For example, +COPS: 0,0,"Net"
		/// gives "Net" with its quotes. Fewer than four fields, as from a handset that is not
		/// registered, give "Unknown".
		/// </summary>
		public override string ParseAtcops(string para)
		{
			if (para.ToLower().IndexOf("error")>=0)
				return "Unknown";
			string para1=para;
			string[] ary;
			char[] sp={':',','};
			para1=para1.Replace("\r","");
			para1=para1.Replace("\n","");
			para1=para1.Replace("OK","");
			ary=para1.Split(sp,5);
			return ary.Length>3 ? ary[3] : "Unknown";
		}



	}
}
