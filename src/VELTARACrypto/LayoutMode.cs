namespace VELTARACrypto
{
    /// <summary>
    /// The appearance modes a signature profile keeps in <c>SignatureProfile.Mode</c>, as FormConfig saves them.
    /// </summary>
    public static class LayoutMode
    {
        public const int OnlyText = 0;
        public const int OnlyImage = 1;
        public const int LeftImage = 2;
    }
}
