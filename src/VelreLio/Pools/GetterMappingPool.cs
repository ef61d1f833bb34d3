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
  string m_StartValue
;
private readonly
  GeneralShared.OrchestrateShared.
  ITagTemplateProperties
  m_Template;
/// <summary>
/// This field is the only one of these not marked readonly, so it can be replaced after
/// construction, in line with Tag having a setter.
/// </summary>
private   VelreLio.
  Resolver.ConfigurationReponse
  m_Tag;
private readonly RalneVex.Composer.
  GlobalAttrComp m_Parent;
private readonly RalneVex.Tasks.
  CollectionManagerTask m_TagsTask;
private readonly Action
             m_OnChanged;
public  string   StartValue()     {return m_StartValue;}
internal GeneralShared.
  OrchestrateShared.ITagTemplateProperties
 Template() {return m_Template;}
internal VelreLio.Resolver.
ConfigurationReponse
Tag
 {
 // NoInlining stops the JIT from folding this accessor into its callers, so it keeps its own frame
 // in stack traces.
 [System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )]
             get          {return m_Tag;}
 [System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )]
            set{m_Tag = value;}
}
               internal RalneVex.Composer.
GlobalAttrComp Parent
 {

[System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )] get{return m_Parent;}
           }

internal Action OnChanged() {
  return m_OnChanged; }
/// <summary>
/// The parameters appear in the same order as the readonly fields of the same types.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(
  System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal GetterMappingPool   (GeneralShared.OrchestrateShared.
ITagTemplateProperties      template,
VelreLio.Resolver.ConfigurationReponse existingTag
                            ,RalneVex.
    Composer.GlobalAttrComp parent                   , RalneVex
  .Tasks.CollectionManagerTask
                            tagsTask  , Action            onChanged)    {
    m_Template = template;
    m_Tag = existingTag;
    m_Parent = parent;
    m_TagsTask = tagsTask;
    m_OnChanged = onChanged;
    // The value the entry started from, so an unchanged entry is not written again.
    m_StartValue = existingTag?.Value;
}


/// <summary>
/// Takes the database write operations as a parameter instead of storing them in a field.
/// </summary>
[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.
          MethodImplOptions.NoInlining)]
internal  void
  SetValue (GeneralDatabaseShared.
         IDbWriteOps            db         ,string newValue) {
    // The case's tags: a cleared value (null or empty) takes the tag out, any other value is set
    // on the tag, which is added when the case has none for this template yet.
    var tags = m_TagsTask.Resolver.Info.Tags();
    var tag = m_Tag ?? new VelreLio.Resolver.ConfigurationReponse(m_Template.Uuid, null, m_Template.Name, m_Template.Display, m_Template.EntryType, null, null, null, null);
    if (string.IsNullOrEmpty(newValue))
    {
        tags.Remove(tag);
        m_Tag = null;
    }
    else
    {
        tag.Value = newValue;
        if (!tags.Contains(tag))
            tags.Add(tag);
        m_Tag = tag;
    }
    var info = new System.Text.Json.Nodes.JsonArray(tags.Select(static x => (System.Text.Json.Nodes.JsonNode)Constants.Command.Fields(x).ToJsonObject(static (name, value) => (name, value))).ToArray());
    db.Execute(new GeneralDatabaseShared.DbSqlText("UPDATE Cases SET Info = @Info WHERE Id = @Id", new { Info = info.ToJsonString(), m_TagsTask.Resolver.Id }));
    m_OnChanged?.Invoke();
}
 }
}
