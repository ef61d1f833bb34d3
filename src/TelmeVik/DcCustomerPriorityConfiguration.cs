/*
 * Reads one named priority from JSON and links it to a configured key binding by id.
 */
using GeneralShared.Extensions;
using TelmeVik.Helpers;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace TelmeVik;

public class DcCustomerPriorityConfiguration
{
    public string Name
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public string Text
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    public DcCustomerConfigKeyBinding? KeyBinding
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal DcCustomerPriorityConfiguration(JsonElement j, DcCustomerConfigKeyBindingList allCombos)
    {
        // GetProperty is case-sensitive and throws when a key is missing, so Name, Text and
        // KeyBinding are all required in exactly this casing.
        Name = j.GetProperty(nameof(Name)).AsNonBlankString();
        // Text may be empty but not null, whereas Name must not be blank.
        Text = j.GetProperty(nameof(Text)).AsNonNullString();
        KeyBinding = allCombos.FindById(j.GetProperty(nameof(KeyBinding)).AsNonBlankString());
    }
}
