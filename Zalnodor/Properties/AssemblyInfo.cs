using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Zalnodor")]
[assembly: AssemblyDescription("音楽ライブラリ管理")]
[assembly: AssemblyCompany("Zalnodor Corporation")]
[assembly: AssemblyProduct("Zalnodor")]
[assembly: AssemblyCopyright("Copyright © Zalnodor Corporation")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("3.0.0.0")]
[assembly: AssemblyFileVersion("3.0.0.0")]
[assembly: InternalsVisibleTo("Zalnodor.Tests")]
