using VelreLio.Expressions;

namespace RalneVex.Dictionaries;

/// <summary>
/// The case pack view store's rules, over the DescriptorMerchantDic that makes it.
/// </summary>
internal class RepositoryModel : AdapterModelExpression<DescriptorMerchantDic>
{
    internal RepositoryModel(DescriptorMerchantDic key) : base(key) { }
}
