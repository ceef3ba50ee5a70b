namespace Infralution.Licensing
{
    /// <summary>
    /// Encoding used for license text
    /// </summary>
    internal enum TextEncoding
    {
        /// <summary>
        /// Hex is zero, so a default value means hexadecimal license text.
        /// </summary>
        Hex = 0,
        Base32 = 1,
    }
}
