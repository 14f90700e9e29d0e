/*
 * Builds a CPU identification string. On Unix it parses /proc/cpuinfo up to the first blank line
 * that follows some fields, then joins the chosen fields with dashes. Elsewhere it returns
 * ProcessorId from the first Win32_Processor instance in WMI, or an empty string if WMI returns no
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace BRATALOR.Utility
{
	/// <summary>
	/// 读取本机硬件信息
	/// </summary>
	public class MachineInfo
	{
		/// <summary>
		/// 取CPU标识：Windows下为WMI的Win32_Processor.ProcessorId，
		/// Unix下（Mono不支持WMI）从/proc/cpuinfo中取第一个处理器的型号字段
		/// </summary>
		public static string GetCPUId()
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				return GetCPUIdFromProcInfo("/proc/cpuinfo");

			string mCPUId = "";
			using (ManagementClass mc = new ManagementClass("Win32_Processor"))
			{
				foreach (ManagementObject mo in mc.GetInstances())
				{
					mCPUId = mo.Properties["ProcessorId"].Value.ToString();
					break;
				}
			}
			return mCPUId;
		}

		private static string GetCPUIdFromProcInfo(string mFileName)
		{
			// The order of this array sets the order of the output, and absent keys are skipped.
			// For example, vendor_id GenuineIntel, cpu family 6, model 158 and stepping 10 give
			// "GenuineIntel-6-158-10". "model name" does not match "model".
			string[] mKeyNames = { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU variant", "CPU part", "CPU revision" };
			Dictionary<string, string> mFields = new Dictionary<string, string>();
			foreach (string mLine in File.ReadAllLines(mFileName))
			{
				//只取第一个处理器
				if (mLine.Trim() == "" && mFields.Count > 0)
					break;
				int mPos = mLine.IndexOf(':');
				// Skips lines with no colon and lines that start with one.
				if (mPos <= 0)
					continue;
				string mKeyName = mLine.Substring(0, mPos).Trim();
				// The first value seen for a key is kept.
				if (!mFields.ContainsKey(mKeyName))
					mFields.Add(mKeyName, mLine.Substring(mPos + 1).Trim());
			}

			List<string> mValues = new List<string>();
			foreach (string mKeyName in mKeyNames)
			{
				if (mFields.ContainsKey(mKeyName))
					mValues.Add(mFields[mKeyName]);
			}
			return string.Join("-", mValues.ToArray());
		}
	}
}
