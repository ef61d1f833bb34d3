using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;
using VelreLio.Shared;

namespace VelreLio.UiComponents;

 /// <summary>
 /// Has the same named parts and method signatures as DualProgressControl: a text line plus file
 /// and total progress bars.
 /// </summary>
 public  class DualProgressOriginalControl :UserControl, System.Windows.Markup.IComponentConnector
{internal TextBlock TbProgress;
internal ProgressBar FileProgressBar;
internal ProgressBar TotalProgressBar;
private bool        _AuthenticationReponse;

[MethodImpl(MethodImplOptions.NoInlining)]
 public      DualProgressOriginalControl()
 {

 }
/// <summary>
/// appendTime defaults to true, so callers opt out rather than in.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Update(GeneralShared.SimpleTwoStepProgressSnapshot p, bool appendTime = true)
    {
                    }



  [MethodImpl(
 MethodImplOptions.NoInlining)]   internal void
 CustomizeSpecification(GeneralShared.
           SimpleTwoStepProgress           ident,
           bool                            iscfg = true)
       {}


[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0")][MethodImpl(
MethodImplOptions.NoInlining)] public void InitializeComponent() {
        }


  /// <summary>
  /// The XAML loader calls this for each named element; EditorBrowsable Never keeps it out of
  /// IntelliSense.
  /// </summary>
  [DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0"),
EditorBrowsable(EditorBrowsableState.Never)] void
System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target )   {

   }
}
