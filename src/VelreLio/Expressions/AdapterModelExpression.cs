using VelreLio.Factories;
using VelreLio.Properties;
using System.Linq.Expressions;

namespace VelreLio.Expressions;

/// <summary>
/// Base for wrappers over one reference-type value. The value is fixed at construction and exposed
/// read-only through Store.
/// </summary>
internal abstract class AdapterModelExpression<T> where T : class
{
    private readonly T m_Value;

    internal T Store => this.m_Value;

    protected AdapterModelExpression(T store) => this.m_Value = store;

    static AdapterModelExpression()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
