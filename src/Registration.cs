/*
 * Keeps licence and trial state as values under a Dbpathm subkey of HKLM\SOFTWARE\Microsoft. R
 * holds "0" during the trial, "1" once registered and "-1" after the trial has run out. General,
 * Specific and Detail hold the first-run year minus 2000, the month and the day. LT and LK hold
 * the licensee and the key. RegisterWhenFirstRun must create the subkey before the trial checks
 * can read it, and RegisterRegistration later sets R to "1". IsValidKey compares a typed key
 * against GenerateKey's output for the trimmed email.
 */
using System;
using Microsoft.Win32;
using System.Globalization;

namespace SMS_Smart
{
	/// <summary>
	/// Summary description for Registration.
	/// </summary>
	public class Registration
	{
		public Registration()
		{
		}

		/// <summary>
		/// Returns true only when R is "1" and Misc.Query4Payment accepts the trimmed LT value; any
		/// exception, such as a missing subkey, gives false.
		/// </summary>
		public bool IsRegistered()
		{
			bool isReged=false;
			try
			{
				RegistryKey SOFTWARE=Registry.LocalMachine.OpenSubKey("SOFTWARE",false);
				RegistryKey MICROSOFT=SOFTWARE.OpenSubKey("Microsoft");
				RegistryKey DBPATH=MICROSOFT.OpenSubKey("Dbpathm");
                string IsReg = Convert.ToString(DBPATH.GetValue("R"));
				if (IsReg=="1")
				{
					string licto=Convert.ToString(DBPATH.GetValue("LT"));
					isReged=Misc.Query4Payment(licto.Trim());			
				}
			}
			catch
			{
				return false;
			}
			return isReged;
		}

