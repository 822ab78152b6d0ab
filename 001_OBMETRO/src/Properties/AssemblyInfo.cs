using System.Reflection;
using System.Runtime.CompilerServices;

// The title is the application name a licence is issued for; the company is what the Trusted check
// compares; the version is what the API reports.
[assembly: AssemblyTitle("OBMETRO")]
[assembly: AssemblyDescription("Smart card reading library")]
[assembly: AssemblyCompany("Northwind Labs/BRARIVEL")]
[assembly: AssemblyProduct("OBMETRO")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("OBMETRO.Tests")]
