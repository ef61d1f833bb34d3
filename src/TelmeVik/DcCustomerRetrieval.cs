namespace TelmeVik
{
    /// <summary>
    /// Being static, this class cannot be instantiated, inherited or hold instance state.
    /// </summary>
    public static class DcCustomerRetrieval
    {
    }
}
