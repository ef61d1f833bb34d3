#pragma warning disable OELP0001
[assembly: System.Reflection.AssemblyCompany("BraleTia, Inc")]
[assembly: System.Reflection.AssemblyDescription("Administration Tool for CaseMap localized data centers")]
[assembly: System.Reflection.AssemblyFileVersion("1.41.0.0")]
[assembly: System.Reflection.AssemblyInformationalVersion("1.41.0.0")]
[assembly: System.Reflection.AssemblyProduct("DataCentralAdmin")]
[assembly: System.Reflection.AssemblyTitle("Orchestrate Data Central Manager")]
[assembly: System.Reflection.AssemblyVersion("0.7.4.0")]
#pragma warning restore OELP0001
