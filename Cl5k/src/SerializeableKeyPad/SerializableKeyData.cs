namespace SerializeableKeyPad
{
    /// <summary>
    /// One key of a keypad page, as its 76-byte record (80 with the product number) carries it.
    /// </summary>
    public class SerializableKeyData
    {
        public byte KeyID;
        public byte KeyType;
        public int KeyValue;
        public byte FontSize;
        public byte KeySize;
        public byte FontColor;
        public byte BackGroundColor;
        public SerializableColor FontColorRGB;
        public SerializableColor BackGroundColorRGB;
        public string SpeedKeyName;
        public uint ProductNo;

        public SerializeablePageData Page;

        public SerializableKeyData(byte nKeyID)
        {
            KeyID = nKeyID;
        }
    }

    public struct SerializableColor
    {
        public byte R;
        public byte G;
        public byte B;
    }
}
