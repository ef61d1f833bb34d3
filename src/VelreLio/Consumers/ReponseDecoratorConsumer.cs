namespace VelreLio.Consumers
{
    internal abstract class ReponseDecoratorConsumer
    {
        readonly string m_Observer;

        protected ReponseDecoratorConsumer(string param, bool createmap, int res_X, string pol2) => m_Observer = param;

        internal string Value => m_Observer;

        /// <summary>
        /// ToString returns Value, so a state prints as its text.
        /// </summary>
        public override string ToString() => Value;
    }
}
