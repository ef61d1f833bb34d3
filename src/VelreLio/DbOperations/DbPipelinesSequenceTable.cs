/*
 * Names one table, AssetPipelines, valued zero.
 */
namespace VelreLio.DbOperations
{
    public enum DbPipelinesSequenceTable
    {
        AssetPipelines
    }
}
