using VelreLio.Factories;
using VelreLio.Properties;
using System.Linq.Expressions;

namespace VelreLio.Expressions;

/// <summary>
/// Base for wrappers over one reference-type value. The value is fixed at construction and exposed
/// read-only through IncludeProperty.
/// </summary>
internal abstract class AdapterModelExpression<T> where T : class
{
    private readonly T baseModel;

    internal T IncludeProperty => this.baseModel;

    protected AdapterModelExpression(T key) => this.baseModel = key;

    static AdapterModelExpression()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
