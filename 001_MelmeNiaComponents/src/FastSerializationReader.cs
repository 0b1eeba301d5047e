/*
 * Reads a binary format in which each ReadObject value starts with one ObjectTypeCode byte that
 * picks the reader for the bytes after it. Arrays and collections start with an Int32 count, where
 * a negative count stands for null, zero for empty, and a positive count for that many elements.
 * GetReader opens such data from a byte array stored in SerializationInfo under a key. The read
 * order must match the write order exactly, because nothing else marks where one value ends and
 * the next begins.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelmeNia.Components
{
    /// <summary>
    /// This class is the same as BinaryReader but has some additive methods for reading some types.
    /// </summary>
    public class FastSerializationReader : BinaryReader
    {
        public FastSerializationReader(Stream i_oStream)
            : base(i_oStream)
        {
        }

        public static FastSerializationReader GetReader(SerializationInfo i_oSerialzationInfo, string i_sKey)
        {
            // The stream wraps the stored byte array directly. The key must hold a byte[], or the
            // cast throws.
            return new FastSerializationReader(new MemoryStream((byte[])i_oSerialzationInfo.GetValue(i_sKey, typeof(byte[]))));
        }

        public override string ReadString()
        {
            // A string is stored as a type byte followed by the normal length-prefixed string. Any
            // other type byte, used for a null string, returns null after only that one byte has
            // been read.
            if (ReadByte() == (byte)ObjectTypeCode.String)
            {
                return base.ReadString();
            }

            return null;
        }

        public byte[] ReadByteArray()
        {
            int nLength = ReadInt32();

            // A count of 0 returns an empty array, and any negative count returns null, so null
            // and empty stay distinct after a round trip.
            if (nLength > 0)
            {
                return ReadBytes(nLength);
            }

            if (nLength < 0)
            {
                return null;
            }

            return new byte[0];
        }

        public char[] ReadCharArray()
        {
            int nLength = ReadInt32();

            if (nLength > 0)
            {
                // Reads nLength characters decoded with the reader's encoding, which may take more
                // than nLength bytes.
                return ReadChars(nLength);
            }

            if (nLength < 0)
            {
                return null;
            }

            return new char[0];
        }

        public System.DateTime ReadDateTime()
        {
            // The Int64 holds the tick count. Kind is not stored, so the result is always
            // DateTimeKind.Unspecified.
            return new System.DateTime(ReadInt64());
        }

        public PointF ReadPointF()
        {
            // C# evaluates arguments left to right, so X is read before Y.
            return new PointF(ReadSingle(), ReadSingle());
        }

        public SizeF ReadSizeF()
        {
            return new SizeF(ReadSingle(), ReadSingle());
        }

        public PointF[] ReadPointFArray()
        {
            int nLength = ReadInt32();

            if (nLength < 0)
            {
                return null;
            }

            PointF[] aoObjects = new PointF[nLength];

            for (int ikvr = 0; ikvr < nLength; ++ikvr)
            {
                aoObjects[ikvr] = ReadPointF();
            }

            return aoObjects;
        }

        public Color ReadColor()
        {
            // The Int32 is a packed ARGB value, read back with Color.FromArgb.
            return Color.FromArgb(ReadInt32());
        }

        public T[] ReadObjectArray<T>() where T : class
        {
            int nLength = ReadInt32();

            if (nLength < 0)
            {
                return null;
            }

            T[] aoObjects = new T[nLength];

            for (int ikvr = 0; ikvr < nLength; ++ikvr)
            {
                // With as, an element of the wrong type becomes null instead of throwing.
                aoObjects[ikvr] = ReadObject() as T;
            }

            return aoObjects;
        }

        public List<T> ReadList<T>()
        {
            int nLength = ReadInt32();

            if (nLength < 0)
            {
                return null;
            }

            List<T> oObjects = new List<T>(nLength);

            for (int ikvr = 0; ikvr < nLength; ++ikvr)
            {
                // A direct cast, unlike ReadObjectArray: an element of the wrong type throws, and
                // so does a null element when T is a value type.
                oObjects.Add((T)ReadObject());
            }

            return oObjects;
        }

        public Dictionary<T, U> ReadDictionary<T, U>()
        {
            int nLength = ReadInt32();

            if (nLength < 0)
            {
                return null;
            }

            Dictionary<T, U> oObjects = new Dictionary<T, U>(nLength);

            for (int ikvr = 0; ikvr < nLength; ++ikvr)
            {
                // The indexer argument is evaluated before the right-hand side, so each key is
                // read before its value. A repeated key overwrites the earlier value.
                oObjects[(T)ReadObject()] = (U)ReadObject();
            }

            return oObjects;
        }

        public object ReadObject()
        {
            // An unknown type code falls through to return null after one byte has been read.
            switch ((ObjectTypeCode)ReadByte())
            {
                case ObjectTypeCode.Boolean:
                    return ReadBoolean();

                case ObjectTypeCode.Byte:
                    return ReadByte();

                case ObjectTypeCode.UInt16:
                    return ReadUInt16();

                case ObjectTypeCode.UInt32:
                    return ReadUInt32();

                case ObjectTypeCode.UInt64:
                    return ReadUInt64();

                case ObjectTypeCode.SByte:
                    return ReadSByte();

                case ObjectTypeCode.Int16:
                    return ReadInt16();

                case ObjectTypeCode.Int32:
                    return ReadInt32();

                case ObjectTypeCode.Int64:
                    return ReadInt64();

                case ObjectTypeCode.Char:
                    return ReadChar();

                case ObjectTypeCode.String:
                    // Uses the base reader because the type byte has already been read here. The
                    // overridden ReadString would read a second type byte.
                    return base.ReadString();

                case ObjectTypeCode.Single:
                    return ReadSingle();

                case ObjectTypeCode.Double:
                    return ReadDouble();

                case ObjectTypeCode.Decimal:
                    return ReadDecimal();

                case ObjectTypeCode.ByteArray:
                    return ReadByteArray();

                case ObjectTypeCode.CharArray:
                    return ReadCharArray();

                case ObjectTypeCode.DateTime:
                    return ReadDateTime();

                case ObjectTypeCode.PointF:
                    return ReadPointF();

                case ObjectTypeCode.SizeF:
                    return ReadSizeF();

                case ObjectTypeCode.PointFArray:
                    return ReadPointFArray();

                case ObjectTypeCode.Color:
                    return ReadColor();

                case ObjectTypeCode.DefaultSerializable:
                    // Any other serializable type is written in BinaryFormatter form and read
                    // straight from the underlying stream at its current position.
                    return new BinaryFormatter().Deserialize(BaseStream);

                default:
                    break;
            }

            return null;
        }
    }
}
