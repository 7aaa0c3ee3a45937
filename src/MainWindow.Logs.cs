using System;
using System.IO;

namespace WelneLix
{
	public partial class MainWindow
	{
		/// <summary>
		/// Appends one line to the run log, the file that the workers open when a job ends.
		/// </summary>
		private void CreateIndexFile(string strText)
		{
			try
			{
				File.AppendAllText(strInstallationPath + Resources.StringLookup.Get(5857), strText + Environment.NewLine);
			}
			catch
			{
			}
		}

		private void WriteToLogFolderPath(string strText) { CreateIndexFile(strText); }

		private void WriteConsoleLog(string strText) { CreateIndexFile(strText); }

		private void UpdateCount(string strText) { CreateIndexFile(strText); }

		private void LogProcessDetails(string strText) { CreateIndexFile(strText); }

		private void txtLogMessage(string strText) { CreateIndexFile(strText); }

		private void fnLogData(string strText) { CreateIndexFile(strText); }

		/// <summary>
		/// Appends one line to the report that the file workers open when a job ends.
		/// </summary>
		private void DirectoryCopy(string strText)
		{
			try
			{
				File.AppendAllText(strInstallationPath + "Report.txt", strText + Environment.NewLine);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Copies the run log into a result file in the output folder.
		/// </summary>
		private void WriteDataLog(string strOutputFolder, string strLogFileName)
		{
			string strLog = strInstallationPath + Resources.StringLookup.Get(5857);
			Directory.CreateDirectory(strOutputFolder);
			File.WriteAllText(strLogFileName, File.Exists(strLog) ? File.ReadAllText(strLog) : string.Empty);
		}

		/// <summary>
		/// The server is busy with another job or throttling: wait before the retry.
		/// </summary>
		private void WaitBeforeRetry()
		{
			System.Threading.Thread.Sleep(30000);
		}
	}
}
