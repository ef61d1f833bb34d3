/*
 * Carries a new-case initializer, an optional existing case given as a directory and a number, and
 * a replaceable delegate that produces a state Exception.
 */
using RalneVex.Composer;
using RalneVex.Maps;
using VelreLio.Resolver;
using VelreLio.States;
using Exception = VelreLio.States.Exception;

namespace VelreLio.Exporters;

internal record CandidateDecoratorExporter
{
    private Func<RoleAnnotationMapping, string, long, Exception> _state;

    /// <summary>
    /// Record equality compares every instance field, so _state counts too; swapping it through
    /// SetState changes Equals and GetHashCode.
    /// </summary>
    public CandidateDecoratorExporter(Initializer NewCase, (WatcherAttrComp Dir, long Ser)? ExistingCase, Func<RoleAnnotationMapping, string, long, Exception> state)
    {
        NewCaseInfo = NewCase;
        ExistingCaseInfo = ExistingCase;
        _state = state;
    }

    public Initializer NewCaseInfo { get; init; }

    /// <summary>
    /// A null value means there is no existing case.
    /// </summary>
    public (WatcherAttrComp Dir, long Ser)? ExistingCaseInfo { get; init; }

    public Func<RoleAnnotationMapping, string, long, Exception> GetState() => _state;

    public void SetState(Func<RoleAnnotationMapping, string, long, Exception> state) => _state = state;

    /// <summary>
    /// Returns the current _state, so any delegate swapped in through SetState appears here.
    /// </summary>
    public void Deconstruct(out Initializer NewCase, out (WatcherAttrComp Dir, long Ser)? ExistingCase, out Func<RoleAnnotationMapping, string, long, Exception> state)
    {
        NewCase = NewCaseInfo;

        ExistingCase = ExistingCaseInfo;

        state = _state;
    }
}
