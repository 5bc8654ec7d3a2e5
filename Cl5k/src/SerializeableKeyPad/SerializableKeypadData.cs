namespace SerializeableKeyPad
{
    /// <summary>
    /// A keypad: its type (8 for 128-key pages) and its categories, each at the index of its code
    /// less one.
    /// </summary>
    public class SerializableKeypadData
    {
        public int Type;
        public SerializableCategoryData[] CategoryData;
    }
}
