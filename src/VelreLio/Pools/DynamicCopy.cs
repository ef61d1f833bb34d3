using System;
using System.Linq;
using System.Windows.Controls;

namespace VelreLio.Pools
{
/// <summary>
/// Holds one ITagTemplateProperties, ConfigurationReponse, GlobalAttrComp, CollectionManagerTask
/// and Action, matching the five constructor parameters, plus a string that the constructor does
/// not take.
/// </summary>
internal  class
GetterMappingPool
 {
 private readonly
  string mappingReponse
;
private readonly
  GeneralShared.OrchestrateShared.
  ITagTemplateProperties
  managerReponse;
/// <summary>
/// This field is the only one of these not marked readonly, so it can be replaced after
/// construction, in line with FillSpecification having a setter.
/// </summary>
private   VelreLio.
  Resolver.ConfigurationReponse
  merchantReponse;
private readonly RalneVex.Composer.
  GlobalAttrComp m_AnnotationReponse;
private readonly RalneVex.Tasks.
  CollectionManagerTask m_PropertyReponse;
private readonly Action
             _AttrReponse;
public  string   PostSpecification()     {return mappingReponse;}
internal GeneralShared.
  OrchestrateShared.ITagTemplateProperties
 UpdateSpecification() {return managerReponse;}
internal VelreLio.Resolver.
ConfigurationReponse
FillSpecification
 {
 // NoInlining stops the JIT from folding this accessor into its callers, so it keeps its own frame
 // in stack traces.
 [System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )]
             get          {return merchantReponse;}
 [System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )]
            set{merchantReponse = value;}
}
               internal RalneVex.Composer.
GlobalAttrComp GetSpecification
 {

[System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )] get{return m_AnnotationReponse;}
           }

internal Action ForgotSpecification() {
  return _AttrReponse; }
/// <summary>
/// The parameters appear in the same order as the readonly fields of the same types.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(
  System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal GetterMappingPool   (GeneralShared.OrchestrateShared.
ITagTemplateProperties      first,
VelreLio.Resolver.ConfigurationReponse existingTag
                            ,RalneVex.
    Composer.GlobalAttrComp parent                   , RalneVex
  .Tasks.CollectionManagerTask
                            vis2  , Action            setup3)    {
    managerReponse = first;
    merchantReponse = existingTag;
    m_AnnotationReponse = parent;
    m_PropertyReponse = vis2;
    _AttrReponse = setup3;
    // The value the entry started from, so an unchanged entry is not written again.
    mappingReponse = existingTag?.Value;
}


/// <summary>
/// Takes the database write operations as a parameter instead of storing them in a field.
/// </summary>
[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.
          MethodImplOptions.NoInlining)]
internal  void
  InstantiateSpecification (GeneralDatabaseShared.
         IDbWriteOps            last         ,string newValue) {
    // The case's tags: a cleared value (null or empty) takes the tag out, any other value is set
    // on the tag, which is added when the case has none for this template yet.
    var tags = m_PropertyReponse.Resolver.Info.Tags();
    var tag = merchantReponse ?? new VelreLio.Resolver.ConfigurationReponse(managerReponse.Uuid, null, managerReponse.Name, managerReponse.Display, managerReponse.EntryType, null, null, null, null);
    if (string.IsNullOrEmpty(newValue))
    {
        tags.Remove(tag);
        merchantReponse = null;
    }
    else
    {
        tag.Value = newValue;
        if (!tags.Contains(tag))
            tags.Add(tag);
        merchantReponse = tag;
    }
    var info = new System.Text.Json.Nodes.JsonArray(tags.Select(static x => (System.Text.Json.Nodes.JsonNode)Constants.Command.m_TagReponse(x).PublishMapping(static (name, value) => (name, value))).ToArray());
    last.Execute(new GeneralDatabaseShared.DbSqlText("UPDATE Cases SET Info = @Info WHERE Id = @Id", new { Info = info.ToJsonString(), m_PropertyReponse.Resolver.Id }));
    _AttrReponse?.Invoke();
}
 }
}
