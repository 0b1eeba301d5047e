/*
 * Writes values to a binary stream in the layout FastSerializationReader reads back. There are
 * plain writes, which add no type code for points, sizes and colours, and tagged writes through
 * WriteObject, where each value is preceded by an ObjectTypeCode byte. Collections are written as
 * a count followed by their tagged items. A writer from GetWriter collects the bytes in memory,
 * and AddBufferToSerializationInfo then hands them to an ISerializable's SerializationInfo under
 * one key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelmeNia.Components
{
    /// <summary>
    /// This class is the same as BinaryWriter but has some additive methods for writing some types;
    /// FastSerializationReader reads its output back.
    /// </summary>
    public class FastSerializationWriter : BinaryWriter
    {
        public FastSerializationWriter(Stream i_oStream)
            : base(i_oStream)
        {
        }

        public static FastSerializationWriter GetWriter()
        {
            return new FastSerializationWriter(new MemoryStream());
        }

        /// <summary>
        /// BaseStream is cast to MemoryStream, so this only works for writers built on one, such as
        /// those from GetWriter; any other stream makes the cast throw.
        /// </summary>
        public void AddBufferToSerializationInfo(SerializationInfo i_oSerializationInfo, string i_sKey)
        {
            // Flushing first puts every byte written so far into the stream before ToArray copies
            // it.
            Flush();
            i_oSerializationInfo.AddValue(i_sKey, ((MemoryStream)BaseStream).ToArray());
        }

        /// <summary>
        /// Because this overrides BinaryWriter's method, every string written, including through
        /// WriteObject, is tagged: a null becomes one Null byte, and any other string becomes a
        /// String byte followed by the length-prefixed text.
        /// </summary>
        public override void Write(string i_sValue)
        {
            if (i_sValue == null)
            {
                Write((byte)ObjectTypeCode.Null);
                return;
            }

            Write((byte)ObjectTypeCode.String);
            base.Write(i_sValue);
        }

        /// <summary>
        /// No type code is written: X then Y as two 4-byte floats, so the reader must already know
        /// a PointF comes next.
        /// </summary>
        public void Write(PointF i_ptValue)
        {
            Write(i_ptValue.X);
            Write(i_ptValue.Y);
        }

        public void Write(SizeF i_szValue)
        {
            Write(i_szValue.Width);
            Write(i_szValue.Height);
        }

        /// <summary>
        /// Only the 32-bit ARGB value is kept, so a named or system colour comes back as a plain
        /// ARGB colour.
        /// </summary>
        public void Write(Color i_colValue)
        {
            Write(i_colValue.ToArgb());
        }

        /// <summary>
        /// A count of -1 marks null, which keeps it apart from an empty array's 0. Two points take
        /// 4 + 2 × 8 = 20 bytes.
        /// </summary>
        public void Write(PointF[] i_arrValues)
        {
            if (i_arrValues == null)
            {
                Write(-1);
                return;
            }

            Write(i_arrValues.Length);
            foreach (PointF ptValue in i_arrValues)
            {
                Write(ptValue);
            }
        }

        /// <summary>
        /// Items go through WriteObject, so each carries its own type code and a list of mixed
        /// types can be read back.
        /// </summary>
        public void Write<T>(List<T> i_liValues)
        {
            if (i_liValues == null)
            {
                Write(-1);
                return;
            }

            Write(i_liValues.Count);
            foreach (T oValue in i_liValues)
            {
                WriteObject(oValue);
            }
        }

        /// <summary>
        /// Each key is followed at once by its value, in the dictionary's enumeration order.
        /// </summary>
        public void Write<T, U>(Dictionary<T, U> i_diValues)
        {
            if (i_diValues == null)
            {
                Write(-1);
                return;
            }

            Write(i_diValues.Count);
            foreach (KeyValuePair<T, U> oPair in i_diValues)
            {
                WriteObject(oPair.Key);
                WriteObject(oPair.Value);
            }
        }

        /// <summary>
        /// Writes the value's type code and then the value; an enum is written as its underlying
        /// integer type, any other object through BinaryFormatter.
        /// </summary>
        public void WriteObject(object i_oValue)
        {
            // An enum is written as its underlying integer, for example an enum based on byte
            // gives a Byte code and one byte, so the enum type itself is not recorded.
            if (i_oValue is Enum)
            {
                i_oValue = Convert.ChangeType(i_oValue, Enum.GetUnderlyingType(i_oValue.GetType()));
            }

            switch (i_oValue)
            {
                case null: Write((byte)ObjectTypeCode.Null); break;
                case bool bValue: Write((byte)ObjectTypeCode.Boolean); Write(bValue); break;
                case byte nValue: Write((byte)ObjectTypeCode.Byte); Write(nValue); break;
                case ushort nValue: Write((byte)ObjectTypeCode.UInt16); Write(nValue); break;
                case uint nValue: Write((byte)ObjectTypeCode.UInt32); Write(nValue); break;
                case ulong nValue: Write((byte)ObjectTypeCode.UInt64); Write(nValue); break;
                case sbyte nValue: Write((byte)ObjectTypeCode.SByte); Write(nValue); break;
                case short nValue: Write((byte)ObjectTypeCode.Int16); Write(nValue); break;
                case int nValue: Write((byte)ObjectTypeCode.Int32); Write(nValue); break;
                case long nValue: Write((byte)ObjectTypeCode.Int64); Write(nValue); break;
                case char cValue: Write((byte)ObjectTypeCode.Char); Write(cValue); break;
                // No code is written here because the overridden Write(string) writes it.
                case string sValue: Write(sValue); break;
                case float fValue: Write((byte)ObjectTypeCode.Single); Write(fValue); break;
                case double dValue: Write((byte)ObjectTypeCode.Double); Write(dValue); break;
                case decimal dValue: Write((byte)ObjectTypeCode.Decimal); Write(dValue); break;
                // BinaryWriter writes a byte array's raw bytes without a length, so the length is
                // written first for the reader.
                case byte[] arrValue: Write((byte)ObjectTypeCode.ByteArray); Write(arrValue.Length); Write(arrValue); break;
                // The length is the number of chars, not of encoded bytes.
                case char[] arrValue: Write((byte)ObjectTypeCode.CharArray); Write(arrValue.Length); Write(arrValue); break;
                // Only Ticks are stored, not the DateTime's Kind.
                case DateTime dtValue: Write((byte)ObjectTypeCode.DateTime); Write(dtValue.Ticks); break;
                case PointF ptValue: Write((byte)ObjectTypeCode.PointF); Write(ptValue); break;
                case SizeF szValue: Write((byte)ObjectTypeCode.SizeF); Write(szValue); break;
                case PointF[] arrValue: Write((byte)ObjectTypeCode.PointFArray); Write(arrValue); break;
                case Color colValue: Write((byte)ObjectTypeCode.Color); Write(colValue); break;
                default:
                    // Any other type falls back to BinaryFormatter. A type that cannot be
                    // serialized makes Serialize throw after this code byte has already been
                    // written.
                    Write((byte)ObjectTypeCode.DefaultSerializable);
                    // Flushing makes the writer's own bytes reach the stream before the formatter
                    // writes to that stream directly.
                    Flush();
                    new BinaryFormatter().Serialize(BaseStream, i_oValue);
                    break;
            }
        }
    }
}
