using System.Collections.Generic;

using Zaldetor.Interpreter;
using SerializeableKeyPad;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A keypad read back from the scale in four stages: its categories, their pages, the keys of
    /// each page and the image names of the PLUs on those keys. The replies fill KeypadData and
    /// ImageNameList; the caller moves CurrentDataType on when a stage is done.
    /// </summary>
    public class KeyV2RecvData : IData
    {
        public enum ReceiveType
        {
            Category,
            Page,
            KeyPad,
            ImageName,
        }

        public SerializableKeypad KeypadData;
        public ReceiveType CurrentDataType;
        public int CurrentCategorySequence;
        public List<Plu_ImageName> ImageNameList = new List<Plu_ImageName>();

        public KeyV2RecvData(SerializableKeypad keypadData)
        {
            KeypadData = keypadData;
        }

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.KEY;
        }

        public int GetSubData()
        {
            return 0;
        }

        /// <summary>
        /// What the current stage asks the scale for.
        /// </summary>
        public IData GetData()
        {
            return GetData(CurrentDataType);
        }

        /// <summary>
        /// What a stage asks the scale for. Categories are asked for by every code the keypad has
        /// room for, and the page stage walks the same codes; the key stage takes the pages that
        /// came back, and the image stage the PLUs on their keys, under the category's department.
        /// </summary>
        public IData GetData(ReceiveType eType)
        {
            List<object> listData = new List<object>();

            switch (eType)
            {
                case ReceiveType.KeyPad:
                    return new KeyV2KeyData(KeypadData);

                case ReceiveType.ImageName:
                    KeyV2KeyData keyData = new KeyV2KeyData(KeypadData);

                    for (int i = 0; keyData.IsAvailable(i); i++)
                    {
                        SerializeablePageData page = (SerializeablePageData)keyData.GetSeqData(i);

                        foreach (SerializableKeyData key in page.KeyData ?? new SerializableKeyData[0])
                        {
                            if (key.ProductNo > 0)
                            {
                                listData.Add(new Plu_ImageName() { nDepart = (ushort)page.Category.DepartmentNo, nPLU = key.ProductNo });
                            }
                        }
                    }

                    return new KeyV2SendData(1003, listData.ToArray());

                default:
                    for (int nCode = 1; nCode <= KeypadData.KeypadData.CategoryData.Length; nCode++)
                    {
                        listData.Add(nCode);
                    }

                    return new KeyV2SendData(eType == ReceiveType.Page ? 3002 : 3003, listData.ToArray());
            }
        }
    }
}
