namespace VelreLio.States
{
    /// <summary>
    /// Plain holder for sign-in state. Each setter overwrites its field without checks, and every
    /// string stays null until it is set.
    /// </summary>
    internal class UtilsAlgoState
    {
        private string singleton;
        private string m_Parameter;
        private string _Token;
        private string _Interpreter;
        private bool broadcaster;

        internal string PatchProduct() => singleton;

        internal void ResetProduct(string first) => singleton = first;

        internal string DefineProduct() => m_Parameter;

        internal void SearchProduct(string res) => m_Parameter = res;

        internal string Token() => _Token;

        /// <summary>
        /// A token set here makes OracleLogin and OracleUserDetailsLogin skip their login dialog.
        /// </summary>
        internal void SetToken(string token) => _Token = token;

        internal string TestProduct() => _Interpreter;

        internal void DestroyProduct(string res) => _Interpreter = res;

        internal bool QueryProduct() => broadcaster;

        internal void ValidateProduct(bool getreference) => broadcaster = getreference;

        /// <summary>
        /// The verb TextInputWindow's action dialogs report on success, e.g. "Delete".
        /// </summary>
        internal string ActionName { get; set; }
    }
}
