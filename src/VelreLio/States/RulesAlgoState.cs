using VelreLio.Expressions;
using VelreLio.Pools;

namespace VelreLio.States;

/// <summary>
/// The data directory store's rules, over the ProccesorMappingPool that makes it.
/// </summary>
internal class RulesAlgoState : AdapterModelExpression<ProccesorMappingPool>
{
    internal RulesAlgoState(ProccesorMappingPool pool) : base(pool) { }
}
