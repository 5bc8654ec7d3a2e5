using SerializeableKeyPad;

namespace Zaldetor.Scale.Data.Structure
{
    public static class Function
    {
        /// <summary>
        /// The keys of a followed by those of b.
        /// </summary>
        public static SerializableKeyData[] MergeArrays(SerializableKeyData[] a, SerializableKeyData[] b)
        {
            SerializableKeyData[] arrMerged = new SerializableKeyData[a.Length + b.Length];

            a.CopyTo(arrMerged, 0);
            b.CopyTo(arrMerged, a.Length);

            return arrMerged;
        }
    }
}
