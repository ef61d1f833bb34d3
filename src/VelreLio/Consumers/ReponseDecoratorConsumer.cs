/*
 * Base for types that wrap one string, returned by Value and ToString. The other constructor
 * arguments are not kept.
 */
namespace VelreLio.Consumers
{
    internal abstract class ReponseDecoratorConsumer
    {
        readonly string m_Value;

        protected ReponseDecoratorConsumer(string value, bool createmap, int res_X, string pol2) => m_Value = value;

        internal string Value => m_Value;

        public override string ToString() => Value;
    }
}
