/*
 * Pairs a binding identifier and optional display text with a key combination. FromJson reads the
 * modifier flags and key code from a JSON object into a KeyboardPressedKeyCombo. The properties
 * are get-only, so a binding cannot change after construction.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using TelmeVik.CasePackUtilities;
using System.Text.Json;
using GeneralShared;

namespace TelmeVik {
  public class DcCustomerConfigKeyBinding
  {
    public string Id { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public string? UiDisplay { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public KeyboardPressedKeyCombo KeyCombo { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }

    /// <summary>
    /// Stores the arguments as given, with no checks; FromJson applies the JSON requirements.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public DcCustomerConfigKeyBinding(string id, string? uiDisplay, KeyboardPressedKeyCombo keyCombo) {
      Id = id;
      UiDisplay = uiDisplay;
      KeyCombo = keyCombo;
    }

    #region Methods
    /// <summary>
    /// The combination's UniqueId is fixed when the combination is built here, and it becomes this
    /// binding's key in DcCustomerConfigKeyBindingList.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static DcCustomerConfigKeyBinding FromJson(JsonElement j) {
      // Id and KeyCode are required; a modifier that is left out is not pressed.
      return new(j.GetNonBlankString(nameof(Id)), j.GetStringIfFound(nameof(UiDisplay)),
        new KeyboardPressedKeyCombo(j.GetBooleanIfFound("Alt") ?? false, j.GetBooleanIfFound("Control") ?? false,
          j.GetBooleanIfFound("Shift") ?? false, j.GetBooleanIfFound("Win") ?? false, j.GetInt32("KeyCode")));
    }
    #endregion
  }
}
