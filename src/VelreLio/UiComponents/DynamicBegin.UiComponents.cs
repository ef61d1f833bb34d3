using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace VelreLio.UiComponents;

/// <summary>
/// The single-bar counterpart of DualProgressControl: one text line and one total progress bar.
/// </summary>
public  class
    SingleProgressControl
   : UserControl, System.Windows.Markup.IComponentConnector
 {
internal TextBlock TbProgress;
internal ProgressBar TotalProgressBar;
private bool        m_DefinitionReponse;
[MethodImpl(MethodImplOptions.NoInlining)]


public SingleProgressControl()
 {


}
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Update(GeneralShared.SimpleProgressSnapshot p, bool appendTime = true)
  {



                            }
[MethodImpl(MethodImplOptions.NoInlining)]
internal void MapSpecification(GeneralShared
.SimpleProgress      instance,
       bool          ispred = true)
     {




               }

 [DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0")]
[MethodImpl(MethodImplOptions.NoInlining)]
public void InitializeComponent() {
        }
   [DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0"),
   EditorBrowsable
     (EditorBrowsableState.Never)] [MethodImpl(MethodImplOptions.NoInlining)] void
 System.Windows.Markup.IComponentConnector.Connect(int connectionId,
                                            object target )   {

    }
}
