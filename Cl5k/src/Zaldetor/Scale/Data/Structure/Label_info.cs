namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A label form: its header fields, its data and the bitmaps it holds.
    /// </summary>
    public class Label_info
    {
        public int nFormNumber;
        public int nLabelWidth;
        public int nLabelHeight;
        public int nFormSize;

        public int nSendSection;
        public int nSentCountInSection;
        public int nSentImageNum;

        public string strFormName;
        public string strName;

        public byte[] arrFormData;
        public Bitmap_info[] arrBitmapInfo;
    }

    /// <summary>
    /// One bitmap of a label form: where it sits in the form file and its image.
    /// </summary>
    public class Bitmap_info
    {
        public int nImageAddr;
        public int nImageSize;
        public int nImageID;
        public int nImageWidth;
        public int nImageHeight;

        public byte[] arrImageData;
    }
}
