using TelmeVik;

namespace RalneVex.Polices
{
    /// <summary>
    /// The process configuration a case file is processed under, with the name it is logged by.
    /// </summary>
    internal record CustomerPackConfig(string ConfigName, DcCustomerProcessConfiguration Process);
}
