// Stands in for DevExpress' DXEvent markup extension: `{dx:DXEvent Handler='PlayFile()'}` gives the
// event a handler that calls that method, without arguments, on the DataContext of the element that
// raised it.
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace DevExpress.Xpf.Core;

public class DXEventExtension : MarkupExtension
{
    public DXEventExtension()
    {
    }

    public DXEventExtension(string handler)
    {
        Handler = handler;
    }

    public string Handler { get; set; } = "";

    public override object? ProvideValue(IServiceProvider serviceProvider)
    {
        var target = (IProvideValueTarget?)serviceProvider.GetService(typeof(IProvideValueTarget));
        var handlerType = target?.TargetProperty switch
        {
            EventInfo eventInfo => eventInfo.EventHandlerType,
            // An attached event is set through its AddXxxHandler(element, handler) method.
            MethodInfo addHandler => addHandler.GetParameters()[1].ParameterType,
            _ => null
        };
        if (handlerType is null)
            return this;
        var invoke = typeof(DXEventExtension).GetMethod(nameof(Invoke), BindingFlags.Instance | BindingFlags.NonPublic)!;
        return Delegate.CreateDelegate(handlerType, this, invoke);
    }

    private void Invoke(object sender, EventArgs e)
    {
        var dataContext = (sender as FrameworkElement)?.DataContext ?? (sender as FrameworkContentElement)?.DataContext;
        if (dataContext is null)
            return;
        var methodName = Handler.Trim();
        var bracket = methodName.IndexOf('(');
        if (bracket >= 0)
            methodName = methodName[..bracket].Trim();
        var method = dataContext.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            ?? throw new MissingMethodException(dataContext.GetType().FullName, methodName);
        method.Invoke(dataContext, null);
    }
}
