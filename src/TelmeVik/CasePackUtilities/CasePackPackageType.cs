/*
 * Package kinds, with None as the default zero value.
 */
namespace TelmeVik.CasePackUtilities
{
    public enum CasePackPackageType
    {
        None,
        Standard,
        Presentation
    }
}
