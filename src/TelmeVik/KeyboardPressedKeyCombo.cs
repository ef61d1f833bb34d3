/*
 * Represents a pressed key as four modifier flags plus a key code. It packs them into one long
 * UniqueId, which is used as a lookup key.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using TelmeVik.CasePackUtilities;
using System.Text.Json;
using GeneralShared;

namespace TelmeVik {
  public class KeyboardPressedKeyCombo
  {
    public bool Alt { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public bool Control { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public bool Shift { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public bool Win { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public int KeyCode { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    /// <summary>
    /// Computed once in the constructor; DcCustomerConfigKeyBindingList uses it as the key for
    /// finding a binding by combination.
    /// </summary>
    public long UniqueId { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
  [MethodImpl(MethodImplOptions.AggressiveInlining)]

    public KeyboardPressedKeyCombo(bool alt, bool control, bool shift, bool win, int keyCode) {
      Alt = alt;
      Control = control;
      Shift = shift;
      Win = win;
      KeyCode = keyCode;
      // Modifiers take bits 24 to 27 and keyCode is ORed into the bits below, so ids stay distinct
      // only while keyCode is non-negative and fits in 24 bits. Example, if AsByteFlag yields 1
      // for true: Alt and Shift with key code 9 give 16777216 | 67108864 | 9 = 83886089.
      UniqueId = (alt.AsByteFlag() << 24) | (control.AsByteFlag() << 25) | (shift.AsByteFlag() << 26) | (win.AsByteFlag() << 27) | keyCode;
    }
  }
}
