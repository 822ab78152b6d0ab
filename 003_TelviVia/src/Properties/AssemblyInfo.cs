using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("TelviVia")]
[assembly: AssemblyDescription("Site access: users and their cards, fingerprint terminals, sign-in times, muster and sync with the central database.")]
[assembly: AssemblyCompany("Syrovex")]
[assembly: AssemblyCopyright("Copyright © Syrovex")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("TelviVia.Tests")]
