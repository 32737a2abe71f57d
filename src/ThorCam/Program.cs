/*
 * Starts the desktop application. It hooks global exception handlers, opens a monthly log file,
 * and uses a named mutex so only one instance runs. It then shows a splash form on its own STA
 * thread and waits until that form is visible before building the main form. The main form's Load
 * handler closes the splash. Static fields carry the splash form, its shown signal and the logger
 * between Main, the Load handler and the error reporter, and the logger may be null if logging
 * could not start.
 */
using System;
using System.Runtime;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Threading;
using Thorlabs.TSI.CoreInterfaces;
using Thorlabs.TSI.ThorCamViews;
using Thorlabs.TSI.ThorCamCore;
using Thorlabs.TSI.Core;

namespace Thorlabs.ThorCam
{
	static class Program
	{
		/// <summary>
		/// Joined with the "Global\" prefix to name the mutex, so the single-instance check spans
		/// user sessions.
		/// </summary>
		private const string m_appGuid = "f390e45a-70a9-40d1-b7bf-3c7b52f45c59";
		static private Form splashScreenForm;
		/// <summary>
		/// Starts unsignaled. The splash thread sets it on the Shown event, so Main does not create
		/// the main form before the splash is on screen.
		/// </summary>
		static private ManualResetEvent splashScreenShown = new ManualResetEvent(false);
		static private ILogger logger = null;

		static public string ThorCamVer { get; set; }

		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Program.ReportUnhandledErrorIfPossible(e.Exception);
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Program.ReportUnhandledErrorIfPossible(e.ExceptionObject as Exception);
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			try
			{
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				Application.ThreadException += Application_ThreadException;

				// CatchException routes exceptions on the UI thread to Application_ThreadException
				// instead of the default error dialog.
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				
				Assembly executingAssembly = Assembly.GetExecutingAssembly();

				string appTitle = ((System.Reflection.AssemblyTitleAttribute)System.Attribute.GetCustomAttribute(executingAssembly, typeof(System.Reflection.AssemblyTitleAttribute))).Title;

				string logFileFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TSI");
				if (!Directory.Exists(logFileFolder))
				{
					Directory.CreateDirectory(logFileFolder);
				}

				try
				{
					// The yyyy-MM prefix gives a new file name each month, while runs within the
					// same month share one name.
					logger = new Logger(Path.Combine(logFileFolder, String.Format("{0} {1} Log.txt", DateTime.Now.ToString("yyyy-MM"), appTitle)));
					logger.ReportMessage(String.Format("{0}={1}, {2}={3}, {4}='{5}'",
						"executingAssembly", executingAssembly,
						"ProcessorArchitecture", executingAssembly.GetName().ProcessorArchitecture,
						"Location", executingAssembly.Location), null, MessageTypeHint.None);
				}
				catch (Exception e)
				{
					MessageBox.Show("Error accessing the ThorCam log file: " + e.Message + " Please rename or delete the file to enable logging when the application is next run.");
					// A logging failure is not fatal, and every later use of the logger goes
					// through the null-conditional operator.
					logger = null;
				}

				using (Mutex mutex = new Mutex(false, "Global\\" + m_appGuid))
				{
					// A zero timeout tests ownership without blocking, so a second instance exits
					// at once. The using block keeps the mutex held until the main form's message
					// loop ends.
					if (!mutex.WaitOne(0, false))
					{
						logger?.ReportMessage("An instance of ThorCam is already running", null, MessageTypeHint.None);
						MessageBox.Show("An instance of ThorCam is already running");
						return;
					}

					// Application version
					ThorCamVer = executingAssembly.GetName().Version.ToString();

					// Splash Screen
					Thread splashScreenThread = new Thread(new ThreadStart(delegate()
					{
						splashScreenForm = new ThorCamSplashScreen(ThorCamVer);
						splashScreenForm.Shown += delegate { splashScreenShown.Set(); };
						Application.Run(splashScreenForm);
					}));
					splashScreenThread.SetApartmentState(ApartmentState.STA);
					splashScreenThread.Start();
					// Blocks until the Shown handler on the splash thread signals the event.
					splashScreenShown.WaitOne();

					Form mainForm = new MainForm(logger, ThorCamVer);

					// Close the splash screen once the main form loads
					mainForm.Load += new System.EventHandler(mainForm_Load);
					Application.Run(mainForm);
				}
			}
			catch (Exception ex)
			{
				try
				{
					logger?.ReportMessage(ex.Message, ex.ToString(), MessageTypeHint.None);
				}
				catch (Exception)
				{
					// Catch exception trying to log, we need to inform the user
				}

				// The splash screen is still open if the main form did not load
				splashScreenForm?.Invoke(new Action(splashScreenForm.Close));

				MessageReporter.ReportMessage(null, ex.Message, ex.ToString(), MessageType.Warning);
			}
			finally
			{
				try
				{
					// Runs on every exit path, including the early return for a second instance.
					logger?.Dispose();
					logger = null;
				}
				catch(Exception ex)
				{
					MessageBox.Show("Error closing logger: " + ex.Message);
				}
			}
		}

		private static void mainForm_Load(object sender, EventArgs e)
		{
			// The field is null after the first Load or if the splash was never created, so
			// repeated or late Load events do nothing.
			if (splashScreenForm == null)
			{
				return;
			}

			// The splash form belongs to its own thread, so Close must be marshalled with Invoke.
			// Closing it ends that thread's message loop.
			splashScreenForm.Invoke(new Action(splashScreenForm.Close));
			splashScreenForm.Dispose();
			splashScreenForm = null;

			Form mainForm = (Form)sender;
			// Activation is queued until after Load returns, which brings the main window forward
			// once the splash is gone.
			mainForm.BeginInvoke(new Action(mainForm.Activate));
		}

		static void ReportUnhandledErrorIfPossible(Exception exception)
		{
			// The exception can be null because the domain handler casts a non-Exception object
			// with "as".
			if (exception == null)
			{
				MessageBox.Show("An unhandled error occurred. The application may now be unstable. Please exit and restart the application.");
			}
			else
			{
				try
				{
					// The user is told first, then the log is written. If either throws, a bare
					// message box is the fallback, and any further error is swallowed.
					MessageReporter.ReportMessage(null, exception.Message, exception.ToString(), MessageType.Warning);
					logger?.ReportMessage(exception.Message, exception.ToString(), MessageTypeHint.None);
				}
				catch
				{
					// Try to catch as much as possible
					try
					{
						MessageBox.Show(exception.Message);
					}
					catch (Exception)
					{
						// swallow exception if we can't do anything else
					}
				}
			}
		}
	}
}
