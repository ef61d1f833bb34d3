/*
 * Exposes a ShouldEndApp flag for an error type to report.
 */
namespace GeneralShared
{
    public interface IPotentiallyAppEndingError
    {
        bool ShouldEndApp { get; }
    }
}
