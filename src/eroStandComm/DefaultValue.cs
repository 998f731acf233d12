using System;

namespace eroStandComm
{
    /// <summary>
    /// "Never set" values: new model fields hold them, they are written as NULL, and NULL reads back as them
    /// </summary>
    public class DefaultValue
    {
        public static readonly byte DefaultValueForByte = byte.MaxValue;
        public static readonly int DefaultValueForInt = int.MinValue;
        public static readonly decimal DefaultValueForDecimal = decimal.MinValue;
        public static readonly double DefaultValueForDouble = double.MinValue;
        public static readonly DateTime DefaultValueForNullDate = DateTime.MinValue;
    }
}
