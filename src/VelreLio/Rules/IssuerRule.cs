using System;
using System.Linq;
using GeneralShared;

namespace VelreLio.Rules
{
    internal class IssuerRule
    {
        private string m_Message;
        /// <summary>
        /// Nullable: the two-argument constructor and IsValid set it, a rule made without either
        /// leaves it null, which reads as not valid.
        /// </summary>
        private readonly bool? m_Valid;
        internal string Message() => m_Message;
        internal bool? Valid() => m_Valid;

        internal bool IsValid
        {
            get => m_Valid == true;
            init => m_Valid = value;
        }

        internal string PopupMessage
        {
            get => m_Message;
            set => m_Message = value;
        }

        internal IssuerRule()
        {
        }

        internal IssuerRule(string message, bool valid)
        {
            m_Message = message;
            m_Valid = valid;
        }

        /// <summary>
        /// Always sets the flag to true. The message defaults to null.
        /// </summary>
        internal static IssuerRule Success(Action successIfRun, string newValue = null) => new IssuerRule(newValue, true);

        /// <summary>
        /// The check of TextInputWindow's action dialogs: runs the action on the input; valid with
        /// "Successfully {actionName}d." when it returns, else invalid with the exception's
        /// message and description.
        /// </summary>
        internal static IssuerRule Attempt(Action<string> action, string input, string actionName)
        {
            try
            {
                action(input);
                return new IssuerRule()
                {
                    IsValid = true,
                    PopupMessage = $"Successfully {actionName.ToLower()}d."
                };
            }
            catch (Exception ex)
            {
                return new IssuerRule()
                {
                    IsValid = false,
                    PopupMessage = $"{ex.Message}\r\n{ex.QualityDescription()}"
                };
            }
        }
    }

    internal static class IssuerRuleExceptions
    {
        /// <summary>
        /// The messages of the exceptions this one wraps, outermost first, one a line; empty when
        /// it wraps none.
        /// </summary>
        internal static string QualityDescription(this Exception exception) => string.Join(Environment.NewLine, exception.AllInnerExceptionsExceptSelf().Select(static x => x.Message));
    }
}
