// The tests reach the app's internals; with GenerateAssemblyInfo off, the build does not emit this.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VelreLio.Tests")]
