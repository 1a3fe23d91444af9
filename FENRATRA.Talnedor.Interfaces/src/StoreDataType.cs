using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Stored value types with fixed numeric codes.
    /// </summary>
    public enum StoreDataType
    {
        Boolean = 0,
        Byte = 1,
        Short = 2,
        Long = 3,
        Int64 = 4,
        Double = 5,
        String = 6,
        Date = 7,
        // A datalog's default kind of stored value.
        Decimal = 8
    }
}
