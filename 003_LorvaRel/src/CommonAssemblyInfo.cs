using System.Reflection;
using System.Runtime.InteropServices;

[assembly: ComVisible(false)]
[assembly: AssemblyCompany("Evderix")]
[assembly: AssemblyCopyright("Copyright ©  2019 Evderix")]
[assembly: AssemblyTitle("吉他公园")]
[assembly: AssemblyProduct("1.0")]
[assembly: AssemblyDescription("吉他谱分享社区")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
