/*
 * Declares a positional record holding one long and two strings, compared by value.
 */
using VelreLio;
namespace TelmeVik
{
    public record DcCustomerConfigurationRequest(long Ts, string C, string V);
}
