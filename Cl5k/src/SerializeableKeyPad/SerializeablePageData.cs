namespace SerializeableKeyPad
{
    /// <summary>
    /// A page of keys in a category. Codes count from 1.
    /// </summary>
    public class SerializeablePageData
    {
        public uint Code;
        public string Name;
        public SerializableKeyData[] KeyData;
        public SerializableCategoryData Category;
    }
}
