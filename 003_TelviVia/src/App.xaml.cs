/*
 * Allows only one running instance and routes unhandled exceptions to SoldarixException. OnStartup
 * asks IsOneTimeLaunch for a named mutex. The process that creates it goes on with normal startup;
 * a later one shows a message and shuts down. base.OnStartup raises the Startup event, so
 * Application_Startup only runs in the first instance.
 */
using System;
using System.Threading;
using System.Windows;


namespace TelviVia
{
	public partial class App
	{
		/// <summary>
		/// Holds the owned mutex for the life of the process; later launches see it exists and
		/// stop.
		/// </summary>
		private Mutex mutex;

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			AppDomain.CurrentDomain.UnhandledException					+= AppHandler;
			var initEnvironment											= new InitEnvironment();
			initEnvironment.Show();
		}


		private static void AppHandler(object sender, UnhandledExceptionEventArgs args) 
		{
			var ex = (Exception)args.ExceptionObject;
			
			// The object is built and not kept; the two flags are handled by SoldarixException.
			new TelviVia.Utils.SoldarixException(ex, true, true);
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			// Prevent the application from start twice
			// Single instance application,so that the current installation is upgraded if the application is already open 
			if (IsOneTimeLaunch(this, "TelviVia"))
			{
				base.OnStartup(e);
			}
			else
			{
				MessageBox.Show("The Soldarix/Syrovex application is already running, only one instance is allowed to run at one time.\n\nCheck the bottom task bar to see if the application is already running.", "Soldarix/Syrovex App", MessageBoxButton.OK, MessageBoxImage.Information);
				Shutdown();
			}

		}
		
		public bool IsOneTimeLaunch(Application application, string uniqueName = null)
		{
			var assembly			= System.Reflection.Assembly.GetEntryAssembly();
			var name					= System.IO.Path.GetFileName(assembly.GetName().Name);
			// With no name given, the mutex is scoped per machine, user and entry assembly name.
			// OnStartup passes a fixed name instead.
			uniqueName				= uniqueName ?? String.Format("{0}_{1}_{2}", Environment.MachineName, Environment.UserName, name);
			
			// The lambda reads the field at exit, so it disposes whichever mutex is stored by
			// then.
			application.Exit += (sender, e) => mutex.Dispose();
			
			bool createdNew;
			
			// createdNew is true only if no mutex of this name existed, so a second process gets
			// false.
			mutex					= new Mutex(true, uniqueName, out createdNew);
			
			return createdNew;
		}
	}
}
