/*
 * String-valued state that passes only its value to the shared base.
 */
using VelreLio.Consumers;

namespace VelreLio.States
{
    internal class Initializer : ReponseDecoratorConsumer
    {
        internal Initializer(string value) : base(value, false, 0, null) { }
    }
}
