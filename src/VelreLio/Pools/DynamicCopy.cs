using System;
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
public  string   PostSpecification()     {return default;}
internal GeneralShared.
  OrchestrateShared.ITagTemplateProperties
 UpdateSpecification() {return default;}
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
             get          {return default(VelreLio.Resolver.
                                      ConfigurationReponse);}
 [System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )]
            set{}
}
               internal RalneVex.Composer.
GlobalAttrComp GetSpecification
 {

[System.Runtime.
CompilerServices.MethodImpl(   System.Runtime.CompilerServices.MethodImplOptions
                            .NoInlining
                               )] get{return default;}
           }

internal Action ForgotSpecification() {
  return default(Action); }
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
                            vis2  , Action            setup3)    {}


/// <summary>
/// Takes the database write operations as a parameter instead of storing them in a field.
/// </summary>
[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.
          MethodImplOptions.NoInlining)]
internal  void
  InstantiateSpecification (GeneralDatabaseShared.
         IDbWriteOps            last         ,string newValue) {}
 }
}
