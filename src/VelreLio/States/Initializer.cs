using VelreLio.Consumers;

namespace VelreLio.States
{
    /// <summary>
    /// Adds nothing to ReponseDecoratorConsumer; it is a separate state type.
    /// </summary>
    internal class Initializer : ReponseDecoratorConsumer { }
}
