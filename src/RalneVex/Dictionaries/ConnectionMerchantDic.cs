/*
 * A single member, CollectService, which returns a string.
 */
namespace RalneVex.Dictionaries
{
    internal interface ConnectionMerchantDic
    {
        string CollectService();
    }
}
