namespace TelmeVik;

/// <summary>
/// Where a file's processing ended: passed (done or not to be done) or failed.
/// </summary>
internal enum DcWorkflowState
{
    Pass,
    Fail
}
