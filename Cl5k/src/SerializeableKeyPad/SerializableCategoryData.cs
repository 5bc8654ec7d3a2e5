namespace SerializeableKeyPad
{
    /// <summary>
    /// A category of a keypad and its pages, each page at the index of its code less one.
    /// </summary>
    public class SerializableCategoryData
    {
        public uint Code;
        public int DepartmentNo;
        public string Name;
        public string ImageName;
        public bool Use;
        public SerializeablePageData[] PageData;
        public SerializableKeypadData Keypad;
    }
}
