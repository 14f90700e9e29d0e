/*
 * Builds log lines from the LogFormat template and, once StartLog has run, writes them to an
 * appended file, the console, or both. InitLog sets the path and turns file output on. When
 * IsFileLog is set, InitLog must come before StartLog, because StartLog opens the writer.
 */
using System;
using System.IO;

namespace BRATALOR.Utility
{
	/// <summary>
	/// SystemLog 的摘要说明。
	/// </summary>
	public class SystemLog
	{
		//默认不记录LOG
		public bool IsLogging
		{
			get
			{
				return isLogging;
			}
		}

		//可以供用户设置的LogLevel
		public int LogLevel = 0;

		public bool  IsConsoleLog = false;
		public bool  IsFileLog = false;

		//可以供用户设置的格式
		public string LogFormat = "[#DATETIME#],[#TICK#] ,[#METHOD#],[#LOGTYPE#],[#MESSAGE#] ";

		private string LogFilePath;

		private StreamWriter logFile = null;
		private bool isLogging = false;

		/// <summary>
		/// 构造方法
		/// </summary>
		public SystemLog()
		{ }

		//初始化Log，应该提供一个Log文件

		public void InitLog(string mLogFilePath)
		{
			IsFileLog = true;
			LogFilePath = mLogFilePath;
		}

		public void StartLog()
		{
			// Closing any earlier writer first lets StartLog be called again without leaving the
			// old file open.
			StopLog();
			if (IsFileLog)
			{
				logFile = new StreamWriter(LogFilePath,true);
				logFile.AutoFlush = true;
			}
			isLogging = true;
		}

		public void StopLog()
		{
			if (logFile != null)
				logFile.Close();
			isLogging = false;
		}

		public void WriteLog(string mMessage, int mLogType)
		{
			string mMessageLogStr = LogFormat.Replace("[#DATETIME#]",DateTime.Now.ToString());
			mMessageLogStr = mMessageLogStr.Replace("[#TICK#]",DateTime.Now.Ticks.ToString());
			// StackFrame(1) is the caller of WriteLog, so the recorded name is the method that
			// logged.
			mMessageLogStr = mMessageLogStr.Replace("[#METHOD#]",new System.Diagnostics.StackFrame(1).GetMethod().Name);
			mMessageLogStr = mMessageLogStr.Replace("[#MESSAGE#]",mMessage);
			mMessageLogStr = mMessageLogStr.Replace("[#LOGTYPE#]",mLogType.ToString());

			if (isLogging)
			{
				if (IsFileLog)
				{
					logFile.WriteLine(mMessageLogStr);
				}
				if (IsConsoleLog)
					Console.WriteLine(mMessageLogStr);
			}
		}
	}
}
