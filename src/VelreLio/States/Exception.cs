/*
 * String-valued state. Within VelreLio.States, the name Exception refers to this class, not
 * System.Exception.
 */
using VelreLio.Consumers;

namespace VelreLio.States
{
    internal class Exception : ReponseDecoratorConsumer
    {
        internal Exception(string value) : base(value, false, 0, null) { }
    }
}