		/// <summary>
		/// Opens the subkey writable so that an expired trial can be marked. R "-1" gives false and
		/// R "0" checks the remaining days. Any other R value, including "1" or empty, keeps the
		/// default true, as does any exception.
		/// </summary>
		public bool IsWithinTrial()
		{
			bool isTrial=true;
			try
			{
				RegistryKey SOFTWARE=Registry.LocalMachine.OpenSubKey("SOFTWARE",false);
				RegistryKey MICROSOFT=SOFTWARE.OpenSubKey("Microsoft",false);
				RegistryKey DBPATH=MICROSOFT.OpenSubKey("Dbpathm",true);
                string IsReg = Convert.ToString(DBPATH.GetValue("R"));
				if (IsReg=="-1")
				{
					isTrial=false;
				}
				else
				{
					if (IsReg=="0")
					{
						int remain=ComputeRemainingDays();
						// A count above TRIAL_DAYS means the stored first-run date lies in the
						// future, and a negative count means the trial has expired; both end the
						// trial.
						if (remain<=Glb.TRIAL_DAYS && remain>=0)
						{
							isTrial=true;
						}
						else
						{
							// Storing "-1" makes later calls return false without recomputing
							// days.
							DBPATH.SetValue("R","-1");
							isTrial=false;
						}
					}
				}
				return isTrial;
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// Accepts a key that starts with all but the last three characters of the generated key
		/// and is itself a prefix of that key. An empty email gives an empty generated key, for
		/// which Substring throws ArgumentOutOfRangeException.
		/// </summary>
		public bool IsValidKey(string email,string key)
		{
			string keys = GenerateKey(email.Trim());

			if(key.Trim().StartsWith(keys.Substring(0,keys.Length-3)) && keys.StartsWith(key.Trim()))
				return true;
			else 
				return false;
		}

		/// <summary>
		/// Creates and seeds the subkey only when no subkey name under Microsoft ends with Dbpathm,
		/// so later starts keep the original first-run date and R. It always returns true, and
		/// failures to open keys propagate to the caller.
		/// </summary>
		public bool RegisterWhenFirstRun()
		{
			string isReg="0";

			RegistryKey SOFTWARE=Registry.LocalMachine.OpenSubKey("SOFTWARE",true);
			RegistryKey MICROSOFT=SOFTWARE.OpenSubKey("Microsoft",true);
			string[] SubKeyNames=MICROSOFT.GetSubKeyNames();
			bool created=true;
			RegistryKey DBPATH=null;

			foreach(string name in SubKeyNames)
			{
				// Key names are not case-sensitive, and Mono's registry gives them in lower case.
				if (name.EndsWith("Dbpathm", StringComparison.OrdinalIgnoreCase))
				{
					created=false;
					break;
				}
			}
			if (created)
			{
				DBPATH=MICROSOFT.CreateSubKey("Dbpathm");
				DBPATH.SetValue("R",isReg);
				// The year is stored minus 2000 because ComputeRemainingDays adds 2000 back.
				DBPATH.SetValue("General",DateTime.Now.Year-2000);
				DBPATH.SetValue("Specific",DateTime.Now.Month);
				DBPATH.SetValue("Detail",DateTime.Now.Day);
				DBPATH.SetValue("LT","");
				DBPATH.SetValue("LK","");
			}
			SOFTWARE.Close();
			return true;  
		}

		/// <summary>
		/// Creates the subkey or opens it writable, then stores the licensee, the key and R "1".
		/// The name match here is case-sensitive.
		/// </summary>
		public bool RegisterRegistration(string ver,string exepath,string key,string licensedto)
		{
			string isReg="1";

			RegistryKey SOFTWARE=Registry.LocalMachine.OpenSubKey("SOFTWARE",true);
			RegistryKey MICROSOFT=SOFTWARE.OpenSubKey("Microsoft",true);
			string[] SubKeyNames=MICROSOFT.GetSubKeyNames();
			bool created=true;
            RegistryKey DBPATH = null;
			foreach(string name in SubKeyNames)
			{
				if (name.EndsWith("Dbpathm"))
				{
					created=false;
					break;
				}
			}
			if (created)
			{
				DBPATH=MICROSOFT.CreateSubKey("Dbpathm");
			}
			else
			{
				DBPATH=MICROSOFT.OpenSubKey("Dbpathm",true);
			}


			DBPATH.SetValue("LT",licensedto);
			DBPATH.SetValue("LK",key);
			DBPATH.SetValue("R",isReg);
			SOFTWARE.Close();
			return true;  
		}

		/// <summary>
		/// Returns the named value as a string, or "" when any lookup throws; a missing value also
		/// becomes "" through Convert.ToString of null.
		/// </summary>
		public string GetRegIE(string iename)
		{
			string isReg = null;

			RegistryKey SOFTWARE=Registry.LocalMachine.OpenSubKey("SOFTWARE",false);
		
			
			try
			{
				RegistryKey MICROSOFT=SOFTWARE.OpenSubKey("Microsoft");
				RegistryKey DBPATH=MICROSOFT.OpenSubKey("Dbpathm",false);
				isReg = Convert.ToString(DBPATH.GetValue(iename));
				SOFTWARE.Close();
			}
			catch
			{
				SOFTWARE.Close();
				return "";
			}
			return isReg;
		}

		/// <summary>
		/// Subtracts the whole days elapsed since the stored first-run date from TRIAL_DAYS, so a
		/// first run ten days ago gives TRIAL_DAYS-10. On any error, such as a missing subkey or an
		/// invalid date, it returns TRIAL_DAYS.
		/// </summary>
		public int ComputeRemainingDays()
		{
			int iRemainDays=Glb.TRIAL_DAYS;
			try
			{
				RegistryKey SOFTWARE=Registry.LocalMachine.OpenSubKey("SOFTWARE",true);
				RegistryKey MICROSOFT=SOFTWARE.OpenSubKey("Microsoft");
				RegistryKey DBPATH=MICROSOFT.OpenSubKey("Dbpathm");
                string IsReg = Convert.ToString(DBPATH.GetValue("R"));
				int xyear=2000+Convert.ToInt16(DBPATH.GetValue("General"));
				int xmon=Convert.ToInt16(DBPATH.GetValue("Specific"));
				int xday=Convert.ToInt16(DBPATH.GetValue("Detail"));
				System.DateTime thatday=new DateTime(xyear,xmon,xday);
				TimeSpan span=System.DateTime.Now-thatday;
				iRemainDays=Glb.TRIAL_DAYS-span.Days;
			}
			catch
			{
				return iRemainDays;
			}

			return iRemainDays;

		}

		#region algorithm
		/// <summary>
		/// Builds three running sums over the characters, each kept below 100000. key1 adds
		/// code·i²·(i·√code+1), key2 is multiplied by i and then adds code²·i, and key3 is key2
		/// plus √key1. Each sum fills five characters, which are upper-cased and joined with dashes
		/// after the fifth and tenth. An empty name gives "".
		/// </summary>
		public string GenerateKey(string Name)
		{
			long key1;
			long key2;
			long key3;
			char[] key=new char[16];
			string strKey="";
			key1=0;
			key2=0;
			key3=0;
			int i,len;
			string uname=Name;
			char[] ch=uname.ToCharArray();
			len=uname.Length;
			if (len!=0)
			{
				for (i=1;i<=len;i++)
				{
					key1=(Convert.ToInt64(key1+Convert.ToInt32(ch[i-1])*i*i*(i*Math.Sqrt(ch[i-1])+1))%100000);
					key2=(key2*i+Convert.ToInt64(Math.Pow(Convert.ToInt32(ch[i-1]),2)*i))%100000;
					key3=(key2+Convert.ToInt64(Math.Sqrt(Convert.ToDouble(key1))))%100000;
				}
				for (i=0;i<5;i++)
				{
					key[i]=Convert.ToChar((key1+31+i*i*i)%128);
                }
				for (i=5;i<10;i++)
				{
					key[i]=Convert.ToChar((key2+31+i*i*i)%128);
				}
				for (i=10;i<15;i++)
				{
					key[i]=Convert.ToChar((key3+31+i*i*i)%128);
				}
				// key[15] is NUL, and the output loop walks all 16 slots, so the returned string
				// is 18 characters long and ends with that NUL.
				key[15]=Convert.ToChar(0);
				for (i=0;i<15;i++)
				{
					// Values outside 0-9, A-Z and a-z are stepped by 31+7·i modulo 128 until they
					// fall into one of those ranges.
					while(!((key[i]>=0x30 && key[i]<=0x39) || 
						(key[i]>=0x41 && key[i]<=0x5A) ||
						(key[i]>=0x61 && key[i]<=0x7A)))
					{
						key[i]=Convert.ToChar((key[i]+31+7*i)%128);
					}
				}
				TextInfo oInfo=new CultureInfo("en-US",false).TextInfo ;

				for (int w=0;w<key.Length;w++)
				{
					strKey+=oInfo.ToUpper(key[w]);
					if (w==4 || w==9)
						strKey+='-';
                    
				}
			}
			return strKey;
		}

		#endregion
	}
}
