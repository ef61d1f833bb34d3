/*
 * Indexes key bindings two ways, by Id and by the UniqueId of their key combination, so either an
 * identifier or a pressed combination can be resolved to its binding. Both FixedKeyedList indexes
 * are built in the constructor from the same collection. FindById and FindByKeyCombo use
 * ByKeyOrDefault and return a nullable binding. GetById uses ByKey and returns a non-nullable one.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using TelmeVik.CasePackUtilities;
using System.Text.Json;
using GeneralShared;
using GeneralShared.Collections;

namespace TelmeVik {
  public class DcCustomerConfigKeyBindingList
  {
    #region Statics
    /// <summary>
    /// Shared instance built from a zero-length array, so both indexes start with no entries.
    /// </summary>
    private static readonly DcCustomerConfigKeyBindingList _empty = new(new DcCustomerConfigKeyBinding[0]);
    
    public static DcCustomerConfigKeyBindingList Empty {
      [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _empty;
    }
    #endregion
    #region Instance
    public FixedKeyedList<string, DcCustomerConfigKeyBinding> BindingsById { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    public FixedKeyedList<long, DcCustomerConfigKeyBinding> BindingsByComboId { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; }
    #endregion
    #region Constructors
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal DcCustomerConfigKeyBindingList(IEnumerable<DcCustomerConfigKeyBinding> collection) {
      // Both indexes take the same collection, so each binding is listed under its Id and under
      // its combination's UniqueId.
      BindingsById = new(collection, x => x.Id);
      BindingsByComboId = new(collection, x => x.KeyCombo.UniqueId);
    }
    #endregion

    #region Methods
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal DcCustomerConfigKeyBinding? FindByKeyCombo(KeyboardPressedKeyCombo keyCombo) {
      // Matches on UniqueId alone, so two separate combination objects with the same modifiers and
      // key code find the same binding.
      return BindingsByComboId.ByKeyOrDefault(keyCombo.UniqueId);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal DcCustomerConfigKeyBinding? FindById(string id) {
      return BindingsById.ByKeyOrDefault(id);
    }
    /// <summary>
    /// Unlike FindById, this goes through ByKey and gives a non-nullable result.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal DcCustomerConfigKeyBinding GetById(string id) {
      return BindingsById.ByKey(id);
    }
    #endregion
    }
}
