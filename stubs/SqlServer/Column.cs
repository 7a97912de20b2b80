// Stand-in for SQL Server (see TdsServer.cs): a result column typed the way SqlClient reads it.
// SQLite's declared type decides (integers as int or bigint, reals as float, text as nvarchar(n),
// blobs as varbinary(max)); without one the first row's value does, as a literal's would.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    /// <summary>
    /// Only int, bigint, float, nvarchar and varbinary(max) are ever described to the client. A
    /// column declared DATETIME or DECIMAL(10,2) therefore arrives as nvarchar text, of length 10
    /// for the latter, where SQL Server sends each column's own declared type.
    /// </summary>
    public class Column
    {
        private enum Kind
        {
            Int,
            BigInt,
            Float,
            NVarChar,
            VarBinary,
        }

        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly string name;
        private readonly Kind kind;
        private readonly int length;

        public Column(string name, string declaredType, object first)
        {
            this.name = name;
            string type = (declaredType ?? string.Empty).ToUpperInvariant();
            Match size = Regex.Match(type, @"\(\s*(\d+)");
            if (type.Contains("INT") || (type.Length == 0 && first is long))
            {
                kind = type.Contains("BIGINT") || (first is long && (long)first != (int)(long)first) ? Kind.BigInt : Kind.Int;
            }
            else if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB") || (type.Length == 0 && first is double))
            {
                kind = Kind.Float;
            }
            else if (type.Contains("BLOB") || type.Contains("BINARY") || first is byte[])
            {
                kind = Kind.VarBinary;
            }
            else
            {
                kind = Kind.NVarChar;
                length = Math.Min(4000, Math.Max(1, size.Success ? int.Parse(size.Groups[1].Value) : Convert.ToString(first, CultureInfo.InvariantCulture).Length));
            }
        }

        public void WriteMetadata(TdsWriter writer)
        {
            writer.Int(0);
            writer.UShort(0x0001);
            switch (kind)
            {
                case Kind.Int:
                case Kind.BigInt:
                    writer.Byte(0x26);
                    writer.Byte(kind == Kind.Int ? 4 : 8);
                    break;
                case Kind.Float:
                    writer.Byte(0x6D);
                    writer.Byte(8);
                    break;
                case Kind.NVarChar:
                    writer.Byte(0xE7);
                    writer.UShort(2 * length);
                    writer.Bytes(Collation);
                    break;
                default:
                    writer.Byte(0xA5);
                    writer.UShort(0xFFFF);
                    break;
            }

            writer.BVarChar(name);
        }

        /// <summary>A value that does not convert to the column's type goes out as NULL.</summary>
        public void WriteValue(TdsWriter writer, object value)
        {
            object typed = Coerce(value);
            switch (kind)
            {
                case Kind.Int:
                case Kind.BigInt:
                case Kind.Float:
                    byte[] bytes = typed == null ? new byte[0] : kind == Kind.Int ? BitConverter.GetBytes((int)typed) : kind == Kind.BigInt ? BitConverter.GetBytes((long)typed) : BitConverter.GetBytes((double)typed);
                    writer.Byte(bytes.Length);
                    writer.Bytes(bytes);
                    break;
                case Kind.NVarChar:
                    if (typed == null)
                    {
                        writer.UShort(0xFFFF);
                        break;
                    }

                    byte[] text = Encoding.Unicode.GetBytes((string)typed);
                    writer.UShort(text.Length);
                    writer.Bytes(text);
                    break;
                default:
                    // varbinary(max) is sent in chunks: total length, one chunk, a zero terminator.
                    var data = (byte[])typed;
                    writer.Long(data == null ? -1 : data.Length);
                    if (data != null)
                    {
                        if (data.Length > 0)
                        {
                            writer.Int(data.Length);
                            writer.Bytes(data);
                        }

                        writer.Int(0);
                    }

                    break;
            }
        }

        private object Coerce(object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }

            try
            {
                switch (kind)
                {
                    case Kind.Int:
                        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case Kind.BigInt:
                        return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    case Kind.Float:
                        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    case Kind.NVarChar:
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                    default:
                        return value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }
    }
}
