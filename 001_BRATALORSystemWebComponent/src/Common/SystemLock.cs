/*
 * Decides whether a given serial or trial key unlocks the system. CheckSerialNo is the entry
 * point. It first asks CheckTrialKey whether the key is the fixed superCode or a time-limited
 * trial key still inside its window. Only if that fails does it compare the key with a serial
 * derived from this machine. That serial comes from GetHostID, which reads a CPU identifier, and
 * GenerateSerialNo(string), which turns it into an eight-character uppercase code. All members are
 * static, and superCode is the only shared state, read by both checks.
 */
using System;
using System.Web;

using BRATALOR.Utility;

namespace BRATALOR.SystemWebComponent.Common
{
	/// <summary>
	/// Has no instance state; every member is static, so callers use the class name directly and
	/// never need an instance.
	/// </summary>
	public class SystemLock
	{
		/// <summary>
		/// Fixed key accepted on any machine and at any time. CheckTrialKey tests it first, so it
		/// passes before any clock or hardware comparison is made.
		/// </summary>
		private static string superCode="08MOSPKUDUNCUQ18";
		/// <summary>
		/// Empty constructor. Nothing in the class depends on an instance, so creating one has no
		/// effect on any check.
		/// </summary>
		public SystemLock()
		{
			
		}
		
		/// <summary>
		/// Produces the serial expected for the machine running this code. CheckSerialNo calls it
		/// on every check, so the CPU id is read again each time.
		/// </summary>
		public static string GenerateSerialNo()
		{
			// The serial is bound to whatever MachineInfo.GetCPUId returns here. If that value
			// changes, for example after a hardware move, a previously issued serial stops
			// matching.
			string tmpMachineKey = GetHostID();
			return GenerateSerialNo(tmpMachineKey);
		}

		/// <summary>
		/// Public so an installer or admin page can show the raw host id. That id can be passed to
		/// the overload below on another machine to issue a serial.
		/// </summary>
		public static string GetHostID()
		{
			return MachineInfo.GetCPUId();
		}

		/// <summary>
		/// Deterministic mapping from a machine key to a serial. The same input always yields the
		/// same eight characters, provided SYSEncrypt is deterministic. This lets a serial be
		/// computed away from the target machine and later verified on it.
		/// </summary>
		public static string GenerateSerialNo(string mMachineKey)
		{

			// Keeps only the first eight characters of the encrypted text and uppercases them. For
			// example, an encrypted value starting "aB3xY9qZ..." becomes "AB3XY9QZ". Substring
			// throws ArgumentOutOfRangeException if SYSEncrypt returns fewer than eight
			// characters, and that exception propagates to CheckSerialNo.
			string tmpSerialNo = SystemUtility.SYSEncrypt(mMachineKey).Substring(0,8).ToUpper();
			return tmpSerialNo;
		}


		/// <summary>
		/// Returns true if the given string is an unexpired trial key, the superCode, or exactly
		/// the serial generated for this machine. Comparisons use C# string equality, which is
		/// ordinal and case-sensitive. A lowercase form of a valid machine serial is therefore
		/// rejected, because GenerateSerialNo always uppercases.
		/// </summary>
		public static bool CheckSerialNo(string mGivenSerialNo)
		{
			// Trial and superCode keys are tested first. They are plain string comparisons, so a
			// matching key is accepted without reading the CPU id or encrypting anything.
			if (CheckTrialKey(mGivenSerialNo))
			{
				return true;
			}

			// Reached only when the trial check failed. This calls GenerateSerialNo(), which reads
			// hardware and encrypts, so any exception from those steps surfaces here. A null or
			// empty argument simply fails both comparisons, unless generation throws first.
			if (mGivenSerialNo!=GenerateSerialNo() && mGivenSerialNo!=superCode) 
			{
				// The key matches neither the machine serial nor superCode, so the system stays
				// locked.
				return false;
			}
			else
			{
				// Reached when the key equals the machine serial or superCode.
				return true;

			}
		}


