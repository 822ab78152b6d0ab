using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Reflection;
using System.Windows;
using Label = System.Windows.Controls.Label;


namespace TelviVia
{
    public partial class About
    {
		public About()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var assembly																	= Assembly.GetExecutingAssembly();
			var fileVersion																	= Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
			var assemblyName																= Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
			var assemblyDescription															= Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));
			var assemblyCompany																= Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
			var assemblyCopyright															= Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));

			lblDesc.Content																	= ( assemblyDescription as AssemblyDescriptionAttribute ).Description;
		    // += appends, so whatever text the label already holds stays as a prefix in front of
		    // the version string.
		    lblAssemblyVer.Content                                                          += ( fileVersion as AssemblyFileVersionAttribute ).Version;
			lblCopyright.Content															= ( assemblyCopyright as AssemblyCopyrightAttribute ).Copyright + "  " + ( assemblyCompany as AssemblyCompanyAttribute ).Company;
			textBoxAppPath.Text																= assembly.Location;
			
			// The builder parses the stored connection string, so the server and catalog can be
			// read as separate values.
			var conBuilder																	= new SqlConnectionStringBuilder();
			// The "SoldarixClientDB" entry must exist in the config. A server SRV with catalog Db
			// shows as SRV\Db.
			conBuilder.ConnectionString														= ConfigurationManager.ConnectionStrings["SoldarixClientDB"].ConnectionString;

			lblDBLocal.Text																	= "Database: " + conBuilder.DataSource + @"\" + conBuilder.InitialCatalog;
		}
    }
}
