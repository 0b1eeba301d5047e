namespace MelmeNia.Components
{
    /// <summary>
    /// Type code written before each value by FastSerializationWriter and read back by FastSerializationReader.
    /// </summary>
    public enum ObjectTypeCode : byte
    {
        Null = 0,
        Boolean,
        Byte,
        UInt16,
        UInt32,
        UInt64,
        SByte,
        Int16,
        Int32,
        Int64,
        Char,
        String,
        Single,
        Double,
        Decimal,
        ByteArray,
        CharArray,
        DateTime,
        PointF,
        SizeF,
        PointFArray,
        Color,
        DefaultSerializable,
    }
}
