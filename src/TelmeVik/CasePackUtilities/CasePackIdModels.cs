/*
 * Holds the identifiers of a case pack, its case and its customer, and round-trips them through
 * JSON; a separate long-valued id struct supplies value equality and ordering.
 * CasePackInternalInfo is immutable, so RemoveCaseInfo returns a changed copy. FromJson reads
 * exactly the keys that ToJsonObject writes, and those keys are the property names themselves.
 * ToJsonText and ToPlaintextByteArray build compact text and UTF-8 bytes on top of ToJsonObject.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TelmeVik.CasePackUtilities;


public partial class CasePackInternalInfo
{
    public Guid    PackUuid     { get; }
    public CasePackPackageType PackType { get; }
    public string  CaseName     { get; }
    public Guid    CaseUuid     { get; }
    public string  CaseInfo     { get; }
    public Guid    CustomerUuid       { get; }
    public string  CustomerShareName  { get; }
    public string  CustomerAbbrev     { get; }

    public CasePackInternalInfo(Guid packUuid, CasePackPackageType packType, string caseName, Guid caseUuid, string caseInfo, Guid customerUuid, string customerShareName, string customerAbbrev)
    {
        this.PackUuid          = packUuid;
        this.PackType          = packType;
        this.CaseName          = caseName;
        this.CaseUuid          = caseUuid;
        this.CaseInfo          = caseInfo;
        this.CustomerUuid      = customerUuid;
        this.CustomerShareName = customerShareName;
        this.CustomerAbbrev    = customerAbbrev;
    }

    /// <summary>
    /// The copy has CaseInfo set to the empty string and keeps the other seven fields unchanged.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConvertToRecord")]
    public CasePackInternalInfo RemoveCaseInfo() => new(this.PackUuid, this.PackType, this.CaseName, this.CaseUuid, 
                                                        string.Empty, 
                                                        this.CustomerUuid, 
                                                        this.CustomerShareName, this.CustomerAbbrev);


    /// <summary>
    /// Every key is required and must hold a string, so a missing key, a number, an unparsable GUID
    /// or an unknown enum name throws. A JSON null in a plain string field is stored as null. The
    /// keys come from nameof, so renaming a property renames its key and stops older JSON from
    /// loading.
    /// </summary>
    public static CasePackInternalInfo FromJson(JsonElement j)
    {
        var packUuid        = Guid.Parse(j.GetProperty(nameof(PackUuid)).GetString()!);
        var packType        = Enum.Parse<CasePackPackageType>(j.GetProperty(nameof(PackType)).GetString()!);
        var caseName        = j.GetProperty(nameof(CaseName)).GetString()!;
        var caseUuid        = Guid.Parse(j.GetProperty(nameof(CaseUuid)).GetString()!);
        var caseInfo        = j.GetProperty(nameof(CaseInfo)).GetString()!;
        var customerUuid    = Guid.Parse(j.GetProperty(nameof(CustomerUuid)).GetString()!);
        var customerShareName = j.GetProperty(nameof(CustomerShareName)).GetString()!;
        var customerAbbrev  = j.GetProperty(nameof(CustomerAbbrev)).GetString()!;
        return new(packUuid, packType, caseName, caseUuid, caseInfo, customerUuid, customerShareName, customerAbbrev);
    }


    public JsonObject ToJsonObject()
    {
        var j = new JsonObject();
        // GUIDs are written in Guid.ToString's default hyphenated form and PackType by its enum
        // name, both of which FromJson parses back.
        j[nameof(PackUuid)]          = this.PackUuid                 .ToString();
        j[nameof(PackType)]          = this.PackType                 .ToString();
        j[nameof(CaseName)]          = this.CaseName                 .ToString();
        j[nameof(CaseUuid)]          = this.CaseUuid                 .ToString();
        j[nameof(CaseInfo)]          = this.CaseInfo                 .ToString();
        j[nameof(CustomerUuid)]      = this.CustomerUuid             .ToString();
        j[nameof(CustomerShareName)] = this.CustomerShareName        .ToString();
        j[nameof(CustomerAbbrev)]    = this.CustomerAbbrev           .ToString();

        return j;
    }

    /// <summary>
    /// With no options, ToJsonString produces unindented text.
    /// </summary>
    public string ToJsonText() => this.ToJsonObject().ToJsonString()!;


    /// <summary>
    /// These are the UTF-8 bytes of the same compact text that ToJsonText returns.
    /// </summary>
    public byte[] ToPlaintextByteArray() => System.Text.Encoding.UTF8.GetBytes(this.ToJsonText());
}


/// <summary>
/// Equality, hashing, ordering and formatting all depend on Value alone, and
/// default(CasePackTempId) has Value 0.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter")]
public struct CasePackTempId : IFormattable, IEquatable<CasePackTempId>, IComparable<CasePackTempId>
{
    public long Value { get; }

    public CasePackTempId(long value) => this.Value = value;

    /// <summary>
    /// A null input gives a null id, not an id of 0.
    /// </summary>
    public static CasePackTempId? FromNullable(long? value) => value == null ? null : new(value.Value);

    /// <summary>
    /// Only a boxed CasePackTempId can be equal here; a boxed long with the same number is not.
    /// </summary>
    public override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object? obj) => obj is CasePackTempId tid && this.Equals(tid);

    public override int GetHashCode() => HashCode.Combine(this.Value);

    public override string ToString() => this.Value.ToString();

    public string ToString(string? format, IFormatProvider? formatProvider) => this.Value.ToString(format, formatProvider);


    public bool Equals(CasePackTempId other) => this.Value == other.Value;

    public int CompareTo(CasePackTempId other) => this.Value.CompareTo(other.Value);

    public static bool operator ==(CasePackTempId left, CasePackTempId right) => left.Equals(right);

    public static bool operator !=(CasePackTempId left, CasePackTempId right) => !left.Equals(right);

    public static bool operator <(CasePackTempId left, CasePackTempId right) => left.CompareTo(right) < 0;

    public static bool operator <=(CasePackTempId left, CasePackTempId right) => left.CompareTo(right) <= 0;

    public static bool operator >(CasePackTempId left, CasePackTempId right) => left.CompareTo(right) > 0;

    public static bool operator >=(CasePackTempId left, CasePackTempId right) => left.CompareTo(right) >= 0;
}
