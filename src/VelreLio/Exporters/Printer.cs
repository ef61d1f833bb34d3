using System.Text;

namespace VelreLio.Exporters;

/// <summary>
/// Collects the messages of a running job (CasePackReaderWindow's import, ParserRule's actions);
/// Capture hands over what was collected and starts again.
/// </summary>
internal class Printer
{
    private readonly StringBuilder m_Text = new();

    internal static Printer Instance { get; } = new();

    internal void Msg(string format, params object[] args)
    {
        lock (m_Text)
            m_Text.AppendLine(string.Format(format, args));
    }

    /// <summary>
    /// Null when nothing was printed since the last capture.
    /// </summary>
    internal string Capture()
    {
        lock (m_Text)
        {
            string text = m_Text.Length == 0 ? null : m_Text.ToString();
            m_Text.Clear();
            return text;
        }
    }
}
