namespace gardaNix
{
    public class EnumHelperException : Exception
    {
        public EnumHelperException(string message) : base(message) { }
    }

    public static class EnumHelper
    {
        /// <summary>
        /// Parses a member name (case-insensitive); false when no member has that name. Empty text throws EnumHelperException.
        /// </summary>
        public static bool TryParseTextToEnumValue<TEnum>(string text, out TEnum value) where TEnum : struct, Enum
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new EnumHelperException($"no text to parse into {typeof(TEnum).Name}");
            return Enum.TryParse(text, true, out value) && Enum.IsDefined(value) && !text.All(c => char.IsDigit(c) || c == '-');
        }

        /// <summary>
        /// The member with that name (case-insensitive); a name no member has throws EnumHelperException.
        /// </summary>
        public static TEnum ParseTextToEnumValue<TEnum>(string text) where TEnum : struct, Enum
        {
            if (!TryParseTextToEnumValue(text, out TEnum value))
                throw new EnumHelperException($"'{text}' is no member of {typeof(TEnum).Name}");
            return value;
        }

        /// <summary>
        /// The member with that number; a number no member has throws IndexOutOfRangeException.
        /// </summary>
        public static TEnum ParseIntToEnumValue<TEnum>(int number) where TEnum : struct, Enum
        {
            var value = (TEnum)Enum.ToObject(typeof(TEnum), number);
            if (!Enum.IsDefined(value))
                throw new IndexOutOfRangeException($"{number} is no value of {typeof(TEnum).Name}");
            return value;
        }
    }
}
