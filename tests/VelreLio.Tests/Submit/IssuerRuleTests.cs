using VelreLio.Rules;

namespace VelreLio.Tests.Submit;

/// <summary>
/// The outcome TextInputWindow's action dialogs (AskPasswordAndRun, RestartSpecification) give for
/// the text typed.
/// </summary>
public class IssuerRuleTests
{
    [Fact]
    public void An_action_that_returns_gives_a_valid_rule_with_the_success_message()
    {
        string? seen = null;

        // The typed text reaches the action unchanged.
        var rule = IssuerRule.Attempt(x => seen = x, "secret", "Delete");

        Assert.Equal("secret", seen);
        // The success text is built from the action name: "Delete" gives "Successfully deleted."
        Assert.Equal((true, true, "Successfully deleted."), (rule.IsValid, rule.Valid(), rule.Message()));
    }

    [Fact]
    public void An_action_that_throws_gives_an_invalid_rule_with_its_message_and_the_wrapped_ones()
    {
        var rule = IssuerRule.Attempt(_ => throw new InvalidOperationException("Login failed", new IOException("No server")), "secret", "Delete");

        Assert.False(rule.IsValid);
        // The outer message comes first, then each inner one, joined by CRLF.
        Assert.Equal($"Login failed\r\nNo server", rule.PopupMessage);
    }
}