		/// <summary>
		/// Checks the key against a fixed list. superCode is accepted unconditionally. Each other
		/// listed key is accepted only until its own cutoff. Checks run top to bottom and the first
		/// match returns, so order only matters for speed. A null or unlisted key falls through
		/// every line and returns false.
		/// </summary>
		public static bool CheckTrialKey(string trialKey)
		{
			// Permanent acceptance, with no date condition. This is why CheckSerialNo can accept
			// superCode even before its own comparison.
			if(trialKey == superCode) return true;
			// Each line from here pairs one exact key with one cutoff. The key passes only while
			// DateTime.Now is strictly earlier than that cutoff. The cutoff is built with
			// unspecified kind at midnight, and DateTime.Now is local time, so expiry follows the
			// host's clock and time zone. Example: a key whose cutoff is midnight on the first of
			// some month is accepted at 23:59 the day before and refused from midnight on. Setting
			// the host clock back makes an expired key pass again.
			if(trialKey == "01GDENURNTTOWA07" && DateTime.Now < new DateTime(2007, 1, 1)) return true;
			// Same rule as the line above: exact match, and valid only while the local time is
			// before this line's own cutoff.
			if(trialKey == "02AEQLVPSWWNFB07" && DateTime.Now < new DateTime(2007, 2, 1)) return true;
			if(trialKey == "03CNDDBHMWLSTC07" && DateTime.Now < new DateTime(2007, 3, 1)) return true;
			if(trialKey == "04PONWAAGLLBAW07" && DateTime.Now < new DateTime(2007, 4, 1)) return true;
			if(trialKey == "05VVEEIQYSXDKG07" && DateTime.Now < new DateTime(2007, 5, 1)) return true;
			if(trialKey == "06OKRLCANGJOVH07" && DateTime.Now < new DateTime(2007, 6, 1)) return true;
			if(trialKey == "07BUWWGSPBMGGE07" && DateTime.Now < new DateTime(2007, 7, 1)) return true;
			if(trialKey == "08CINUTBDMDGIO07" && DateTime.Now < new DateTime(2007, 8, 1)) return true;
			if(trialKey == "09HTILMSNHAWCM07" && DateTime.Now < new DateTime(2007, 9, 1)) return true;
			if(trialKey == "10TBLENJTHDNIT07" && DateTime.Now < new DateTime(2007, 10, 1)) return true;
			if(trialKey == "11LSMHKJDUMHOL07" && DateTime.Now < new DateTime(2007, 11, 1)) return true;
			if(trialKey == "12JDOTSYEFFBBR07" && DateTime.Now < new DateTime(2007, 12, 1)) return true;
			if(trialKey == "01PXYTLALTLOYS08" && DateTime.Now < new DateTime(2008, 1, 1)) return true;
			if(trialKey == "02GFVQSGALMYTJ08" && DateTime.Now < new DateTime(2008, 2, 1)) return true;
			if(trialKey == "03UAOEIDNKRTQM08" && DateTime.Now < new DateTime(2008, 3, 1)) return true;
			if(trialKey == "04JJILVUAUEUMM08" && DateTime.Now < new DateTime(2008, 4, 1)) return true;
			if(trialKey == "05CNLYAOFQDPXL08" && DateTime.Now < new DateTime(2008, 5, 1)) return true;
			if(trialKey == "06LGKHBOBMNJGJ08" && DateTime.Now < new DateTime(2008, 6, 1)) return true;
			if(trialKey == "07WOPRXYFAMBBU08" && DateTime.Now < new DateTime(2008, 7, 1)) return true;
			if(trialKey == "08QOJCNAITKWAO08" && DateTime.Now < new DateTime(2008, 8, 1)) return true;
			if(trialKey == "09JSTOSAXSGCBL08" && DateTime.Now < new DateTime(2008, 9, 1)) return true;
			if(trialKey == "10XNRDKXYJFPQM08" && DateTime.Now < new DateTime(2008, 10, 1)) return true;
			if(trialKey == "11FXXNALXANBIF08" && DateTime.Now < new DateTime(2008, 11, 1)) return true;
			if(trialKey == "12FPGMDHNOMWDA08" && DateTime.Now < new DateTime(2008, 12, 1)) return true;
			if(trialKey == "01HEJLXPISBHJT09" && DateTime.Now < new DateTime(2009, 1, 1)) return true;
			if(trialKey == "02CKSTDAWWFMXT09" && DateTime.Now < new DateTime(2009, 2, 1)) return true;
			if(trialKey == "03RLGXBCYIUWFU09" && DateTime.Now < new DateTime(2009, 3, 1)) return true;
			if(trialKey == "04CMCXSODXGLKR09" && DateTime.Now < new DateTime(2009, 4, 1)) return true;
			if(trialKey == "05OTKLYGUUGPTL09" && DateTime.Now < new DateTime(2009, 5, 1)) return true;
			if(trialKey == "06JKQYHBYEEWRQ09" && DateTime.Now < new DateTime(2009, 6, 1)) return true;
			if(trialKey == "07XYEPIAMGBNJH09" && DateTime.Now < new DateTime(2009, 7, 1)) return true;
			if(trialKey == "08QNINCKOMRQNH09" && DateTime.Now < new DateTime(2009, 8, 1)) return true;
			if(trialKey == "09WEPFLGNQBTNY09" && DateTime.Now < new DateTime(2009, 9, 1)) return true;
			if(trialKey == "10CELGCNJUBJIT09" && DateTime.Now < new DateTime(2009, 10, 1)) return true;
			if(trialKey == "11RLBSIFXHKVSE09" && DateTime.Now < new DateTime(2009, 11, 1)) return true;
			if(trialKey == "12JHTUASFVYILX09" && DateTime.Now < new DateTime(2009, 12, 1)) return true;
			if(trialKey == "01YIJEGSGNVVNA10" && DateTime.Now < new DateTime(2010, 1, 1)) return true;
			if(trialKey == "02ETHVUGOGKGVU10" && DateTime.Now < new DateTime(2010, 2, 1)) return true;
			if(trialKey == "03SOUIDLTJACTA10" && DateTime.Now < new DateTime(2010, 3, 1)) return true;
			if(trialKey == "04UTAROFIMTSPF10" && DateTime.Now < new DateTime(2010, 4, 1)) return true;
			if(trialKey == "05KIBSTEMRLOKQ10" && DateTime.Now < new DateTime(2010, 5, 1)) return true;
			if(trialKey == "06WXJKBEACAHBB10" && DateTime.Now < new DateTime(2010, 6, 1)) return true;
			if(trialKey == "07FVQFXIBYYPWU10" && DateTime.Now < new DateTime(2010, 7, 1)) return true;
			if(trialKey == "08JAOUPBNFIJUQ10" && DateTime.Now < new DateTime(2010, 8, 1)) return true;
			if(trialKey == "09VWLPSNFDGYNW10" && DateTime.Now < new DateTime(2010, 9, 1)) return true;
			if(trialKey == "10NHTCNKRHANAB10" && DateTime.Now < new DateTime(2010, 10, 1)) return true;
			if(trialKey == "11OFLXSUSVBAJA10" && DateTime.Now < new DateTime(2010, 11, 1)) return true;
			if(trialKey == "12WLGLJTNKMRGH10" && DateTime.Now < new DateTime(2010, 12, 1)) return true;
			if(trialKey == "01HLRWQNPHWKAN11" && DateTime.Now < new DateTime(2011, 1, 1)) return true;
			if(trialKey == "02BGKKGRVMWSFC11" && DateTime.Now < new DateTime(2011, 2, 1)) return true;
			if(trialKey == "03EGWGAONWXEQH11" && DateTime.Now < new DateTime(2011, 3, 1)) return true;
			if(trialKey == "04DUENKCCMKRJD11" && DateTime.Now < new DateTime(2011, 4, 1)) return true;
			if(trialKey == "05JCEUUTKOFPSK11" && DateTime.Now < new DateTime(2011, 5, 1)) return true;
			if(trialKey == "06PIGIVDPWOCHK11" && DateTime.Now < new DateTime(2011, 6, 1)) return true;
			if(trialKey == "07MICUPRQLVSWW11" && DateTime.Now < new DateTime(2011, 7, 1)) return true;
			if(trialKey == "08JSBDSCBNBSWB11" && DateTime.Now < new DateTime(2011, 8, 1)) return true;
			if(trialKey == "09UTQGCMNGUSHM11" && DateTime.Now < new DateTime(2011, 9, 1)) return true;
			if(trialKey == "10ROXNXHOWLJXC11" && DateTime.Now < new DateTime(2011, 10, 1)) return true;
			if(trialKey == "11CLDMBTISKAAU11" && DateTime.Now < new DateTime(2011, 11, 1)) return true;
			if(trialKey == "12BJIJEQCPKNLE11" && DateTime.Now < new DateTime(2011, 12, 1)) return true;
			if(trialKey == "01DMOTEAPLVNEQ12" && DateTime.Now < new DateTime(2012, 1, 1)) return true;
			if(trialKey == "02IBEAKNCQNDMO12" && DateTime.Now < new DateTime(2012, 2, 1)) return true;
			if(trialKey == "03XFRUGHQNYXJN12" && DateTime.Now < new DateTime(2012, 3, 1)) return true;
			if(trialKey == "04EOOKKOYMEQAD12" && DateTime.Now < new DateTime(2012, 4, 1)) return true;
			if(trialKey == "05LBFWLUPAAAVX12" && DateTime.Now < new DateTime(2012, 5, 1)) return true;
			if(trialKey == "06HUENVQRKRQVU12" && DateTime.Now < new DateTime(2012, 6, 1)) return true;
			if(trialKey == "07YQGYDYJGFOJE12" && DateTime.Now < new DateTime(2012, 7, 1)) return true;
			if(trialKey == "08BTBEHINESPDO12" && DateTime.Now < new DateTime(2012, 8, 1)) return true;
			if(trialKey == "09JKPNYOLTFJWU12" && DateTime.Now < new DateTime(2012, 9, 1)) return true;
			if(trialKey == "10NQVAQOSSLYLB12" && DateTime.Now < new DateTime(2012, 10, 1)) return true;
			if(trialKey == "11OMCIDQCINQOS12" && DateTime.Now < new DateTime(2012, 11, 1)) return true;
			if(trialKey == "12JUHPDOYQWGPQ12" && DateTime.Now < new DateTime(2012, 12, 1)) return true;
			// Keys are independent of one another. An expired earlier key does not affect later
			// ones, and a later key works even if earlier ones were never used.
			if(trialKey == "01MMNDWJDKXNYL13" && DateTime.Now < new DateTime(2013, 1, 1)) return true;
			if(trialKey == "02MCQOHOGVBDQV13" && DateTime.Now < new DateTime(2013, 2, 1)) return true;
			if(trialKey == "03HCPWATEHVLVP13" && DateTime.Now < new DateTime(2013, 3, 1)) return true;
			if(trialKey == "04DXLDNETUUUDA13" && DateTime.Now < new DateTime(2013, 4, 1)) return true;
			if(trialKey == "05WKJHYSOIVRVT13" && DateTime.Now < new DateTime(2013, 5, 1)) return true;
			if(trialKey == "06TGJDJRPBGALI13" && DateTime.Now < new DateTime(2013, 6, 1)) return true;
			if(trialKey == "07CDIWJVALYOYP13" && DateTime.Now < new DateTime(2013, 7, 1)) return true;
			if(trialKey == "08KWHCVMTKBRJG13" && DateTime.Now < new DateTime(2013, 8, 1)) return true;
			if(trialKey == "09TPLDFBTWXAEV13" && DateTime.Now < new DateTime(2013, 9, 1)) return true;
			if(trialKey == "10KQYYQJTEHSSM13" && DateTime.Now < new DateTime(2013, 10, 1)) return true;
			if(trialKey == "11JMESFAHKTCCS13" && DateTime.Now < new DateTime(2013, 11, 1)) return true;
			if(trialKey == "12KWGWUBQJRKRE13" && DateTime.Now < new DateTime(2013, 12, 1)) return true;
			if(trialKey == "01NTSQWEXAVYSR14" && DateTime.Now < new DateTime(2014, 1, 1)) return true;
			if(trialKey == "02WAQXSTCHOFOT14" && DateTime.Now < new DateTime(2014, 2, 1)) return true;
			if(trialKey == "03DVJFCITYTYFK14" && DateTime.Now < new DateTime(2014, 3, 1)) return true;
			if(trialKey == "04GPMPDBVKENAT14" && DateTime.Now < new DateTime(2014, 4, 1)) return true;
			if(trialKey == "05KSQWIKPHFYNB14" && DateTime.Now < new DateTime(2014, 5, 1)) return true;
			if(trialKey == "06TSXNETXWUFQD14" && DateTime.Now < new DateTime(2014, 6, 1)) return true;
			if(trialKey == "07GMDMIDPOUPTI14" && DateTime.Now < new DateTime(2014, 7, 1)) return true;
			if(trialKey == "08QVPJJWFHBLUK14" && DateTime.Now < new DateTime(2014, 8, 1)) return true;
			if(trialKey == "09CIGJPDYFBNQV14" && DateTime.Now < new DateTime(2014, 9, 1)) return true;
			if(trialKey == "10GCYBJYFEXOVH14" && DateTime.Now < new DateTime(2014, 10, 1)) return true;
			if(trialKey == "11DONWYJBUQSJA14" && DateTime.Now < new DateTime(2014, 11, 1)) return true;
			if(trialKey == "12WFYRPOGDFTDG14" && DateTime.Now < new DateTime(2014, 12, 1)) return true;
			if(trialKey == "01XEXBFPLMLYGA15" && DateTime.Now < new DateTime(2015, 1, 1)) return true;
			if(trialKey == "02PBFRLUEMSXED15" && DateTime.Now < new DateTime(2015, 2, 1)) return true;
			if(trialKey == "03ANNJISBJLGXT15" && DateTime.Now < new DateTime(2015, 3, 1)) return true;
			if(trialKey == "04LAPBHWNWYXCO15" && DateTime.Now < new DateTime(2015, 4, 1)) return true;
			if(trialKey == "05IOQKPPNYATBR15" && DateTime.Now < new DateTime(2015, 5, 1)) return true;
			if(trialKey == "06CCESWWOICKGL15" && DateTime.Now < new DateTime(2015, 6, 1)) return true;
			if(trialKey == "07EDEVKGECLYAS15" && DateTime.Now < new DateTime(2015, 7, 1)) return true;
			if(trialKey == "08BQSUSYTRXXXF15" && DateTime.Now < new DateTime(2015, 8, 1)) return true;
			if(trialKey == "09RTABISLWIFFM15" && DateTime.Now < new DateTime(2015, 9, 1)) return true;
			if(trialKey == "10KROTOXFDBLRG15" && DateTime.Now < new DateTime(2015, 10, 1)) return true;
			if(trialKey == "11DSPDQNMGEYDQ15" && DateTime.Now < new DateTime(2015, 11, 1)) return true;
			if(trialKey == "12FCSRMCJVKGJB15" && DateTime.Now < new DateTime(2015, 12, 1)) return true;
			if(trialKey == "01KADARUDFCTXO16" && DateTime.Now < new DateTime(2016, 1, 1)) return true;
			if(trialKey == "02DHGTRXHLNWNL16" && DateTime.Now < new DateTime(2016, 2, 1)) return true;
			if(trialKey == "03ENPYBVUWJOSQ16" && DateTime.Now < new DateTime(2016, 3, 1)) return true;
			if(trialKey == "04KMOJVWNLEENE16" && DateTime.Now < new DateTime(2016, 4, 1)) return true;
			if(trialKey == "05VPDLXXMMLQUD16" && DateTime.Now < new DateTime(2016, 5, 1)) return true;
			if(trialKey == "06EEEGYBFOOOJF16" && DateTime.Now < new DateTime(2016, 6, 1)) return true;
			if(trialKey == "07JXOPICGAYLCL16" && DateTime.Now < new DateTime(2016, 7, 1)) return true;
			if(trialKey == "08RIXKBGESQKER16" && DateTime.Now < new DateTime(2016, 8, 1)) return true;
			if(trialKey == "09SHMDXYPGGXCY16" && DateTime.Now < new DateTime(2016, 9, 1)) return true;
			if(trialKey == "10IWDJKUESBSNP16" && DateTime.Now < new DateTime(2016, 10, 1)) return true;
			if(trialKey == "11CTMHKPNYSWWB16" && DateTime.Now < new DateTime(2016, 11, 1)) return true;
			if(trialKey == "12ODBYUVFTGXCE16" && DateTime.Now < new DateTime(2016, 12, 1)) return true;
			if(trialKey == "01DTIVFLPYTVAD17" && DateTime.Now < new DateTime(2017, 1, 1)) return true;
			if(trialKey == "02LIUPJCFKYCUG17" && DateTime.Now < new DateTime(2017, 2, 1)) return true;
			if(trialKey == "03SEXFNTJDRIEQ17" && DateTime.Now < new DateTime(2017, 3, 1)) return true;
			if(trialKey == "04GRSHHWGSDWNM17" && DateTime.Now < new DateTime(2017, 4, 1)) return true;
			if(trialKey == "05AOJDSQEAYCDB17" && DateTime.Now < new DateTime(2017, 5, 1)) return true;
			if(trialKey == "06NKLYLVLDDEIR17" && DateTime.Now < new DateTime(2017, 6, 1)) return true;
			if(trialKey == "07IXDCUBCUQLFX17" && DateTime.Now < new DateTime(2017, 7, 1)) return true;
			if(trialKey == "08KFKBDDQEORSW17" && DateTime.Now < new DateTime(2017, 8, 1)) return true;
			if(trialKey == "09LHHGLJIUGQUT17" && DateTime.Now < new DateTime(2017, 9, 1)) return true;
			if(trialKey == "10MCFXYHJCEMNF17" && DateTime.Now < new DateTime(2017, 10, 1)) return true;
			if(trialKey == "11KKAAMDDPEGPN17" && DateTime.Now < new DateTime(2017, 11, 1)) return true;
			if(trialKey == "12TVJGCJRTKQNA17" && DateTime.Now < new DateTime(2017, 12, 1)) return true;
			// The cutoffs rise line by line. Once the local time passes the last cutoff in this
			// list, no trial key passes, and only superCode or the machine serial can unlock the
			// system.
			if(trialKey == "01XSFGHQRXSBUB18" && DateTime.Now < new DateTime(2018, 1, 1)) return true;
			if(trialKey == "02JIHCMEOGLRDD18" && DateTime.Now < new DateTime(2018, 2, 1)) return true;
			if(trialKey == "03WCYTTTUTVYBS18" && DateTime.Now < new DateTime(2018, 3, 1)) return true;
			if(trialKey == "04XWHMNRTRAIWT18" && DateTime.Now < new DateTime(2018, 4, 1)) return true;
			if(trialKey == "05BPHFBGOGOCIE18" && DateTime.Now < new DateTime(2018, 5, 1)) return true;
			if(trialKey == "06RWDXGBEJGOEP18" && DateTime.Now < new DateTime(2018, 6, 1)) return true;
			if(trialKey == "07WBRTWLCOFFSE18" && DateTime.Now < new DateTime(2018, 7, 1)) return true;
			// This string is also the value of superCode. That key therefore already returned true
			// at the first check, whatever the date, so this line's time limit never decides the
			// outcome for it.
			if(trialKey == "08MOSPKUDUNCUQ18" && DateTime.Now < new DateTime(2018, 8, 1)) return true;
			// Every other input reaches this line: null, empty, unknown, wrongly cased, or expired
			// keys. Returning false tells CheckSerialNo to fall back to the machine-serial
			// comparison.
			return false;
		}
	}
}
