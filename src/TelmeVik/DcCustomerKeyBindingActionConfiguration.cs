/*
 * Ties one configured key binding to the action it triggers, parsed from a JSON entry whose action
 * name is matched without regard to case.
 */
using GeneralShared.Extensions;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace TelmeVik;

public class DcCustomerKeyBindingActionConfiguration
{
    public DcCustomerConfigKeyBinding KeyBinding
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public DcBindingActionType ActionType
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    /// <summary>
    /// Private, so instances are created only through Parse.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private DcCustomerKeyBindingActionConfiguration(DcCustomerConfigKeyBinding keyBinding, DcBindingActionType actionType)
    {
        KeyBinding = keyBinding;
        ActionType = actionType;
    }
    /// <summary>
    /// Select resolves the binding from the entry's key, modifiers, text and keys fields, and the
    /// text is then read as an action name; an unrecognised name throws with that name in the
    /// message.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static DcCustomerKeyBindingActionConfiguration? Parse(JsonElement j, DcCustomerConfigKeyBindingList keyBindings) => keyBindings.Select(in j, "key", "modifiers", "text", "keys", (keyBinding, text, keys, _) => new DcCustomerKeyBindingActionConfiguration(keyBinding, text.ToDcBindingActionType(StringComparison.OrdinalIgnoreCase) ?? throw new Exception($"Unknown key binding action '{text}'.")));
}
