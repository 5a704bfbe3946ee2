/*
 * Starts the editor window under a logging setup: the log file is opened first, then UI-thread and
 * app-domain exception handlers that write into it are added, and Main's finally closes the log
 * and unhooks them. WriteToLogFile always echoes to the console and also writes to the file while
 * it is open.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using StarCoder.Editor;

namespace StarCoder
{
	static class Program
	{
		public static StreamWriter log;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				StartLogFile();

				Application.ThreadException += ApplicationOnThreadException;
				// Routes exceptions on the UI thread to ThreadException instead of ending the
				// process; it must be set before any form is created.
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

				Application.Run(new CodeEditor());	
			}
			catch (Exception e)
			{
				WriteToLogFile("Exception caught in Program.Main:");
				WriteToLogFile(e.ToString());
			}
			finally
			{
				if (log != null)
					log.Close();
				// Clearing log makes later WriteToLogFile calls console-only rather than writing
				// to a closed stream.
				log = null;

				Application.ThreadException -= ApplicationOnThreadException;
				AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
			}
		}

		private static void StartLogFile()
		{
			// An existing log is appended to, with three blank lines separating runs.
			if(!File.Exists("logfile.txt"))
				log = new StreamWriter("logfile.txt");
			else
			{
				log = File.AppendText("logfile.txt");
				log.WriteLine();
				log.WriteLine();
				log.WriteLine();
			}
			log.WriteLine("---------------------------------------------------");
			log.WriteLine("Program started at: " + DateTime.Now);
			log.WriteLine();
			log.WriteLine();
			log.WriteLine();
			// AutoFlush makes every later line reach the file at once, so output survives a crash.
			log.AutoFlush = true;
			log.Flush();
		}

		private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
		{
			WriteToLogFile("Exception caught by CurrentDomainOnUnhandledException:");
			WriteToLogFile(unhandledExceptionEventArgs.ExceptionObject.ToString());
		}

		private static void ApplicationOnThreadException(object sender, ThreadExceptionEventArgs threadExceptionEventArgs)
		{
			WriteToLogFile("Exception caught by ApplicationOnThreadException:");
			WriteToLogFile(threadExceptionEventArgs.Exception.ToString());
		}

		public static void WriteToLogFile()
		{
			WriteToLogFile("");
		}

		public static void WriteToLogFile(string str)
		{
			Console.WriteLine(str);
			if (log != null)
				log.WriteLine(str);
		}
	}
}
