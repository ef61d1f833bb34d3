using System;
using System.Globalization;

namespace GeneralDatabaseShared
{
    // This translates the value(s) coming out of database.  This hides DBNull
    // as well.
    public class DbValue
    {
        /// <summary>
        /// Holds whatever the reader returned, DBNull.Value included. Nothing is converted until
        /// one of the As methods is called.
        /// </summary>
        public object? RawValue 
        { 
            get;
        }

        public string Column
        {
            get;
        }

        public DbValue(string column, object? rawValue)
        {
            Column = column;
            RawValue = rawValue;
        }

        private object DbNullValue
        {
            get
            {
                return DBNull.Value;
            }
        }

        //——↓—— ↕ ↑ UTILS

        public bool IsNull 
        { 
            // DBNull.Value is a single shared instance, so a reference compare is enough. Dapper's
            // rows hold a CLR null instead, which counts as null too.
            get { return RawValue == null || RawValue == DbNullValue; }
        }

        /// <summary>
        /// Returns null for DBNull and runs the converter only otherwise, so the converter never
        /// receives DBNull.
        /// </summary>
        private T? NullOrStruct<T>( Func<T> converter )
            where T : struct
        {
            return IsNull
                ? null
                : converter();
        }

        private T? NullOrClass<T>( Func<T> converter )
            where T : class
        {
            return IsNull
                ? null
                : converter();
        }


        // FROM AST

        public bool AsBool()
        {
            // Convert.ChangeType throws InvalidCastException on DBNull, so nullable columns need
            // the N variants. A stored integer reads as false for 0 and true for any other number.
            return (bool) Convert.ChangeType(
                RawValue,
                typeof(bool)
            );
        }

        public byte AsByte()
        {
            // Out-of-range numbers throw OverflowException, for example 300 as a byte, or
            // 3000000000 in AsInt32.
            return (byte) Convert.ChangeType(
                RawValue,
                typeof(byte)
            );
        }

        public short AsInt16()
        {
            return (short) Convert.ChangeType(
                RawValue,
                typeof(short)
            );
        }

        public int AsInt32()
        {
            return (int) Convert.ChangeType(
                RawValue,
                typeof(int)
            );
        }

        public long AsInt64()
        {
            return (long) Convert.ChangeType(
                RawValue,
                typeof(long)
            );
        }

        /// <summary>
        /// A string value is parsed with the invariant culture, the one the driver writes dates
        /// in, so the same stored text reads the same under every culture.
        /// </summary>
        public DateTime AsDateTimeRaw()
        {
            return (DateTime) Convert.ChangeType(
                RawValue,
                typeof(DateTime),
                CultureInfo.InvariantCulture
            );
        }

        /// <summary>
        /// SQLite holds a TimeSpan as text, or as a number of days.
        /// </summary>
        public TimeSpan AsTimeSpan()
        {
            return RawValue is string text
                ? TimeSpan.Parse(text, CultureInfo.InvariantCulture)
                : TimeSpan.FromDays(Convert.ToDouble(RawValue, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// SQLite holds a Guid as text, or as a 16-byte blob.
        /// </summary>
        public Guid AsGuid()
        {
            return RawValue is byte[] bytes
                ? new Guid(bytes)
                : Guid.Parse((string) RawValue);
        }

        public T AsEnum32<T>() where T : struct, Enum
        {
            return (T) Enum.ToObject(typeof(T), AsInt32());
        }

        /// <summary>
        /// This is a plain cast, so any value that is not already a byte[] throws
        /// InvalidCastException, DBNull included.
        /// </summary>
        public byte[] AsByteArray()
        {
            return (byte[]) (
                RawValue
            );
        }



        // FROM AST ?

        public bool? AsBoolN()
        {
            return NullOrStruct(
                () => (bool)Convert.ChangeType(
                    RawValue,
                    typeof(bool)
                )
            );
        }

        public byte? AsByteN()
        {
            return NullOrStruct(
                () => (byte) Convert.ChangeType(
                    RawValue,
                    typeof(byte)
                )
            );
        }

        public short? AsInt16N()
        {
            return NullOrStruct(
                () => (short) Convert.ChangeType(
                    RawValue,
                    typeof(short)
                )
            );
        }

        public int? AsInt32N()
        {
            return NullOrStruct(
                () => (int) Convert.ChangeType(
                    RawValue,
                    typeof(int)
                )
            );
        }

        public long? AsInt64N()
        {
            return NullOrStruct(
                () => (long) Convert.ChangeType(
                    RawValue,
                    typeof(long)
                )
            );
        }

        public DateTime? AsDateTimeRawN()
        {
            return NullOrStruct(
                () => (DateTime) Convert.ChangeType(
                    RawValue,
                    typeof(DateTime),
                    CultureInfo.InvariantCulture
                )
            );
        }

        public TimeSpan? AsTimeSpanN()
        {
            return NullOrStruct(AsTimeSpan);
        }

        public Guid? AsGuidN()
        {
            return NullOrStruct(AsGuid);
        }

        public T? AsEnum32N<T>() where T : struct, Enum
        {
            return NullOrStruct(AsEnum32<T>);
        }

        public byte[]? AsByteArrayN()
        {
            return NullOrClass(
                () => (byte[]) (RawValue)
            );
        }



        // BY PASS 

        public string AsNonNullString()
        {
            // This is a cast only. DBNull throws InvalidCastException, while a CLR null passes
            // through unchanged.
            return (string) RawValue;
        }

        public string? AsStringOrNull()
        {
            return NullOrClass(
                () => (string) (RawValue)
            );
        }

        /// <summary>
        /// A database null and an empty string both come back as null, so the caller cannot tell
        /// them apart.
        /// </summary>
        public string? AsNonBlankStringOrNull()
        {
            return NullOrClass(
                () =>
                {
                    var text = (string) (RawValue);

                    return text.Length == 0 ? null : text;
                }
            );
        }

        /// <summary>
        /// DBNull throws InvalidCastException from the cast, and an empty string throws
        /// InvalidOperationException.
        /// </summary>
        public string AsNonBlankString()
        {
            var s = (string) RawValue;

            if (s.Length == 0)
                throw new InvalidOperationException("String Cannot Be Blank");

            return s;
        }
    }



    /// <summary>
    /// Pairs a WHERE text that uses @Name parameters with the values to bind to them by name.
    /// </summary>
    public class DbWhere
    {
        public string WhereClause
        { get; }

        public ProperColumnsPairList Pairs
        { get; }

        /// <summary>
        /// pairs may be null. It is passed to ProperColumnsPairList.Create as is.
        /// </summary>
        public DbWhere(string whereClause, IDbPairList? pairs)
        {
            WhereClause = whereClause;
            Pairs = ProperColumnsPairList.Create(pairs);
        }

        public static DbWhere AllEquals(IDbPairList pairs)
        {
            // Microsoft.Data.Sqlite binds parameters by name only, so each column gets its own. For
            // example, names Id and Kind give "Id = @Id AND Kind = @Kind".
            var whereText = string.Join(
                    " AND ",
                    pairs.Select((x) => $"{x.Name} = @{x.Name}")
                );

            return new DbWhere(whereText, pairs);
        }

        public static DbWhere OneEquals(DbPair pair)
        {
            // The single pair also serves as the pair list. For example, a pair named Id gives "Id
            // = @Id".
            return new DbWhere($"{pair.Name} = @{pair.Name}", pair);
        }

        public static DbWhere OneEquals(string name, DbPairValue value)
        {
            return OneEquals(
                DbPair.Pair(name, value)
            );
        }
    } // end class DbWhere

} // end namespace GeneralDatabaseShared
