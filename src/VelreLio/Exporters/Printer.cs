namespace VelreLio.Exporters;

/// <summary>
/// CasePackReaderWindow's import printer: it carries a case pack's files and info into a case.
/// Its members come with the window's ImportAsync.
/// </summary>
internal class Printer
{
}
