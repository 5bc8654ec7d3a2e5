namespace SerializeableKeyPad
{
    /// <summary>
    /// Holds a keypad and finds its categories and pages by code.
    /// </summary>
    public class SerializableKeypad
    {
        public SerializableKeypadData KeypadData;

        public SerializableKeypad(SerializableKeypadData keypadData)
        {
            KeypadData = keypadData;
        }

        /// <summary>
        /// The category with code nCode, or null when there is none.
        /// </summary>
        public SerializableCategoryData GetCategory(int nCode)
        {
            if (nCode < 1 || nCode > KeypadData.CategoryData.Length)
            {
                return null;
            }

            return KeypadData.CategoryData[nCode - 1];
        }

        /// <summary>
        /// Page nPageCode of category nCategoryCode, or null when there is none.
        /// </summary>
        public SerializeablePageData GetPage(int nCategoryCode, int nPageCode)
        {
            SerializableCategoryData category = GetCategory(nCategoryCode);

            if (category == null || category.PageData == null || nPageCode < 1 || nPageCode > category.PageData.Length)
            {
                return null;
            }

            return category.PageData[nPageCode - 1];
        }
    }
}
