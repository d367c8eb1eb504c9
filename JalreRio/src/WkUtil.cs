/*
 * Static helpers for converting strings, numbers, dates and bytes. Most of them accept loosely
 * typed input, try a direct cast or unbox first, then fall back to parsing the string form, and
 * return a neutral value such as 0, null, an empty string or NODATE instead of throwing. The date
 * comparison methods all go through toDateTimeNoTimeZone, the set and bool converters reuse
 * ToString(object) and the ToInt family, and DecodeString reverses the entity escapes written by
 * EncodeString. The class keeps no mutable state: its static fields are read-only cultures and
 * sentinel dates, and Load fills a caller-supplied ObjectMatrix from a key=value text stream with
 * [group] headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using JalreRio;

namespace JalreRio
{
	public class WkUtil
	{
		/// <summary>
		/// Folds the low byte of each char into a running long, then maps it into the range 10000
		/// to 999998. For example, "A" gives l = 0 + 0 + 65 = 65, so the result is 10065. A result
		/// of 357147 is shifted by the name's length.
		/// </summary>
		public static int ComputeHashUiId(string name)
		{
			long l = 0;
			for (int i = 0; i < name.Length; i++)
			{
				l += ((l * 283) % 360287970189617L) + (byte)name[i];
			}
			int res = 10000 + (int)(Math.Abs(l) % 989999);
			if (res == 357147)
				res += name.Length;
			return res;
		}
		/// <summary>
		/// Tries Type.GetType first, which needs an assembly-qualified name for types outside the
		/// calling assembly and mscorlib. It then searches every loaded assembly by plain full
		/// name. Any exception is swallowed, and null means not found.
		/// </summary>
		public static Type GetType(string typeName)
		{
			try
			{
				Type type = Type.GetType(typeName);
				if (type != null)
					return type;
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly assembly in assemblies)
				{
					type = assembly.GetType(typeName);
					if (type != null)
						return type;
				}
			}
			catch{}
			return null;
		}
		
		public static string HtmlEncode(string str)
		{
			if(String.IsNullOrEmpty(str)) return str;
			return HttpUtility.HtmlEncode(str);
		}
		/// <summary>
		/// The cast succeeds only for real strings; any other object throws InvalidCastException
		/// and falls through to ToString(). If ToString() throws, the empty string is encoded
		/// instead.
		/// </summary>
		public static string ToStringHtmlEncode(Object b)
		{	
			if (b == null) return null;

			string res="";
			try
			{
				res=(string)b;
				return HttpUtility.HtmlEncode(res);
			}
			catch{}

			try
			{
				res=b.ToString();
			}
			catch{}
			return HttpUtility.HtmlEncode(res);
		}
		public static string URLEncode(string str)
		{
			if(String.IsNullOrEmpty(str)) return str;
			return System.Web.HttpUtility.UrlEncode(str);
		}
		public static string UrlEncodeUnicode(string str)
		{
			if(String.IsNullOrEmpty(str)) return str;
			return HttpUtility.UrlEncodeUnicode(str);
		}
		public static string UrlPathEncode(string str)
		{
			if(String.IsNullOrEmpty(str)) return str;
			return HttpUtility.UrlPathEncode(str);
		}
		/// <summary>
		/// Works the same way as ToStringHtmlEncode but applies URL encoding.
		/// </summary>
		public static string ToStringURLEncode(object b)
		{	
			if (b == null) return null;

			string res="";
			try
			{
				res=(string)b;
				return HttpUtility.UrlEncode(res);
			}
			catch{}
			try
			{
				res=b.ToString();
			}
			catch{}
			return HttpUtility.UrlEncode(res);
		}
		public static string URLDecode(string str)
		{
			if(String.IsNullOrEmpty(str)) return str;
			return System.Web.HttpUtility.UrlDecode(str);
		}
    
		/// <summary>
		/// Bit-reverses the low 8 bits of each char and leaves one extra left shift in b, then
		/// mixes it in as hash=67*hash+b. For "A" (65) b becomes 260; with salt 0 (turned into 1)
		/// hash is 67+260=327, and modv 100 gives 27. Overflow wraps silently. The result always
		/// lies in 0..modv-1, and modv 0 makes it 0.
		/// </summary>
		public static long GetTxtHashCode(string str,int salt,int modv)
		{
			if(String.IsNullOrEmpty(str))
			{
				return 0;
			}
			if(salt==0) salt=1;
			long hash=salt;
			int len = str.Length;
			int ch;
			int i,b;
			if(modv<0) modv=-modv;
			if(modv<1) modv=1;
			for(int p=0; p<len; p++)
			{
				ch=(int)str[p];
				b=0;
				for(i=0;i<8;i++)			//hier das Byte invertieren
				{
					if ((ch & 0x1) != 0) b |= 0x1;
					b = b << 1;
					ch = ch >> 1;
				}		
				hash=67*hash+b;
			}
			// C# % keeps the sign of the dividend, so a wrapped negative hash is negated here to
			// keep the result non-negative.
			if(hash<0) return (-(hash%modv));
			return hash % (modv);
		}

		/// <summary>
		/// Stops at whichever is smaller, len or the array length, and writes two lowercase hex
		/// digits per byte.
		/// </summary>
		public static string BytesToHex(byte[] ba,int len)
		{
			StringBuilder hex = new StringBuilder(ba.Length * 2);
			for (int i = 0; i < len && i < ba.Length; i++)
				hex.AppendFormat("{0:x2}", ba[i]);
			return hex.ToString();
		}

		/// <summary>
		/// Returns null without starting anything when programName is null or empty.
		/// WorkingDirectory and Arguments are set only when supplied, so the ProcessStartInfo
		/// defaults stay in force otherwise.
		/// </summary>
		public static Process Exec(
			string programName,
			string args,
			string WorkingDirectory,
			bool CreateNoWindow,
			bool UseShellExecute,
			bool hidden
			)
		{
			if(string.IsNullOrEmpty(programName)) return null;
			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.FileName = programName;
			startInfo.CreateNoWindow = CreateNoWindow;
			startInfo.UseShellExecute = UseShellExecute;
			if(hidden) 
			{
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			}
			else 
			{
				startInfo.WindowStyle = ProcessWindowStyle.Normal;
			}
			if (!string.IsNullOrEmpty(WorkingDirectory)) 
			{
				startInfo.WorkingDirectory = WorkingDirectory;
			}

			if(args!=null) startInfo.Arguments =args;
			return Process.Start(startInfo);
		}

		/// <summary>
		/// Returns the first argument, if it is not null. Otherwise returns the second
		/// argument. Be careful not to confuse with the SQL command with the same name.
		/// </summary>
		public static object Coalesce(object o1, object o2)
		{
			if (o1 != null) return o1;
			return o2;
		}
		/// <summary>
		/// Routes through the object overload. The cast back is valid because both inputs are
		/// strings or null.
		/// </summary>
		public static string Coalesce(string s1, string s2)
		{
			return (string)Coalesce((object)s1, (object)s2);
		}

		public static void Swap(ref object o1, ref object o2)
		{
			object o = o1;
			o1 = o2;
			o2 = o;
		}

		public static void Swap(ref string o1, ref string o2)
		{
			string o = o1;
			o1 = o2;
			o2 = o;
		}



		public static int GetLastIndex(byte[] data,byte b)
		{
			return GetLastIndex(data,b,0,int.MaxValue);
		}
		public static int GetLastIndex(byte[] data,byte b,int ofs)
		{
			return GetLastIndex(data,b,ofs,int.MaxValue);
		}

		/// <summary>
		/// A negative offset, non-positive length, null array or offset past the end gives -1. An
		/// oversized len is clamped before any addition, so the int.MaxValue default from the
		/// shorter overloads cannot overflow. For example, with length 10, ofs 4 and len MaxValue,
		/// len becomes 6 and indices 9 down to 4 are scanned.
		/// </summary>
		public static int GetLastIndex(byte[] data,byte b,int ofs,int len)
		{
			if(ofs<0||len<=0||data==null) return -1;
			if(ofs>=data.Length) return -1;
			if(len>data.Length-ofs) len=data.Length-ofs;
			for(int i=ofs+len-1;i>=ofs;i--)
			{
				if(data[i]==b)
				{
					return i;
				}
			}
			return -1;
		}
		public static int GetFirstIndex(byte[] data,byte b)
		{
			return GetFirstIndex(data,b,0,int.MaxValue);
		}
		public static int GetFirstIndex(byte[] data,byte b,int ofs)
		{
			return GetFirstIndex(data,b,ofs,int.MaxValue);
		}
		/// <summary>
		/// Uses the same range rules as GetLastIndex but scans forward and returns the lowest
		/// matching index.
		/// </summary>
		public static int GetFirstIndex(byte[] data,byte b,int ofs,int len)
		{
			if(ofs<0||len<=0||data==null) return -1;
			if(ofs>=data.Length) return -1;
			if(len>data.Length-ofs) len=data.Length-ofs;			
			for(int i=ofs;i<ofs+len;i++)
			{
				if(data[i]==b)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Widens each byte directly to the char with the same code, rather than decoding. The
		/// first occurrence of endChar ends the string and is not included. len 0 yields an empty
		/// string, while a negative len yields null.
		/// </summary>
		public static string ToString(byte[] data, char endChar, int ofs,int len)
		{
			if(ofs<0||len<0||data==null) return null;
			if(ofs>=data.Length) return null;
			if(ofs+len>data.Length) len=data.Length-ofs;
			StringBuilder strb=new StringBuilder(len+1);
			char ch;
			for(int i=ofs;i<ofs+len;i++)
			{
				ch=(char)data[i];
				if(ch==endChar) break;
				strb.Append(ch.ToString());
			}
			return strb.ToString();
		}

		/// <summary>
		/// On '&amp;' it looks ahead to the next ';' and tries the enclosed token. A known token is
		/// replaced and the index jumps past the ';'. An unknown token, or a '&amp;' with no ';',
		/// is copied through literally one char at a time. For example, "a&amp;lt;b" becomes
		/// "a&lt;b", and "&amp;x;" stays as it is. Null and empty both return "".
		/// </summary>
		public static string DecodeString(string pszData)
		{
			if(string.IsNullOrEmpty(pszData)) return "";
			StringBuilder strb=new StringBuilder();
			for(int i=0;i<pszData.Length;i++)
			{
				if(pszData[i]=='&') // collapse chars
				{
					int nEnd=pszData.IndexOf(';',i);
					if(nEnd>i && AppendDecodedToken(strb,pszData.Substring(i,nEnd-i+1)))
					{
						i=nEnd;
						continue;
					}
				}
				strb.Append(pszData[i]);
			}
			return strb.ToString();
		}

		/// <summary>
		/// Returns false for any token not listed, which tells DecodeString to keep the '&amp;'
		/// literally. &amp;lf; and &amp;quot; append CWKLNG constants rather than literal
		/// characters.
		/// </summary>
		private static bool AppendDecodedToken(StringBuilder strb, string token)
		{
			switch(token)
			{
				case "&lt;":
					strb.Append("<");
					return true;
				case "&lf;":
					strb.Append(CWKLNG.CR);
					return true;
				case "&gt;":
					strb.Append(">");
					return true;
				case "&cr;":
					strb.Append("\r");
					return true;
				case "&amp;":
					strb.Append("&");
					return true;
				case "&apos;":
					strb.Append("'");
					return true;
				case "&quot;":
					strb.Append(CWKLNG.HYP);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Escapes the five markup characters in every case. bSpecial decides whether CR and LF are
		/// also written as &amp;cr; and &amp;lf;, the forms that DecodeString turns back. Null
		/// returns an empty string. The capacity of Length+100 leaves headroom for entity growth.
		/// </summary>
		public static string EncodeString(string pszData,bool bSpecial)
		{
			if(pszData==null) return string.Empty;
  
			StringBuilder strb=new StringBuilder(pszData.Length+100);
			char ch;
			for(int i=0;i<pszData.Length;i++)
			{
				ch=pszData[i];
				switch(ch)
				{
					case '&':
					{
						strb.Append("&amp;");
						break;
					}
					case '<':
					{
						strb.Append("&lt;");
						break;
					}
					case '>':
					{
						strb.Append("&gt;");
						break;
					}
					case '\'':
					{
						strb.Append("&apos;");
						break;
					}
					case '"':
					{
						strb.Append("&quot;");
						break;
					}
					case '\r':
					{
						if(bSpecial) strb.Append("&cr;");
						else strb.Append(ch);
						break;
					}
					case '\n':
					{
						if(bSpecial) strb.Append("&lf;");
						else strb.Append(ch);
						break;
					}
					default:
					{
						strb.Append(ch);
						break;
					}
				}
			}
			return strb.ToString();
		}

		/// <summary>
		/// Walks only the BaseType chain, so it reports class inheritance and never interface
		/// implementation. Equal types count as inheriting. The walk ends with false when the chain
		/// reaches a type with no base.
		/// </summary>
		public static bool InheritsFrom(Type _type1, Type _type2)
		{
			if (_type1.Equals(_type2))
				return true;
			Type type = _type1;
			do
			{
				type = type.BaseType;
				if (type == null)
					return false;
			} while (!type.Equals(_type2));

			return true;
		}

		/// <summary>
		/// Strings come back unchanged. Other objects use their ToString(), and if that throws the
		/// result is "" rather than null.
		/// </summary>
		public static string ToString(Object b)
		{	
			if (b == null) return null;

			string res="";
			try
			{
				res=(string)b;
				return res;
			}
			catch{}
			try
			{
				res=b.ToString();
			}
			catch{}
			return res;
		}

		public static string[] ToStringArray(string s, char delim)
		{
			if(s==null) return null;
			return s.Split(delim);
		}

		/// <summary>
		/// Trims each non-empty piece in place, keeping empty pieces so that positions match
		/// ToStringArray.
		/// </summary>
		public static string[] ToTrimmedStringArray(string s, char delim)
		{
			if(s==null) return null;
			string[] res=s.Split(delim);
			if (res==null || res.Length==0) return res;
			for(int i=0;i<res.Length;i++)
			{
				if(string.IsNullOrEmpty(res[i])==false) res[i]=res[i].Trim();
			}
			return res ;
		}

		/// <summary>
		/// Skips null and empty entries, and duplicates collapse into one.
		/// </summary>
		public static HashSet<string> ToHashSet(string[] strarr)
		{
			if(strarr==null) return null;
			HashSet<string> res = new HashSet<string>();
			for (int i=0;i<strarr.Length;i++)
			{
				if (string.IsNullOrEmpty(strarr[i])) continue;
				res.Add(strarr[i]);
			}
			return res;
		}

		/// <summary>
		/// Splits the ToString form on commas without trimming and keeps empty pieces, so "a,,b"
		/// yields {"a","","b"}.
		/// </summary>
		public static HashSet<string> ToHashSet(object n)
		{
			if(n==null) return null;
			string val=ToString(n);
			if(val==null) return null;
			string[] split=val.Split(',');
			HashSet<string> hs=new HashSet<string>();
			if(split==null) return hs;
			for(int i=0;i<split.Length;i++)
			{
				hs.Add(split[i]);
			}
			return hs;
		}
		/// <summary>
		/// Each piece goes through toInt. Pieces that cannot be parsed all become 0, so "1,x,2"
		/// yields {1,0,2}.
		/// </summary>
		public static HashSet<int> toIntHashSet(object n)
		{
			if(n==null) return null;
			string val=ToString(n);
			if(val==null) return null;
			string[] split=val.Split(',');
			HashSet<int> hs=new HashSet<int>();
			if(split==null) return hs;
			for(int i=0;i<split.Length;i++)
			{
				hs.Add(toInt(split[i]));
			}
			return hs;
		}
		/// <summary>
		/// Unlike the other set builders, a null array gives an empty set here rather than null.
		/// </summary>
		public static HashSet<string> toStringHashSet(object[] arr,bool trim)
		{
			HashSet<string> hs=new HashSet<string>();
			if(arr==null) return hs;
			for(int i=0;i<arr.Length;i++)
			{
				if(trim)
					hs.Add(ToString(arr[i]).Trim());
				else
					hs.Add(ToString(arr[i]));
			}
			return hs;
		}


		/// <summary>
		/// Non-positive values return at once, so 0 does not yield the time slice and negative
		/// values never reach Thread.Sleep.
		/// </summary>
		public static void Sleep(int millisec)
		{
			if(millisec<=0) return;
			Thread.Sleep(millisec);
		}

		/// <summary>
		/// The German culture parses most date strings; the English one is chosen by
		/// toDateTimeNoTimeZone when the text contains '/'.
		/// </summary>
		public static readonly CultureInfo CultureForDateTime = CultureInfo.CreateSpecificCulture("de");
		public static readonly CultureInfo CultureForDateTimeEN = CultureInfo.CreateSpecificCulture("en");

		public static readonly DateTime NODATE = DateTime.MinValue;

		/// <summary>
		/// Unlike Jan1st1970 below, this value is 01:00 with unspecified Kind. It serves only as a
		/// second "no date" sentinel in IsValidDate.
		/// </summary>
		public static readonly DateTime DATETIME_1970=DateTime_1970();
		public static DateTime DateTime_1970()
		{
			return new DateTime(1970,1,1,1,0,0);
		}

		public static readonly DateTime DATETIME_2002=DateTime_2002();
		public static DateTime DateTime_2002()
		{
			return new DateTime(2002,1,1,1,0,0);
		}


		/// <summary>
		/// DateTime equality compares ticks and ignores Kind, so any value at exactly MinValue or
		/// at 1970-01-01 01:00 counts as invalid.
		/// </summary>
		public static bool IsValidDate(DateTime dt)
		{
			if(dt==NODATE) return false;
			if(dt==DATETIME_1970) return false;
			return true;
		}
		/// <summary>
		/// Measures milliseconds elapsed on the local clock. A date in the future gives a negative
		/// value, and a sentinel date gives 0.
		/// </summary>
		public static long GetSpanMS(DateTime dt)
		{
			if(!IsValidDate(dt)) return 0;
			TimeSpan ts=DateTime.Now-dt;
			return (long)ts.TotalMilliseconds;
		}

		/// <summary>
		/// Ignores milliseconds; the result is 0..86399.
		/// </summary>
		public static int SecondsOfDay(DateTime d)
		{
			return d.Second+d.Minute*60+d.Hour*3600;
		}

		public static int SecondsOfDay(string time)
		{
			// wants format hh:mm:ss, return -1 if invalid, -2 if null
			if(time==null) return -2;
			// Fields are read from fixed positions 0, 3 and 6, so the separators themselves are
			// never checked. A field that ToInt cannot parse counts as 0, so only numbers out of
			// range give -1. For example, "07:30:15" gives 15+1800+25200=27015.
			time=time.Trim();
			if(time.Length==0) return 0;
			int hh=0;
			if(time.Length<2)
			{
				hh=ToInt(time);
			}
			else hh=ToInt(StringUtils.Substring(time,0,2));

			if(hh>=24 || hh<0) return -1;

			int mm=ToInt(StringUtils.Substring(time,3,2));
			if(mm>=60 || mm<0) return -1;

			int ss=ToInt(StringUtils.Substring(time,6,2));
			if(ss>=60 || ss<0) return -1;

			return ss+mm*60+hh*3600;
		}

		/// <summary>
		/// Splits into hours, minutes and seconds, for example 27015 into 7, 30 and 15, and pads
		/// each field below 10 with a leading zero. Hours are not wrapped at 24, so 90000 gives 25
		/// hours.
		/// </summary>
		public static string MkeStringFromSecondsOfDay(int secOfDay)
		{
			int hours=secOfDay/3600;
			int min=(secOfDay-hours*3600)/60;
			int sec=secOfDay-hours*3600-min*60;

			string res;

			if(hours<10)
				res="0"+hours.ToString();
			else res=hours.ToString();
			if(min<10)
				res+=":0"+min.ToString();
			else res+=CWKLNG.COLON+min.ToString();
			if(sec<10)
				res+=":0"+sec.ToString();
			else res+=CWKLNG.COLON+sec.ToString();
			
			return res;
		}

		/// <summary>
		/// This is the Unix epoch in UTC, the base for the millisecond and second conversions that
		/// follow.
		/// </summary>
		private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0,0,0,DateTimeKind.Utc);
		public static long CurrentTimeMillis()
		{
			return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
		}
		/// <summary>
		/// DateTime subtraction ignores Kind, so a local dt is measured as if its clock reading
		/// were UTC.
		/// </summary>
		public static long GetMillis(DateTime dt)
		{
			return (long)(dt-Jan1st1970).TotalMilliseconds;
		}
		/// <summary>UTC time of secs seconds since 1.1.1970 (e.g. a navigation app's ETA).</summary>
		public static DateTime toDateTimeFromSecs(long secs)
		{
			return Jan1st1970.AddSeconds(secs);
		}

		/// <summary>
		/// Both parts follow the current thread culture, so the output format varies with it.
		/// </summary>
		public static string GetDateTime()
		{
			System.DateTime now = System.DateTime.Now;
			return now.ToShortDateString() + CWKLNG.BL + now.ToLongTimeString();
		}
		public static string GetDateTime(DateTime time)
		{
			return time.ToShortDateString() + CWKLNG.BL + time.ToLongTimeString();
		}
		public static string GetShortDateTime()
		{
			System.DateTime now = System.DateTime.Now;
			return now.ToShortDateString() + CWKLNG.BL + now.ToShortTimeString();
		}
		public static string GetShortDateTime(DateTime time)
		{
			return time.ToShortDateString() + CWKLNG.BL + time.ToShortTimeString();
		}
		public static string GetSQLDateTime()
		{
			return GetSQLDateTime(System.DateTime.Now);
		}
		/// <summary>
		/// Month, day, hour, minute and second are zero-padded to two digits, for example 3 becomes
		/// "03". The year is written unpadded.
		/// </summary>
		public static string GetSQLDateTime(DateTime time)
		{
			return (time.Year).ToString() + "-" + ((time.Month<10)?"0":"") + time.Month.ToString() + "-" + ((time.Day<10)?"0":"") + time.Day.ToString()
				+ CWKLNG.BL + ((time.Hour<10)?"0":"") + time.Hour.ToString() + CWKLNG.COLON + ((time.Minute<10)?"0":"") + time.Minute.ToString() + CWKLNG.COLON + ((time.Second<10)?"0":"") + time.Second.ToString();
		}

		/// <summary>
		/// Returns the earlier of the two, with a tie giving t2. If either argument is null, the
		/// other is converted alone, and two nulls give NODATE. Because NODATE is MinValue, any
		/// unparseable non-null value counts as earliest.
		/// </summary>
		public static DateTime FirstDateTime(object t1, object t2)
		{
			if(t1==null) return toDateTimeNoTimeZone(t2);
			if(t2==null) return toDateTimeNoTimeZone(t1);
			
			if (toDateTimeNoTimeZone(t1) >= toDateTimeNoTimeZone(t2) ) return toDateTimeNoTimeZone(t2);
			return toDateTimeNoTimeZone(t1);
		}

		/// <summary>
		/// Works like FirstDateTime but picks the later value, with a tie again giving t2.
		/// </summary>
		public static DateTime LastDateTime(object t1, object t2)
		{
			if(t1==null) return toDateTimeNoTimeZone(t2);
			if(t2==null) return toDateTimeNoTimeZone(t1);

			if (toDateTimeNoTimeZone(t1) <= toDateTimeNoTimeZone(t2) ) return toDateTimeNoTimeZone(t2);

			return toDateTimeNoTimeZone(t1);
		}

		/// <summary>
		/// Reduces t2a and t3 first, then compares the result with t1.
		/// </summary>
		public static DateTime FirstDateTime(object t1, object t2a, object t3)
		{
			DateTime tt3 = FirstDateTime(t2a, t3);
			if(t1==null) return tt3;
			if (toDateTimeNoTimeZone(t1) < tt3 ) return toDateTimeNoTimeZone(t1);
			return tt3;
		}

		/// <summary>
		/// Same result as LastDateTime, except that a tie returns t1.
		/// </summary>
		public static DateTime DateTimeMostRecent(object t1, object t2)
		{
			if(t1==null) return toDateTimeNoTimeZone(t2);
			if(t2==null) return toDateTimeNoTimeZone(t1);

			if (toDateTimeNoTimeZone(t1) >= toDateTimeNoTimeZone(t2) ) return toDateTimeNoTimeZone(t1);
			return toDateTimeNoTimeZone(t2);
		}

		public static DateTime DateTimeMostRecent(object t1, object t2a, object t3)
		{
			DateTime tt3 = DateTimeMostRecent(t2a, t3);
			if(t1==null) return tt3;
			if (toDateTimeNoTimeZone(t1) >= tt3 ) return toDateTimeNoTimeZone(t1);
			return tt3;
		}
	
		/// <summary>
		/// Reads the date as ddMMyy and the time as hhmmss and assumes the 2000s. It parses the
		/// result with a +00 offset, so Parse yields local time, which ToUniversalTime turns back
		/// into UTC. Inputs that are too short or cannot be parsed give NODATE.
		/// </summary>
		public static DateTime toDateTimeGPS(string time, string date)
		{
			if(time==null || date==null) return WkUtil.NODATE;
			try
			{
				DateTime d=System.DateTime.Parse(
					"20"
					+date.Substring(4,2)+"-"+date.Substring(2,2)+"-"+date.Substring(0,2)+CWKLNG.BL
					+time.Substring(0,2)+CWKLNG.COLON+time.Substring(2,2)+CWKLNG.COLON+time.Substring(4,2)+"+00", CultureForDateTime);
				return d.ToUniversalTime();
			}
			catch{}
			return WkUtil.NODATE;
		}

		/// <summary>
		/// ToUniversalTime treats an unspecified Kind as local. Adding back the difference restores
		/// the original clock reading with Kind Utc. For example, 10:00 local at UTC+2 becomes
		/// 08:00 UTC, plus 2h, giving 10:00 UTC.
		/// </summary>
		public static DateTime SetDateTimeKindToUTC(DateTime d)
		{
			if(d.Kind==DateTimeKind.Utc) return d;
			DateTime dlocal=d.ToUniversalTime();
			return dlocal.AddTicks(d.Subtract(dlocal).Ticks);
		}


		// "yyyy-MM-dd HH:mm:ss"
		public static DateTime toDateTimeNoTimeZone(object d)
		{
			// Works through the cases in order: null or DBNull, a boxed DateTime, a non-string
			// (NODATE), a culture parse, the first 19 characters, and finally a compact form
			// starting with "20".
			if(d==null) return WkUtil.NODATE;
			if(d.GetType()==typeof(DBNull)) return WkUtil.NODATE;

			try
			{
				return (DateTime)d;
			}
			catch(InvalidCastException){}

			string st;
			try{
				st=(string)d;
			}
			catch
			{
				return WkUtil.NODATE;
			}

			try
			{
				// A '/' after the first character selects the English culture, otherwise the
				// German one is used.
				return System.DateTime.Parse(st, (st.IndexOf('/')>0)? CultureForDateTimeEN:CultureForDateTime);
			}
			catch{}

			string trimmed="";
			// Twenty or more characters may carry a fraction or zone after "yyyy-MM-dd HH:mm:ss",
			// so the first 19 are retried alone.
			if(st.Length>=20)
			{
				trimmed=st.Substring(0,19);
				try
				{
					return System.DateTime.Parse(trimmed, (st.IndexOf('/')>0)? CultureForDateTimeEN:CultureForDateTime);
				}
				catch{}
			}
			try
			{
				// Handles compact text such as yyyyMMddHHmmss with an optional zone. It is cut at
				// the first '-' found after position 0, or else at the first '+', and then rebuilt
				// with separators.
				if(st.StartsWith("20"))
				{
					int off=st.IndexOf('-');
					if(off<1) off=st.IndexOf('+');
					if(off>0) st=st.Substring(0,off);
					trimmed=st.Substring(0,4)+"-"+st.Substring(4,2)+"-"+st.Substring(6,2);
					try
					{
						// The whole right side is built before the += takes effect, so the time
						// part is added only when all of its pieces exist. Substring(12) keeps the
						// rest, including any fraction.
						trimmed+=CWKLNG.BL+st.Substring(8,2)+CWKLNG.COLON+st.Substring(10,2)+CWKLNG.COLON+st.Substring(12);
					}
					catch{}
					return System.DateTime.Parse(trimmed, CultureForDateTime);
				}
			}
			catch{}
			return WkUtil.NODATE;
		}

		/// <summary>
		/// Only UTC-kind values are converted, and NODATE is passed through unchanged.
		/// </summary>
		public static DateTime ToLocalTime(DateTime d)
		{
			if(d==NODATE || d.Kind!=DateTimeKind.Utc)
				return d;
			return d.ToLocalTime();
		}

		/// <summary>
		/// Both 0.0 and -0.0 compare equal to 0 and return "0".
		/// </summary>
		public static string ToString(double x)
		{
			if(x==0) return "0";
			try
			{
				return string.Format(CultureInfo.InvariantCulture,"{0}",x).Replace(',','.');
			}
			catch{}
			return null;
		}
		public static string ToString(int x)
		{
			if(x==0) return "0";
			try
			{
				return string.Format(CultureInfo.InvariantCulture,"{0}",x);
			}
			catch{}
			return null;
		}
		public static double ToDouble(string n,double def)
		{
			if(string.IsNullOrEmpty(n)) return def;
			double d;
			if(double.TryParse(n,out d)==false)
				return def;
			return d;
		}
		/// <summary>
		/// Unboxing succeeds only for a boxed double; other numeric types take the string path.
		/// Commas become points, so "1,5" gives 1.5, but "1.234,5" fails and gives 0.
		/// </summary>
		public static double ToDouble(object n)
		{
			if(n==null) return 0;
			try	{	return (double)n; } catch{}
			string sn=n.ToString() ?? "";
			sn=sn.Replace(",","."); // for Internationalisierung
			try { return double.Parse(sn, CultureInfo.InvariantCulture); }catch{}
			return 0;
		}

		/// <summary>
		/// Only a boxed long unboxes directly; a boxed int such as 42 is parsed from "42".
		/// </summary>
		public static long ToLong(object n)
		{
			if(n==null) return 0;
			try
			{
				return (long)n;
			}
			catch{}
			try
			{
				return long.Parse(n.ToString() ?? "", CultureInfo.InvariantCulture);
			}
			catch{ return 0; }
		}

		/// <summary>
		/// Returns false only when key or line is empty or the key is absent. It reports true
		/// without changing anything when val is empty under dontReplaceIfValEmpty, or when key
		/// equals val. For example, "a %N% b" with key "%N%", val "x" and valToUpper becomes "a X
		/// b".
		/// </summary>
		public static bool ReplaceStr(ref string strZeile,string key,string val,bool dontReplaceIfValEmpty,
			bool valToUpper)
		{
			if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(strZeile) || strZeile.IndexOf(key)<0) return false;
			if(dontReplaceIfValEmpty)
			{
				if(string.IsNullOrEmpty(val)) return true;
			}
			if(key==val) return true;
			if(val==null) val="";
			else
			if(valToUpper) 
			{
				val=val.ToUpper();
			}
			strZeile=strZeile.Replace(key,val);
			return true;
		}

		/// <summary>
		/// Widens every byte to the char with the same code, so bytes 128..255 are kept rather than
		/// turned into '?'. Returns the number of chars appended.
		/// </summary>
		public static int ToStringBuilderASCII(byte[] inputBytes, StringBuilder outputData)
		{//converts the input byte array to a character String appended to outputdata
			if(inputBytes==null || outputData==null) return 0;
			if(outputData.Capacity<inputBytes.Length) outputData.Capacity=inputBytes.Length+20;
			int i=0;
			for (; i < inputBytes.Length; i++)
			{
				outputData.Append((char)inputBytes[i]);
			}
			return i;
		}
		
		public static bool IsDigit(char c)
		{
			if(c<'0' || c>'9') return false;
			return true;
		}

		/// <summary>
		/// Trims whitespace first, so "  007" gives "7" and "000" gives "".
		/// </summary>
		public static string DeleteLeading0(string str)
		{
			if(string.IsNullOrEmpty(str))return str;
			return str.Trim().TrimStart('0');
		}

		public static int ToInt(string str)
		{
			if(string.IsNullOrEmpty(str))return 0;

			int result;
			if (int.TryParse(str, out result)) return result;
			return 0;
		}

		/// <summary>
		/// A leading sign is handled by recursion, so "-007" becomes -7. Text that TryParse rejects
		/// gives 0.
		/// </summary>
		public static int TointRemoveLeading0(string s)
		{
			if(s==null) return 0;
			s=s.Trim();
			if(s.Length==0) return 0;
			if(s.StartsWith("-")) return -TointRemoveLeading0(s.Substring(1));			
			if(s.StartsWith("+")) return TointRemoveLeading0(s.Substring(1));			
			while(s.StartsWith("0"))
			{
				s=s.Substring(1);
			}
			if(s.Length==0) return 0;
			int res;
			if(!int.TryParse(s,out res)) return 0;
			return res;
		}

		/// <summary>
		/// A non-digit also returns 0, which cannot be told apart from '0'.
		/// </summary>
		public static int ToInt(char c)
		{
			if(c<'0' || c>'9') return 0;
			return c-'0';
		}

		/// <summary>
		/// Strings are parsed, int, byte and short are unboxed, and anything else is unboxed as
		/// long. A boxed double or any other type throws and gives 0.
		/// </summary>
		private static int FtoInt(object x)
		{
			if(x==null) return 0;
			if(x is DBNull) return 0;
			try
			{
				if(x is string)
				{
					int res;
					if (int.TryParse((string)x, out res)) return res;
					return 0;
				}
				if(x is int)
					return (int)x;
				if (x is byte)
					return (byte)x;
				if(x is short)
					return (short)x;
				return (int)(long)x;
			}
			catch
			{
				return 0;
			}
		}

		private static string FtoString(object x)
		{
			if(x==null) return String.Empty;
			if(x is DBNull) return string.Empty;
			if(x is string) return (string)x;
			try
			{
				return x.ToString();
			}
			catch
			{
				return String.Empty;
			}
		}
		
		/// <summary>
		/// Strings holding a positive integer, or "true" in one of three casings, count as true;
		/// other strings fall through to FtoInt and give false. Non-strings are unboxed as bool. A
		/// boxed int, or null, throws inside the try and ends in FtoInt, so boxed 1 gives true and
		/// null gives false.
		/// </summary>
		public static bool FtoBool(object x)
		{
			if(x is DBNull) return false;
			try
			{
				if(x is string) 
				{
					int res;
					if (int.TryParse((string)x, out res))
						return res > 0;
					if ("true".Equals(x))
						return true;
					if("TRUE".Equals(x))
						return true;
					if ("True".Equals(x))
						return true; 
				}
				else
					return (bool)x;
			}
			catch{}
			return FtoInt(x)>0;
		}

		public static int toInt(object n)
		{
			return ToInt(n,0);
		}

		/// <summary>
		/// After a direct unbox and an invariant parse, it falls back to the leading digit run, so
		/// "12abc" gives 12. A sign or leading space stops the run at once, so "-3kg" gives def.
		/// </summary>
		public static int ToInt(object n,int def)
		{
			if(n==null) return def;
			try	{	return (int)n; } catch{}

			string sn=n.ToString() ?? "";
			try { return int.Parse(sn, CultureInfo.InvariantCulture); }catch{}
			int i=0;
			for(;i<sn.Length;i++)
			{
				char c=sn[i];
				if(c>'9' || c<'0') break;
			}
			try { return int.Parse(sn.Substring(0,i).Trim(),CultureInfo.InvariantCulture); }catch{}
			return def;
		}
	
		/// <summary>
		/// Uses ASCII decoding, so bytes above 127 become '?', unlike the widening ToString(byte[],
		/// char, int, int).
		/// </summary>
		public static string ToString (Byte[] b) 
		{
			if( b == null )	return null;
			return ToString(b,b.Length);
		}
		public static string ToString (Byte[] b, int len) 
		{
			if( b == null )	return null;
    
			return System.Text.Encoding.ASCII.GetString(b, 0,len);
		}

		public static string ToString (Byte[] b, int ofs,int len) 
		{
			if( b == null )	return null;
			return System.Text.Encoding.ASCII.GetString(b, ofs,len);
		}
	
		/// <summary>
		/// An empty delim becomes ",". The order follows the set's enumeration, which is not
		/// guaranteed.
		/// </summary>
		public static string ToString(HashSet<string> hs, string delim)
		{
			if(hs==null) return null;
			if(hs.Count==0) return "";
			StringBuilder strb=new StringBuilder();
			if(string.IsNullOrEmpty(delim)) delim=",";
			foreach(string ss in hs)
			{
				if(strb.Length>0)strb.Append(delim);
				strb.Append(ss);
			}
			return strb.ToString();
		}

		/// <summary>
		/// Each entry is written as key, TAB, value, with entries separated by delim. Values go
		/// through ToString(object).
		/// </summary>
		public static string ToString(Hashtable ht, string delim)
		{
			if(ht==null) return null;
			if(ht.Count==0) return "";
			StringBuilder strb=new StringBuilder();
			if(string.IsNullOrEmpty(delim)) delim=",";
			foreach(object ss in ht.Keys)
			{
				if(strb.Length>0)strb.Append(delim);
				strb.Append(ss.ToString());
				strb.Append("\t");
				strb.Append(ToString(ht[ss]));
			}
			return strb.ToString();
		}

		/// <summary>
		/// A single element is returned as it is; otherwise elements are joined with delim in array
		/// order.
		/// </summary>
		public static string ToString(string[] strArr,char delim)
		{
			if( strArr == null ) return null;
			if( strArr.Length ==0 ) return "";
			if( strArr.Length ==1 ) return strArr[0];
			StringBuilder buf= null;
			foreach(string ss in strArr) 
			{
				if(buf==null)
				{
					buf=new StringBuilder();
					buf=buf.Append(ss);
				}
				else
				{
					buf.Append(delim);
					buf.Append(ss);
				}
			}
			return buf.ToString();
		}

		/// <summary>
		/// Keeps only the low 8 bits of each char, so anything above U+00FF loses its high byte.
		/// </summary>
		public static byte[] ToByteArray(string input)
		{
			if(input==null) return null;
			if(input.Length==0) return new byte[0];
			byte[] res = new byte[input.Length];
			for(int i=0;i<input.Length;i++)
			{
				res[i]=(byte)input[i];
			}
			return res;
		}
		public static byte[] ToByteArray(StringBuilder input)
		{
			if(input==null) return null;
			if(input.Length==0) return new byte[0];
			byte[] res = new byte[input.Length];
			for(int i=0;i<input.Length;i++)
			{
				res[i]=(byte)input[i];
			}
			return res;
		}
		/// <summary>
		/// The result always has len bytes; when the input runs out first, the remaining bytes stay
		/// 0.
		/// </summary>
		public static byte[] ToByteArray(char[] input, int ofs, int len)
		{
			if(input==null) return null;
			if(input.Length==0 || len<=0) return new byte[0];
			byte[] res = new byte[len];
			for(int i=ofs;i<input.Length && i<len+ofs;i++)
			{
				res[i-ofs]=(byte)input[i];
			}
			return res;
		}
		/// <summary>
		/// Writes to result at the same index as the source, not from 0, and returns the index
		/// after the last write rather than a count. For example, ofs 2 and len 3 fill result[2..4]
		/// and return 5.
		/// </summary>
		public static int ToByteArray(char[] input, int ofs, int len, byte[] result)
		{
			if(input==null || result==null) return -1;
			if(input.Length==0 || len<=0) return 0;
			int i=ofs;
			for(;i<input.Length && i<result.Length && i<len+ofs;i++)
			{
				result[i]=(byte)input[i];
			}
			return i;
		}
		
		
		public class WkCPoint
		{
			public static readonly double m_sdInvGrad=1/180.0;
			public double x,y;
		}


		/// <summary>
		/// Scales linearly and truncates to whole numbers, although x and y are doubles. For
		/// example, longitude 0 with nFaktorX 0 gives x=1500000, and latitude 0 with nFaktorY 0
		/// gives y=-2845000.
		/// </summary>
		public static WkCPoint WGS84ToValralix(double dLatitude,double dLongitude,int nFaktorX,int nFaktorY)
		{
		  WkCPoint wkPt=new WkCPoint();

		  wkPt.x= (int)( (dLongitude+nFaktorX)/180.0*12550000.0+1500000.0 );
		  wkPt.y= (int)( (dLatitude+nFaktorY)/180.0*17000000.0-2845000.0 );

		  return(wkPt);
		}

		/// <summary>
		/// Inverse of WGS84ToValralix, using the same offsets. The parameter order is latitude
		/// first, but x still receives longitude and y latitude.
		/// </summary>
		public static WkCPoint ValralixToWGS84(int iLatitude,int iLongitude,int nFaktorX,int nFaktorY)
		{
			WkCPoint wkPt=new WkCPoint();
			// Because WGS84ToValralix truncates, a round trip matches the original coordinates
			// only approximately.
			wkPt.x=(iLongitude-1500000.0)/12550000.0*180.0-nFaktorX ;
			wkPt.y=(iLatitude+2845000.0)/17000000.0*180.0-nFaktorY;
		  return(wkPt);
		}

		/// <summary>
		/// Reads one char at a time with a state machine: status 0 gathers the key, 1 the value
		/// after '=', and 2 the group name after '['. Each end of line or end of stream commits a
		/// non-empty key through PutNoUpdate, and a line with an empty key is dropped. Keys and
		/// values are not trimmed. Returns -1 when props is null or anything throws.
		/// </summary>
		public static int Load( StreamReader reader, ObjectMatrix props, StringBuilder strb )
		{
			if( props == null ) return -1;
			try
			{
				int zeile=0;
				int ch;
				int status=0;
				string gruppe="";
				string key="";
				string val="";
				while(true)
				{
					ch=reader.Read();
					// Counts every Read call, including the final -1, so the result is the number
					// of characters plus one, not lines.
					zeile++;
					if( ch == '\n' || ch == '\r' || ch<0 )
					{
						status=0;
						if(key.Length==0)
						{
							if(ch<0) break;
							continue;
						}
						// The stored value has the token replaced by CRLF, but the log line in
						// strb shows the raw value.
						if(val.IndexOf(CWKLNG.NOWKT("&cr;"))>=0)
						{
							string repVal=val.Replace(CWKLNG.NOWKT("&cr;"), CWKLNG.CRLF);
							// Only entries for which PutNoUpdate returns a positive value are
							// logged to strb.
							if(props.PutNoUpdate(gruppe,key, repVal) > 0) 
							{
								if(strb!=null) 
									strb.Append(CWKLNG.BEB+gruppe+"]"+key
										+"="+val+"\n");
							}
						}
						else 
						if( props.PutNoUpdate( gruppe,key, val ) > 0 ) 
						{
							if(strb!=null) 
								strb.Append(CWKLNG.BEB+gruppe+"]"+key
									+"="+val+"\n");
						}
						key="";
						val="";
						if(ch<0)break;
					}
					else
					if( ch<' ' && ch!='\t' )
					{
						status=0;
					}
					else
					if( ch=='=' && status==0 ) 
					{
						status=1;
						val="";
					}
					else
					if( ch=='[' && status!=1 ) 
					{
						status=2;
						gruppe="";
					}
					else
					if( ch==']' && status!=1 )
					{
						// Closing a group header discards any key or value collected on that line.
						status=0;
						key="";
						val="";
					}
					else
					if( status==0) 
					{
						key+=((char)ch).ToString();
					}
					else
					if( status==1)
					{
						val+=((char)ch).ToString();
					}
					else
					if( status==2)
					{
						gruppe+=((char)ch).ToString();
					}
				}
				// The reader is closed only when the stream reaches its end without an exception.
				reader.Close();
				return zeile;
			}
			catch{}
			return -1;
		}
	}
}
