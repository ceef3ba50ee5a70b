using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Resources;
using System.Windows;

[assembly: AssemblyTitle("Valrozo.ReqMan.Infrastructure.UI")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Valrozo Corporation")]
[assembly: AssemblyProduct("Valrozo.ReqMan")]
[assembly: AssemblyCopyright("Valrozo Corporation")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]


[assembly: ComVisible(false)]
[assembly: Guid("73c06c01-9a1c-4416-8fe8-8bd0ac255862")]

[assembly: AssemblyVersion("4.0.0.689")]
[assembly: AssemblyFileVersion("4.0.0.689")]
