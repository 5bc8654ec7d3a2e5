/*
 * Builds the packets a PC sends to a scale to write, read and delete keypad categories, pages and
 * key layouts, and turns the scale's replies back into serializable keypad objects. MakePacket and
 * RecvPacket choose a path by the ScaleDevice's WorkType: downloads and deletes go through
 * GetSendPacket and then Interprete4Download or Interprete4Delete, and uploads go through
 * GetRecvPacket and then GetRecvData. Write packets carry hex header fields, an L<length>: marker,
 * a body and one checksum byte over that body; requests and deletes are a short text header ended
 * by a line feed. Progress is kept on the ScaleDevice, not here: SendStep, TotalSendCount,
 * SendCountInOneStep and SendKeyCategory say which item or 64-key window comes next, and
 * m_arrRecvBuffer with its size counters collects reply pieces until one is whole. The builders
 * read those counters and some advance them, and the reply readers set nResult and nCommState from
 * them to say whether another packet follows.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Zaldetor;
using Zaldetor.Scale;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;

using SerializeableKeyPad;

namespace Cl5k
{
    public static partial class Key
    {
        /// <summary>
        /// Every key's name takes exactly this many bytes in the binary key record. GetByteKeyData
        /// zero-pads or cuts the encoded name to this size, and GetKeyData reads this many bytes
        /// back before stripping the NULs.
        /// </summary>
        private const int KEY_SPEED_KEY_NAME_MAX_SIZE = 60;
        /// <summary>
        /// GetKeyData reads the extra product number only when the version field parsed from a W11F
        /// reply equals this value.
        /// </summary>
        private const int KEY_PROTOCOL_VERSION_2 = 2;
        /// <summary>
        /// Number of keys carried per step for scale type 4, so step n covers keys n*64 to n*64+63.
        /// It also sizes the page array for keypad type 8 in GetCategoryRecvData.
        /// </summary>
        private const int SCALE_ALPHABET_SEND_KEY_COUNT = 64;
        /// <summary>
        /// Size of one key record without the product number: 1 id + 1 type + 4 value + 4 bytes for
        /// font size, key size and the two colour indexes + 3 font RGB + 3 background RGB + 60 name
        /// = 76 bytes. GetKeyDataArray uses it as the stride for scale type 2.
        /// </summary>
        private const int TOTAL_DATA_SIZE_PER_KEY = 76;
        /// <summary>
        /// The 76-byte record plus the 4-byte product number that GetByteKeyData appends for scale
        /// type 4; it is the stride used when parsing type 4 replies.
        /// </summary>
        private const int ALPHABET_TOTAL_DATA_SIZE_PER_KEY = 80;

        #region 송신용 패킷(PC -> SM)
        /// <summary>
        /// Builds the next outgoing write or delete packet for the data's code. The item to send
        /// comes from ISeq.GetSeqData at the scale's SendCountInOneStep. scaleConnect must be a
        /// ScaleDevice, because its counters are read before any check. nResult starts at 1 and
        /// becomes SEND_DATA_ERROR whenever no bytes come out, including for an unknown code or a
        /// null item.
        /// </summary>
        public static byte[] GetSendPacket(int nCodePage, IConnect scaleConnect, IData data, ref int nResult)
        {
            byte[] bArrPack = null;
            ScaleDevice scale = scaleConnect as ScaleDevice;

            // SendCountInOneStep is the position in the data's sequence, so it picks which
            // category, page or code this call sends.
            int nSendCountInOneStep = scale.SendCountInOneStep;
            object value = null;

            int nCategoryCode = 0;
            int nPageCode = 0;

            nResult = 1;

            if (data is ISeq)
            {
                // value stays null for data that is not ISeq. The page and category cases then
                // build nothing, and the delete cases need value to be a boxed int.
                value = (data as ISeq).GetSeqData(nSendCountInOneStep);
            }

            switch (data.GetCode())
            {
                case 3: // 다운로드
                    // Make4Download returns null, so code 3 always ends with SEND_DATA_ERROR
                    // below.
                    bArrPack = Make4Download(nCodePage, scaleConnect, data, ref nResult);
                    break;
                case 3001: // 키패드 설정
                    SerializableKeyData[] keyData;
                    SerializeablePageData page = (SerializeablePageData)value;
                    if (page != null)
                    {
                        keyData = page.KeyData;

                        int nSendStep = 0;
                        // For keypad type 8 on connection kinds 1 or 2, the keys go in steps of
                        // 64. The current SendStep selects the window, and TotalSendCount is fixed
                        // on the first call; for example, 192 keys give 192 / 64 = 3 steps.
                        switch (page.Category.Keypad.Type)
                        {
                            case 8:
                                {
                                    if (scaleConnect.GetKind() == 1 ||
                                        scaleConnect.GetKind() == 2)
                                    {
                                        nSendStep = scale.SendStep;
                                        if (scale.TotalSendCount == 0)
                                        {
                                            scale.TotalSendCount = keyData.Length / SCALE_ALPHABET_SEND_KEY_COUNT;
                                        }
                                    }

                                    break;
                                }
                        }

                        if (keyData != null && keyData.Length > 0)
                        {
                            // Scale type and layout come from the first key's keypad, so every key
                            // in the page is sent with that setting. nSendStep stays 0 for other
                            // keypad types, and scale type 2 then sends every key at once.
                            int nScaleType = KeyV2SendData.GetScaleType(keyData[0].Page.Category.Keypad);
                            byte nKeyLayout = KeyV2SendData.GetKeyLayout(keyData[0].Page.Category.Keypad);

                            nCategoryCode = (int)keyData[0].Page.Category.Code;
                            nPageCode = (int)keyData[0].Page.Code;
                            bArrPack = GetKeypadSendPacket(keyData, nScaleType, nKeyLayout, nCodePage, nCategoryCode, nPageCode, nSendStep);

                            // SendStep advances only after the packet is built. The first call
                            // sends keys 0-63 with step 0 and the next call sends 64-127.
                            // Interprete4Download then compares SendStep with TotalSendCount to
                            // decide whether another step remains.
                            switch (page.Category.Keypad.Type)
                            {
                                case 8:
                                    {
                                        if (scaleConnect.GetKind() == 1 ||
                                            scaleConnect.GetKind() == 2)
                                        {
                                            scale.SendStep++;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case 3003: // 키패드 그룹 설정
                    // A category write puts code, name and image name into one W32F08 packet; a
                    // null item leaves bArrPack null.
                    SerializableCategoryData category = (SerializableCategoryData)value;
                    if (category != null)
                    {
                        bArrPack = GetCategorySendPacket((int)category.Code, category.Name, category.ImageName, nCodePage);
                    }
                    break;
                case 3002: // 키패드 페이지 설정
                    SerializeablePageData tmp = (SerializeablePageData)value;
                    if (tmp != null)
                    {
                        // The page's Category must be set, because its code goes into the W32F09
                        // header next to the page code.
                        bArrPack = GetPageSendPacket(tmp.Name, (int)tmp.Code, (int)tmp.Category.Code, nCodePage);
                    }
                    break;
                case 3004: // 키패드 그룹 삭제
                    // value must be a boxed int holding the category code; the packet carries it
                    // as four hex digits.
                    nCategoryCode = (int)value;
                    bArrPack = GetCategoryDeletePacket(nCategoryCode, nCodePage);
                    break;
                case 3005: // 키패드 페이지 삭제
                    nPageCode = (int)value;
                    // Page deletes always pass category 0, so page 5 becomes C00F33,090005.
                    bArrPack = GetPageDeletePacket(0, nPageCode, nCodePage);
                    break;
                case 3006: // 키패드 전체 그룹 삭제
                    bArrPack = GetCategoryDeleteAllPacket(nCodePage);
                    break;
            }

            // An empty array also counts as failure, which covers GetKeypadSendPacket returning no
            // key bytes for a scale type other than 2 or 4.
            if (bArrPack == null || bArrPack.Length == 0)
            {
                nResult = ZALDETORResult.SEND_DATA_ERROR;
            }

            return bArrPack;
        }
        #endregion

        #region 요청용 패킷(PC -> SM)
        /// <summary>
        /// Builds the next upload request. data is either a KeyV2RecvData wrapping the current
        /// item, whose per-type sequences drive the category, page and keypad requests, or a plain
        /// Key. Cases 3002 and 3001 read tmpData, so they need the KeyV2RecvData form. As in
        /// GetSendPacket, nResult ends as SEND_DATA_ERROR when nothing is built.
        /// </summary>
        public static byte[] GetRecvPacket(int nCodePage, IConnect scaleConnect, IData data, ref int nResult)
        {
            byte[] bArrPack = null;
            ScaleDevice scale = scaleConnect as ScaleDevice;
            int nRecvCountInOneStep = scale.SendCountInOneStep;

            int nCategorySeq = 0;

            KeyV2RecvData tmpData = null;
            IData innerData = null;
            ISeq iData = null;

            if (data is KeyV2RecvData)
            {
                tmpData = data as KeyV2RecvData;
                // innerData must end up non-null, because its code picks the request below.
                innerData = tmpData.GetData();
            }
            else if (data is Zaldetor.Scale.Data.Structure.Key)
            {
                innerData = data as Zaldetor.Scale.Data.Structure.Key;
            }

            nResult = 1;

            switch (innerData.GetCode())
            {
                case 3: // 업로드
                    // Make4Upload returns null, so code 3 always ends with SEND_DATA_ERROR.
                    bArrPack = Make4Upload(nCodePage, scaleConnect, innerData, ref nResult);
                    break;
                case 3003: // 카테고리 요청
                    if (innerData is ISeq)
                    {
                        // The item at SendCountInOneStep is a category number, and -1 means none
                        // is left, so no request is built. The number goes through
                        // GetCategoryRecvPacket and fills the four-digit field of R32F08.
                        nCategorySeq = (int)(innerData as ISeq).GetSeqData(nRecvCountInOneStep);
                        if (nCategorySeq != -1)
                        {
                            bArrPack = GetCategoryRecvPacket(nCategorySeq, nCodePage);
                        }
                    }
                    break;
                case 3002: // 페이지 요청
                    // Pages are requested by sequence within the category at
                    // CurrentCategorySequence, and the page sequence is SendCountInOneStep + 1.
                    // After GetRecvData resets the counter to -1, the first request asks for
                    // sequence 0; after a reply for page 3 it asks for sequence 3.
                    iData = tmpData.GetData(KeyV2RecvData.ReceiveType.Category) as ISeq;
                    if (iData != null && iData.IsAvailable(tmpData.CurrentCategorySequence))
                    {
                        nCategorySeq = (int)iData.GetSeqData(tmpData.CurrentCategorySequence);
                        if (nCategorySeq != -1)
                        {
                            bArrPack = GetPageRecvPacketSeq(nCategorySeq, scale.SendCountInOneStep + 1, nCodePage); // 일련번호 기준
                        }
                    }
                    break;
                case 3001: // 키패드 요청
                    // The page whose keys are wanted is the keypad sequence item at
                    // SendCountInOneStep. Each request asks for one page, or for type 8 one 64-key
                    // step of that page.
                    iData = tmpData.GetData(KeyV2RecvData.ReceiveType.KeyPad) as ISeq;
                    if (iData != null && iData.IsAvailable(scale.SendCountInOneStep))
                    {
                        SerializeablePageData page = iData.GetSeqData(scale.SendCountInOneStep) as SerializeablePageData;
                        if (page != null)
                        {
                            SerializableKeyData[] keyData = page.KeyData;

                            int nSendStep = 0;
                            // For keypad type 8 on kinds 1 or 2, TotalSendCount is set to 3 on the
                            // first request, so a page is read in three 64-key windows (keys
                            // 0-191). SendStep chooses the window.
                            switch (page.Category.Keypad.Type)
                            {
                                case 8:
                                    {
                                        if (scaleConnect.GetKind() == 1 ||
                                            scaleConnect.GetKind() == 2)
                                        {
                                            nSendStep = scale.SendStep;
                                            if (scale.TotalSendCount == 0)
                                            {
                                                scale.TotalSendCount = 3;
                                            }
                                        }

                                        break;
                                    }
                            }

                            int nScaleType = KeyV2SendData.GetScaleType(page.Category.Keypad);
                            byte nKeyLayout = KeyV2SendData.GetKeyLayout(page.Category.Keypad);

                            bArrPack = GetKeypadRecvPacket((int)page.Category.Code, (int)page.Code, nCodePage, nScaleType, nKeyLayout, nSendStep);

                            // SendStep advances after the request is built. GetRecvData therefore
                            // sees 1 after the first request, and with TotalSendCount 3 it reports
                            // further steps until SendStep reaches 3.
                            switch (page.Category.Keypad.Type)
                            {
                                case 8:
                                    {
                                        if (scaleConnect.GetKind() == 1 ||
                                            scaleConnect.GetKind() == 2)
                                        {
                                            scale.SendStep++;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case 1003: // 등록 이미지 요청
                    if (innerData is ISeq)
                    {
                        // Image-name requests are built by PluImageName.Make4UploadOne from the
                        // Plu_ImageName item at SendCountInOneStep; an item of any other type
                        // builds nothing.
                        Plu_ImageName imageObject = (innerData as ISeq).GetSeqData(nRecvCountInOneStep) as Plu_ImageName;
                        if (imageObject != null)
                        {
                            bArrPack = PluImageName.Make4UploadOne(nCodePage, null, imageObject, ref nResult);
                        }
                    }
                    break;
            }

            if (bArrPack == null || bArrPack.Length == 0)
            {
                nResult = ZALDETORResult.SEND_DATA_ERROR;
            }

            return bArrPack;
        }
        #endregion

        #region 성형
        /// <summary>
        /// 키패드 (그룹, 페이지, 키) 설정
        /// </summary>
        public static byte[] GetKeypadSendPacket(
            SerializableKeyData[] keyData,
            int nScaleType,
            byte nKeyLayout,
            int nCodePage,
            int nCategoryCode,
            int nPageCode,
            int nSendStep)
        {
            // Builds a W11F write packet: an encoded text header, the binary key records, then one
            // checksum byte computed over the key records only. Scale type 2 sends every key with
            // unit field 0000. Type 4 sends the 64-key window for nSendStep. Any other type yields
            // no key bytes and so an empty array.
            List<byte> bArrPack = new List<byte>();

            int nLength = 0;
            int nStartIndex = 0;
            int nUnitCode = 0;
            string strUnitSize = string.Empty;
            switch (nScaleType)
            {
                case 2:
                    nUnitCode = 1;
                    nLength = keyData.Length;
                    strUnitSize = string.Format("{0:X4}", 0);
                    break;
                case 4:
                    nUnitCode = 2;
                    // nLength is the exclusive end index, not a count. Step 1 gives start 64 and
                    // end 128, and the unit field becomes 00400040 (start 64, count 64). keyData
                    // must hold at least that many entries.
                    nLength = SCALE_ALPHABET_SEND_KEY_COUNT * (nSendStep + 1);
                    nStartIndex = nSendStep * SCALE_ALPHABET_SEND_KEY_COUNT;
                    strUnitSize = string.Format("{0:X4}{1:X4}", nStartIndex, SCALE_ALPHABET_SEND_KEY_COUNT);
                    break;
            }

            byte[] bKeyDataArr = GetByteKeyDataArray(keyData, nCodePage, nStartIndex, nLength, nScaleType);

            if (bKeyDataArr.Length > 0)
            {
                StringBuilder oSb_Buffer = new StringBuilder(SCALE_ALPHABET_SEND_KEY_COUNT);
                // The first field is a unit code: 1 for scale type 2 and 2 for type 4.
                // GetKeypadRecvData reads these same two digits as the version, and only a value
                // of 2 makes it read product numbers.
                oSb_Buffer.AppendFormat("W11F{0:X2}", nUnitCode);
                oSb_Buffer.AppendFormat("{0:X2}", nScaleType);
                oSb_Buffer.AppendFormat("{0:X2}", nKeyLayout);

                oSb_Buffer.AppendFormat("{0:X2}", nCategoryCode);       // 카테고리
                oSb_Buffer.AppendFormat("{0:X2},", nPageCode);         // 페이지
                oSb_Buffer.AppendFormat(strUnitSize);                  // 키 시작위치, 키 단위개수, (일반형)
                // For type 4, step 1, layout 1, category 2, page 3 and 64 records of 80 bytes, the
                // header is W11F0204010203,00400040L1400:, since 64 * 80 = 5120 = 0x1400.
                oSb_Buffer.AppendFormat("L{0:X4}:", bKeyDataArr.Length);        // 데이터 전체 사이즈

                byte[] bArrPacketStartData = System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString());

                bArrPack.AddRange(bArrPacketStartData);
                bArrPack.AddRange(bKeyDataArr);
                // The checksum covers only bKeyDataArr. This matches GetKeypadRecvData, which runs
                // GetBcc from the byte after ':' over the data length.
                bArrPack.Add(CHECKSUM.GetBcc(bKeyDataArr, 0, bKeyDataArr.Length));
            }

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 키패드 (그룹, 페이지, 키) 설정
        /// </summary>
        /// <param name="nScaleType">제품 종류</param>
        /// <param name="nKeyLayout">키패드 종류</param>
        /// <param name="nCategoryCode">그룹 코드</param>
        /// <param name="nPageCode">페이지 코드</param>
        public static int GetKeypadRecvData(byte[] bArrKeyData, int nRecvSize, int nCodePage, out SerializableKeyData[] keyData, out int nVersion, out int nScaleType, out byte nKeyLayout, out int nCategoryCode, out int nPageCode)
        {
            // Parses a W11F keypad reply into key records plus the header fields. It returns 1
            // with keyData filled when the header matches and the checksum agrees. It returns 8
            // when nRecvSize is short of header, data and checksum. It returns 0 for a bad header,
            // a negative size, a short array or a checksum mismatch. The out values keep their -1
            // or 0 defaults until the header is read.
            string header = "W11F";

            int nResult = 0;
            int nDataSize = -1;
            byte nCs = 0;
            byte nCs2 = 0;
            int nKeySize = 0;

            keyData = null;
            nVersion = -1;
            nScaleType = -1;
            nKeyLayout = 0;
            nCategoryCode = -1;
            nPageCode = -1;

            if (bArrKeyData != null && bArrKeyData.Length > header.Length &&
                System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, 0, header.Length) == header)
            {
                int nIdx = header.Length;

                // The fields are two hex digits each from offset 4: version at 4-5, scale type at
                // 6-7, layout at 8-9, category at 10-11 and page at 12-13. The step of 3 after the
                // page also skips its comma, leaving nIdx at 15.
                nVersion = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 2).ConvertHexStringTo<int>(-1);
                nIdx += 2;
                nScaleType = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 2).ConvertHexStringTo<int>(-1);
                nIdx += 2;
                nKeyLayout = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 2).ConvertHexStringTo<byte>(0);
                nIdx += 2;
                nCategoryCode = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 2).ConvertHexStringTo<byte>(0);
                nIdx += 2;
                nPageCode = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 2).ConvertHexStringTo<byte>(0);
                nIdx += 3;

                // The unit field's width depends on scale type. Type 4 has eight digits (start and
                // count) plus 'L', so nIdx reaches 24; type 2 has four digits plus 'L', so it
                // reaches 20. Any other type skips nothing and leaves nKeySize 0, so
                // GetKeyDataArray returns no keys.
                switch (nScaleType)
                {
                    case 4:
                        {
                            int nStartKeyIndex = 0;
                            nStartKeyIndex = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 8).ConvertHexStringTo<int>(0);
                            nIdx += 9;
                            nKeySize = ALPHABET_TOTAL_DATA_SIZE_PER_KEY;
                        }
                        break;
                    case 2:
                        {
                            int nLastKeyIndex = 0;
                            nLastKeyIndex = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 4).ConvertHexStringTo<int>(0);
                            nIdx += 5;
                            nKeySize = TOTAL_DATA_SIZE_PER_KEY;
                        }
                        break;
                }

                // The data size is four hex digits followed by ':', so key bytes start at offset
                // 29 for type 4 and at 25 for type 2.
                nDataSize = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrKeyData, nIdx, 4).ConvertHexStringTo<int>(0);
                nIdx += 5;

                // The check against nRecvSize comes first, so a reply whose header is in but whose
                // body has not fully arrived returns 8 rather than 0. A full type 4 step needs 29
                // + 5120 + 1 = 5150 bytes.
                if (nRecvSize < nDataSize + nIdx + 1)
                {
                    return 8;
                }

                if (nDataSize < 0 || bArrKeyData.Length < nDataSize + nIdx + 1)
                {
                    return 0;
                }

                // The checksum byte sits right after the data, and a mismatch discards the whole
                // reply.
                nCs = bArrKeyData[nIdx + nDataSize];
                nCs2 = CHECKSUM.GetBcc(bArrKeyData, nIdx, nDataSize);

                if (nCs2 != nCs)
                {
                    return 0;
                }

                // nVersion is passed on so that GetKeyData reads product numbers only for version
                // 2.
                keyData = GetKeyDataArray(bArrKeyData, nIdx, nDataSize, nCodePage, nKeySize, nVersion);
                nResult = 1;
            }

            return nResult;
        }

        /// <summary>
        /// 키패드 (그룹, 페이지, 키) 요청
        /// </summary>
        public static byte[] GetKeypadRecvPacket(int nCategoryCode, int nPageCode, int nCodePage, int nScaleType, byte nKeyLayout, int nSendStep)
        {
            // Builds a W11F read request ended by LF. Scale type 2 asks with category, page and
            // unit 0000, for example R11F0203,0000. Type 4 adds unit code 2, the scale type and
            // the layout, and asks for the 64-key window of nSendStep; step 2, for example, sends
            // start 0080 and count 0040. Other types send only the LF.
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);

            int nUnitCode = 0;
            int nStartIndex = 0;
            string strUnitSize = string.Empty;
            switch (nScaleType)
            {
                case 2:
                    strUnitSize = string.Format("{0:X4}", 0);
                    oSb_Buffer.AppendFormat("R11F{0:X2}", nCategoryCode);
                    oSb_Buffer.AppendFormat("{0:X2},", nPageCode);
                    oSb_Buffer.AppendFormat(strUnitSize);
                    break;

                case 4:
                    nStartIndex = nSendStep * SCALE_ALPHABET_SEND_KEY_COUNT;
                    strUnitSize = string.Format("{0:X4}{1:X4}", nStartIndex, SCALE_ALPHABET_SEND_KEY_COUNT);
                    nUnitCode = 2;
                    oSb_Buffer.AppendFormat("R11F{0:X2}", nUnitCode);
                    oSb_Buffer.AppendFormat("{0:X2}", nScaleType);
                    oSb_Buffer.AppendFormat("{0:X2}", nKeyLayout);
                    oSb_Buffer.AppendFormat("{0:X2}", nCategoryCode);       // 카테고리
                    oSb_Buffer.AppendFormat("{0:X2},", nPageCode);         // 페이지
                    oSb_Buffer.AppendFormat(strUnitSize);                  // 키 시작위치, 키 단위개수, (일반형)
                    break;
            }

            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);
            return bArrPack.ToArray();
        }

        /// <summary>
        /// Concatenates the records for indices from nStartIndex up to but excluding nLength. A
        /// null array, or an nLength not above nStartIndex, gives an empty result; every index in
        /// the range must exist in data.
        /// </summary>
        public static byte[] GetByteKeyDataArray(SerializableKeyData[] data, int nCodePage, int nStartIndex, int nLength, int nScaleType)
        {
            List<byte> alRvt = new List<byte>();

            if (data != null)
            {
                for (int i = nStartIndex; i < nLength; i++)
                {
                    alRvt.AddRange(GetByteKeyData(data[i], nCodePage, nScaleType));
                }
            }

            return alRvt.ToArray();
        }

        /// <summary>
        /// Serialises one key as a fixed-size record in the order id, type, value, font size, key
        /// size, font colour, background colour, font RGB, background RGB, the 60-byte name, and,
        /// for scale type 4 only, a 4-byte product number. KeyValue and ProductNo go through
        /// BitConverter, so their byte order is the machine's. A null key adds no bytes.
        /// </summary>
        public static byte[] GetByteKeyData(SerializableKeyData key, int nCodePage, int nScaleType)
        {
            List<byte> alRvt = new List<byte>();

            if (key != null)
            {
                byte[] KeyNameBytes = null;
                byte[] bKeyName = null;

                alRvt.Add(key.KeyID);
                alRvt.Add(key.KeyType);
                alRvt.AddRange(BitConverter.GetBytes(key.KeyValue));
                alRvt.Add(key.FontSize);
                alRvt.Add(key.KeySize);
                alRvt.Add(key.FontColor);
                alRvt.Add(key.BackGroundColor);

                // Font color
                alRvt.Add(key.FontColorRGB.R);
                alRvt.Add(key.FontColorRGB.G);
                alRvt.Add(key.FontColorRGB.B);

                // Background color
                alRvt.Add(key.BackGroundColorRGB.R);
                alRvt.Add(key.BackGroundColorRGB.G);
                alRvt.Add(key.BackGroundColorRGB.B);

                // The name is encoded in the code page, copied into a zeroed 60-byte field and cut
                // at 60 bytes, so the record length stays fixed whatever the name. A null name
                // becomes all zeros.
                KeyNameBytes = System.Text.Encoding.GetEncoding(nCodePage).GetBytes(key.SpeedKeyName ?? string.Empty);
                bKeyName = new byte[KEY_SPEED_KEY_NAME_MAX_SIZE];
                Buffer.BlockCopy(KeyNameBytes, 0, bKeyName, 0, Math.Min(KeyNameBytes.Length, bKeyName.Length));
                alRvt.AddRange(bKeyName);

                switch (nScaleType)
                {
                    case 4: // V2 일때만 상품번호 추가.
                        // The product number is cast to int and written as 4 bytes, which is what
                        // makes the 80-byte record size.
                        alRvt.AddRange(BitConverter.GetBytes((int)key.ProductNo));
                        break;
                }
            }

            return alRvt.ToArray();
        }

        /// <summary>
        /// Walks the data in steps of nKeySize from nStartIdx until nStartIdx + nLength, so 5120
        /// bytes at 80 per key yield 64 keys. Records that GetKeyData returns as null are left out
        /// rather than stopping the loop. nKeySize 0 returns an empty array.
        /// </summary>
        public static SerializableKeyData[] GetKeyDataArray(byte[] data, int nStartIdx, int nLength, int nCodePage, int nKeySize, int nVersion)
        {
            List<SerializableKeyData> alRvt = new List<SerializableKeyData>();

            if (data != null && nKeySize > 0)
            {
                SerializableKeyData tmp = null;
                for (int i = nStartIdx + nLength, j = nStartIdx; j < i; j += nKeySize)
                {
                    tmp = GetKeyData(data, j, nCodePage, nKeySize, nVersion);
                    if (tmp != null) alRvt.Add(tmp);
                }
            }

            return alRvt.ToArray();
        }

        /// <summary>
        /// Reads one record back in the order GetByteKeyData writes it. It needs nStartIndex +
        /// nKeySize to be strictly below data.Length, that is, at least one byte past the record;
        /// after the last key that byte is the checksum. Otherwise it returns null.
        /// </summary>
        public static SerializableKeyData GetKeyData(byte[] data, int nStartIndex, int nCodePage, int nKeySize, int nVersion)
        {
            SerializableKeyData rValue = null;

            if (nStartIndex + nKeySize < data.Length)
            {
                int nIdx = nStartIndex;

                rValue = new SerializableKeyData(data[nIdx]);
                nIdx++;
                rValue.KeyType = data[nIdx];
                nIdx++;
                rValue.KeyValue = BitConverter.ToInt32(data, nIdx);
                nIdx += sizeof(Int32);
                rValue.FontSize = data[nIdx];
                nIdx++;
                rValue.KeySize = data[nIdx];
                nIdx++;
                rValue.FontColor = data[nIdx];
                nIdx++;
                rValue.BackGroundColor = data[nIdx];
                nIdx++;
                rValue.FontColorRGB.R = data[nIdx];
                nIdx++;
                rValue.FontColorRGB.G = data[nIdx];
                nIdx++;
                rValue.FontColorRGB.B = data[nIdx];
                nIdx++;
                rValue.BackGroundColorRGB.R = data[nIdx];
                nIdx++;
                rValue.BackGroundColorRGB.G = data[nIdx];
                nIdx++;
                rValue.BackGroundColorRGB.B = data[nIdx];
                nIdx++;
                // Padding NULs are removed and the surrounding blanks trimmed, so a name written
                // short comes back without its zero fill.
                rValue.SpeedKeyName = System.Text.Encoding.GetEncoding(nCodePage).GetString(data, nIdx, KEY_SPEED_KEY_NAME_MAX_SIZE).Replace("\0", string.Empty).Trim();

                // The product number follows the 60-byte name, at offset 76 within the record.
                if (nVersion == KEY_PROTOCOL_VERSION_2)
                {
                    nIdx += KEY_SPEED_KEY_NAME_MAX_SIZE;
                    GetKeyDataV2(ref rValue, data, nIdx);
                }
            }

            return rValue;
        }

        /// <summary>
        /// Fills ProductNo from the two bytes at nIndex, read with BitConverter in machine byte
        /// order.
        /// </summary>
        private static void GetKeyDataV2(ref SerializableKeyData key, byte[] data, int nIndex)
        {
            key.ProductNo = BitConverter.ToUInt16(data, nIndex);
        }
        #endregion

        #region 카테고리
        /// <summary>
        /// 카테고리 설정
        /// </summary>
        public static byte[] GetCategorySendPacket(int nCategoryCode, string strCategoryName, string strCategoryImageName, int nCodePage)
        {
            // Builds a W32F08 category write. The body is B=1. followed by P= and Q= fields, each
            // made of a two-hex-digit byte length, a dot and the encoded text. For a two-byte name
            // and an empty image name the body is 4 + 5 + 2 + 5 = 16 bytes, so the header becomes
            // W32F08,<code as three hex digits>L0010:.
            List<byte> bArrPack = new List<byte>();

            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(string.Format("B={0:X1}.", 1)));
            byte[] bArrCategoryName = System.Text.Encoding.GetEncoding(nCodePage).GetBytes(strCategoryName);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(string.Format("P={0:X2}.", bArrCategoryName.Length)));
            bArrPack.AddRange(bArrCategoryName);
            byte[] bArrCategoryImageName = System.Text.Encoding.GetEncoding(nCodePage).GetBytes(strCategoryImageName);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(string.Format("Q={0:X2}.", bArrCategoryImageName.Length)));
            bArrPack.AddRange(bArrCategoryImageName);

            // The checksum covers the body only, because the header is inserted afterwards. Count
            // - 1 then leaves the checksum byte out of the declared length.
            bArrPack.Add(CHECKSUM.GetBcc(bArrPack, 0, bArrPack.Count));

            bArrPack.InsertRange(0, System.Text.Encoding.GetEncoding(nCodePage).GetBytes(
                    string.Format("W32F08,{0:X3}L{1:X4}:", nCategoryCode, bArrPack.Count - 1)
                )
            );

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 카테고리 단건 삭제
        /// </summary>
        public static byte[] GetCategoryDeletePacket(int nCategoryCode, int nCodePage)
        {
            // Category 3 becomes C00F33,080003 followed by LF.
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            oSb_Buffer.AppendFormat("C00F33,08{0:X4}", nCategoryCode);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 카테고리 전체 삭제
        /// </summary>
        public static byte[] GetCategoryDeleteAllPacket(int nCodePage)
        {
            // The delete-all request is fixed text with no code field, and GetSendPacket's code
            // 3006 needs no sequence item for it.
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            oSb_Buffer.AppendFormat("C00F32,08");
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 카테고리 요청
        /// </summary>
        public static byte[] GetCategoryRecvPacket(int nCategoryCode, int nCodePage)
        {
            // Requests one category by number as four hex digits; 10, for example, gives
            // R32F08,000A plus LF. GetRecvPacket fills the number with the value from the category
            // sequence.
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            oSb_Buffer.AppendFormat("R32F08,{0:X4}", nCategoryCode);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 카테고리 요청 (일련번호 기준)
        /// </summary>
        public static byte[] GetCategoryRecvPacketSeq(int nCategorySeq, int nCodePage)
        {
            // Same layout as GetCategoryRecvPacket, but with command R33F08 and a sequence
            // position in the number field.
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            oSb_Buffer.AppendFormat("R33F08,{0:X4}", nCategorySeq);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 카테고리 요청 응답 데이터 해석
        /// </summary>
        public static int GetCategoryRecvData(byte[] bArrData, int nRecvSize, int nCodePage, out SerializableCategoryData category, int nType)
        {
            // Parses a W32F08 reply into a new category. The hex code runs from after the comma to
            // the first 'L', and the body length from there to ':'. The body must pass the same
            // size, length and checksum checks as the keypad reply: 8 when too few bytes have
            // arrived, 0 otherwise. Labels P=, B= and Q= may come in any order. It returns 1 even
            // when no label is found, leaving the name and image unset.
            string header = "W32F08,";

            category = null;

            if (bArrData != null && bArrData.Length > header.Length &&
                System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, 0, header.Length) == header)
            {
                string szLabelCode = string.Empty;
                string szData = string.Empty;
                int nIdx = -1;
                int nToken = -1;
                int nTmpLength = -1;
                int nEndPos = -1;

                nIdx = header.Length;

                category = new SerializableCategoryData();
                // The page table is sized before any page arrives: 64 slots for keypad type 8 and
                // 20 otherwise. GetRecvData later stores each page at Code - 1 and rejects codes
                // beyond this length.
                switch (nType)
                {
                    case 8:
                        category.PageData = new SerializeablePageData[SCALE_ALPHABET_SEND_KEY_COUNT];
                        break;

                    default:
                        category.PageData = new SerializeablePageData[20];
                        break;
                }

                nToken = Array.IndexOf(bArrData, (byte)'L', nIdx);
                if (nToken == -1)
                {
                    return 0;
                }

                // The code field has no fixed width here, so the three digits
                // GetCategorySendPacket writes parse the same way; DepartmentNo holds the same
                // number.
                category.Code = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo((uint)0);
                category.DepartmentNo = (int)category.Code;

                nIdx = nToken + 1;       // skip 'L'
                nToken = Array.IndexOf(bArrData, (byte)':', nIdx);
                if (nToken == -1)
                {
                    return 0;
                }

                nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);

                nIdx = nToken + 1;       // skip ':'
                // nEndPos is one past the checksum byte, and it bounds the label scan below.
                nEndPos = nIdx + nTmpLength + 1;

                if (nRecvSize < nTmpLength + nIdx + 1)
                {
                    return 8;
                }

                if (nTmpLength < 0 || bArrData.Length < nTmpLength + nIdx + 1)
                {
                    return 0;
                }

                if (CHECKSUM.GetBcc(bArrData, nIdx, nTmpLength) != bArrData[nIdx + nTmpLength])
                {
                    return 0;
                }

                // The scan stops once nIdx passes nEndPos or fewer than two bytes remain, so every
                // two-byte label read stays inside the array.
                do
                {
                    szLabelCode = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 2);

                    switch (szLabelCode)
                    {
                        // P= and Q= hold a hex byte length up to '.', then that many bytes of
                        // text. After the copy nIdx rests on the text's last byte, so the next
                        // pass starts there and the default branch steps forward one byte at a
                        // time to the next label.
                        case "P=":
                            {
                                if (bArrData.Length > nIdx + szLabelCode.Length)
                                {
                                    nIdx = nIdx + szLabelCode.Length;
                                    nToken = Array.IndexOf(bArrData, (byte)'.', nIdx);
                                    if (nToken == -1)
                                    {
                                        return 0;
                                    }

                                    nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);
                                    if (bArrData.Length <= nToken + nTmpLength)
                                    {
                                        return 0;
                                    }

                                    szData = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nToken + 1, nTmpLength);
                                    category.Name = szData;
                                    nIdx = nToken + nTmpLength;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                            break;
                        case "B=":
                            {
                                if (bArrData.Length > nIdx + szLabelCode.Length)
                                {
                                    nIdx = nIdx + szLabelCode.Length;
                                    // B= carries one digit, and only '1' sets Use. nIdx then skips
                                    // the digit and its trailing dot.
                                    szData = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 1);

                                    category.Use = (szData == "1") ? true : false;
                                    nIdx += 2;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                            break;
                        case "Q=":
                            {
                                if (bArrData.Length > nIdx + szLabelCode.Length)
                                {
                                    nIdx = nIdx + szLabelCode.Length;
                                    nToken = Array.IndexOf(bArrData, (byte)'.', nIdx);
                                    if (nToken == -1)
                                    {
                                        return 0;
                                    }

                                    nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);
                                    if (bArrData.Length <= nToken + nTmpLength)
                                    {
                                        return 0;
                                    }

                                    szData = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nToken + 1, nTmpLength);
                                    category.ImageName = szData;
                                    nIdx = nToken + nTmpLength;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                            break;
                        default:
                            {
                                nIdx++;
                            }
                            break;
                    }
                }
                while (nEndPos >= nIdx && bArrData.Length >= nIdx + sizeof(byte) + sizeof(byte));

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 페이지 설정
        /// </summary>
        public static byte[] GetPageSendPacket(string strPageName, int nPageCode, int nCategoryCode, int nCodePage)
        {
            // Builds a W32F09 page write whose body is just P=<length>.<name>, checksummed like
            // the category write. A four-byte name gives a 9-byte body and the header
            // W32F09,<category><page>L0009:, with category and page as two hex digits each.
            List<byte> bArrPack = new List<byte>();

            byte[] bArrPageName = System.Text.Encoding.GetEncoding(nCodePage).GetBytes(strPageName);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(string.Format("P={0:X2}.", bArrPageName.Length)));
            bArrPack.AddRange(bArrPageName);

            bArrPack.Add(CHECKSUM.GetBcc(bArrPack, 0, bArrPack.Count));

            bArrPack.InsertRange(0, System.Text.Encoding.GetEncoding(nCodePage).GetBytes(
                    string.Format("W32F09,{0:X2}{1:X2}L{2:X4}:", nCategoryCode, nPageCode, bArrPack.Count - 1)
                )
            );

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 페이지 삭제
        /// </summary>
        public static byte[] GetPageDeletePacket(int nCategoryCode, int nPageCode, int nCodePage)
        {
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            // Page 5 of category 2 becomes C00F33,090205 followed by LF.
            oSb_Buffer.AppendFormat("C00F33,09{0:X2}{1:X2}", nCategoryCode, nPageCode);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 페이지 요청
        /// </summary>
        public static byte[] GetPageRecvPacket(int nCategoryCode, int nPageCode, int nCodePage)
        {
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            // Category and page are two hex digits each; category 1, page 2 gives R32F09,0102
            // followed by LF.
            oSb_Buffer.AppendFormat("R32F09,{0:X2}{1:X2}", nCategoryCode, nPageCode);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 페이지 요청(일련번호 기준)
        /// </summary>
        public static byte[] GetPageRecvPacketSeq(int nCategoryCode, int nPageSeq, int nCodePage)
        {
            List<byte> bArrPack = new List<byte>();

            StringBuilder oSb_Buffer = new StringBuilder(16);
            // GetRecvPacket passes the value from the category sequence and SendCountInOneStep + 1
            // as the page sequence. The first request after a reset is therefore
            // R33F09,<category>00.
            oSb_Buffer.AppendFormat("R33F09,{0:X2}{1:X2}", nCategoryCode, nPageSeq);
            bArrPack.AddRange(System.Text.Encoding.GetEncoding(nCodePage).GetBytes(oSb_Buffer.ToString()));
            bArrPack.Add(SpecialCharacter.LF);

            return bArrPack.ToArray();
        }

        /// <summary>
        /// 페이지 요청 응답 데이터 해석
        /// </summary>
        public static int GetPageRecvData(byte[] bArrData, int nRecvSize, int nCodePage, out SerializeablePageData page, out int nKeysetNo)
        {
            // Parses a W32F09 reply. Exactly four hex digits before 'L' give the keyset number,
            // which GetRecvData uses to find the category, and the page code; then come the usual
            // length, size and checksum checks. The first P= label's text becomes the page name
            // and ends parsing with 1. A body with no P= label also returns 1, with a nameless
            // page.
            string header = "W32F09,";

            page = null;
            nKeysetNo = -1;

            if (bArrData != null && bArrData.Length > header.Length &&
                System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, 0, header.Length) == header)
            {
                string szLabelCode = string.Empty;
                string szData = string.Empty;
                int nIdx = -1;
                int nToken = -1;
                int nTmpLength = -1;
                int nEndPos = -1;

                int nPageCode = -1;

                nIdx = header.Length;

                nToken = Array.IndexOf(bArrData, (byte)'L', nIdx);
                // Any other width before 'L' is rejected, because the two fields are read at fixed
                // offsets.
                if (nToken == -1 || nToken - nIdx != 4)
                {
                    return 0;
                }

                nKeysetNo = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 2).ConvertHexStringTo<int>(-1);
                nIdx += 2;
                nPageCode = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 2).ConvertHexStringTo<int>(-1);

                nIdx = nToken + 1;       // skip 'L'

                nToken = Array.IndexOf(bArrData, (byte)':', nIdx);
                if (nToken == -1)
                {
                    return 0;
                }

                nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo<int>(-1);

                nIdx = nToken + 1;       // skip ':'
                nEndPos = nIdx + nTmpLength + 1;

                if (nRecvSize < nTmpLength + nIdx + 1)
                {
                    return 8;
                }

                if (nTmpLength < 0 || bArrData.Length < nTmpLength + nIdx + 1)
                {
                    return 0;
                }

                if (CHECKSUM.GetBcc(bArrData, nIdx, nTmpLength) != bArrData[nIdx + nTmpLength])
                {
                    return 0;
                }

                page = new SerializeablePageData();
                page.Code = (uint)nPageCode;

                do
                {
                    szLabelCode = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 2);

                    switch (szLabelCode)
                    {
                        case "P=":
                            {
                                if (bArrData.Length > nIdx + szLabelCode.Length)
                                {
                                    nIdx = nIdx + szLabelCode.Length;
                                    nToken = Array.IndexOf(bArrData, (byte)'.', nIdx);
                                    if (nToken == -1)
                                    {
                                        return 0;
                                    }

                                    nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);
                                    if (bArrData.Length <= nToken + nTmpLength)
                                    {
                                        return 0;
                                    }

                                    szData = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nToken + 1, nTmpLength);
                                    page.Name = szData;

                                    return 1;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                        default:
                            {
                                nIdx++;
                            }
                            break;
                    }
                }
                while (nEndPos >= nIdx);
                return 1;
            }

            return 0;
        }
        #endregion

        #region 등록 이미지
        /// <param name="bArrData">추출용 Scale 측에서 온 등록파일명 요청 결과</param>
        public static int GetPLUImageFileName(byte[] bArrData, int nRecvSize, int nCodePage, out int nDeptNo, out int nPLUNo, out string strImageFileName)
        {
            // Parses a W02A reply: a hex PLU number up to ',', a hex department up to 'L' and the
            // body length up to ':', followed by the size, length and checksum checks used by the
            // other readers. Inside the body it looks for the five-byte label F=65., and the first
            // one found fills strImageFileName and returns 1. Without that label the result is
            // still 1 with an empty name, which GetRecvData skips.
            string header = "W02A";

            strImageFileName = string.Empty;
            nDeptNo = -1;
            nPLUNo = -1;

            if (bArrData != null && bArrData.Length > header.Length &&
                System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, 0, header.Length) == header)
            {
                string szLabelCode = string.Empty;
                string szData = string.Empty;
                int nIdx = -1;
                int nToken = -1;
                int nTmpLength = -1;
                int nEndPos = -1;

                nIdx = header.Length;
                nToken = Array.IndexOf(bArrData, (byte)',', nIdx);
                if (nToken == -1)
                {
                    return 0;
                }

                // nPLUNo and nDeptNo are set as soon as their fields parse, even if a later check
                // returns 0.
                nPLUNo = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);

                nIdx = nToken + 1;
                nToken = Array.IndexOf(bArrData, (byte)'L', nIdx);
                if (nToken == -1)
                {
                    return 0;
                }

                nDeptNo = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);

                nIdx = nToken + 1;       // skip 'L'
                nToken = Array.IndexOf(bArrData, (byte)':', nIdx);
                if (nToken == -1)
                {
                    return 0;
                }

                nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nToken - nIdx).ConvertHexStringTo(-1);

                nIdx = nToken + 1;       // skip ':'
                nEndPos = nIdx + nTmpLength + 1;

                if (nRecvSize < nTmpLength + nIdx + 1)
                {
                    return 8;
                }

                if (nTmpLength < 0 || bArrData.Length < nTmpLength + nIdx + 1)
                {
                    return 0;
                }

                if (CHECKSUM.GetBcc(bArrData, nIdx, nTmpLength) != bArrData[nIdx + nTmpLength])
                {
                    return 0;
                }

                do
                {
                    szLabelCode = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 5);

                    switch (szLabelCode)
                    {
                        case "F=65.":
                            {
                                // nIdx moves past the first ',' after the label, where two hex
                                // digits give the name length. The name starts three bytes on,
                                // past those two digits and one more byte. NULs are removed from
                                // the name, but it is not trimmed.
                                if (bArrData.Length <= nIdx + szLabelCode.Length ||
                                    (nToken = Array.IndexOf(bArrData, (byte)',', nIdx)) == -1)
                                {
                                    return 0;
                                }

                                nIdx = nToken + 1;
                                nTmpLength = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, 2).ConvertHexStringTo(-1);
                                if (bArrData.Length <= nToken + nTmpLength)
                                {
                                    return 0;
                                }

                                nIdx += 3;      // skip ','
                                strImageFileName = System.Text.Encoding.GetEncoding(nCodePage).GetString(bArrData, nIdx, nTmpLength).Replace("\0", string.Empty);

                                return 1;
                            }
                        default:
                            {
                                nIdx++;
                            }
                            break;
                    }
                }
                while (nEndPos >= nIdx);
                return 1;
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// Reads upload replies. For a CL7200 scale with work data 3000, 3001, 3004, 3005 or 3006,
        /// CheckRecvKeyV2Pack gathers the pieces; a whole reply is copied out, the shared buffer is
        /// reset, and the command number picks the reader. Parsed data is stored into the
        /// KeyV2RecvData held in TempData.arrData[0]. The category, keypad and image branches set
        /// nCommState to -101 when their sequence has a next item and -99 when it does not; the
        /// page branch always sets -101. Other models or work data go to Interprete4Upload.
        /// </summary>
        public static IData GetRecvData(int nLanguage, byte[] bArrData, int nRecvSize, ref IConnect scaleConnect, ref int nResult, ref int nCommState)
        {
            int nModel = 0;
            IData data = null;
            ScaleDevice scale = (ScaleDevice)scaleConnect;
            ISeq iData = null;
            // This local copy is 10240 bytes, so the shared buffer can be cleared for the next
            // reply while this one is parsed. The shared buffer therefore must not be longer than
            // this.
            byte[] RecvBuffer = new byte[10240];

            if (scale != null)
            {
                nModel = scale.ScaleInfo.GetModel();
            }

            if (nModel == (int)PluRecord.DataType.CL7200)
            {
                if (scale.WorkData == 3000 || scale.WorkData == 3001 ||
                    scale.WorkData == 3005 || scale.WorkData == 3006 ||
                    scale.WorkData == 3004)
                {
                    // This object receives everything parsed below and is what the method returns
                    // on this path.
                    KeyV2RecvData tmpData = scale.TempData.arrData[0] as KeyV2RecvData;
                    data = tmpData;

                    // Any result other than a whole reply, whether still incomplete or rejected,
                    // is reported as nResult 8 with nCommState 0.
                    nResult = CheckRecvKeyV2Pack(bArrData, nRecvSize, nLanguage, ref scaleConnect);
                    if (nResult == 1)
                    {
                        Buffer.BlockCopy(scale.m_arrRecvBuffer, 0, RecvBuffer, 0, scale.m_arrRecvBuffer.Length);
                        nRecvSize = scale.m_nRecvCurSize;

                        // Clearing the shared buffer and both counters makes CheckRecvKeyV2Pack
                        // start a new reply with the next piece.
                        Array.Clear(scale.m_arrRecvBuffer, 0, scale.m_arrRecvBuffer.Length);
                        scale.m_nRecvCurSize = 0;
                        scale.m_nRecvExpectSize = 0;
                    }
                    else
                    {
                        nResult = 8;
                        nCommState = 0;
                        return data;
                    }

                    // GetCommand reads the command number from the copied reply, and command
                    // numbers 32 and 33 share one branch.
                    switch (Zaldetor.Interpreter.LibCl5k.GetCommand(RecvBuffer))
                    {
                        case 32:    // W32F 카테고리 / 페이지
                        case 33:
                            {
                                // An error code other than -1 replaces normal parsing. Codes 82
                                // and 99 close the current list and move on; any other code stops
                                // with nResult 0 and nCommState 0.
                                int nErrorCode = Zaldetor.Interpreter.LibCl5k.GetErrorCode(RecvBuffer);

                                if (nErrorCode != -1)
                                {
                                    switch (nErrorCode)
                                    {
                                        case 82: // Command retry
                                        case 99:
                                            // Category를 전부 가져왔다면 Page를 가져오도록 함.
                                            switch (tmpData.CurrentDataType)
                                            {
                                                // While categories are being read, the next request
                                                // follows if the category sequence has an item at
                                                // SendCountInOneStep + 1; otherwise -99 ends the
                                                // category phase.
                                                case KeyV2RecvData.ReceiveType.Category:
                                                    iData = tmpData.GetData(KeyV2RecvData.ReceiveType.Category) as ISeq;
                                                    if (iData != null && iData.IsAvailable(scale.SendCountInOneStep + 1))
                                                    {
                                                        nCommState = -101;
                                                        nResult = 1;
                                                    }
                                                    else
                                                    {
                                                        nCommState = -99;
                                                        nResult = 1;
                                                    }
                                                    break;

                                                // While pages are being read, an error ends the
                                                // current category's pages. If another category
                                                // follows, CurrentCategorySequence moves on and
                                                // SendCountInOneStep becomes -1, so the next page
                                                // request asks for sequence 0.
                                                case KeyV2RecvData.ReceiveType.Page:
                                                    iData = tmpData.GetData(KeyV2RecvData.ReceiveType.Category) as ISeq;
                                                    if (iData != null && iData.IsAvailable(tmpData.CurrentCategorySequence + 1))
                                                    {
                                                        tmpData.CurrentCategorySequence++;
                                                        scale.SendCountInOneStep = -1;
                                                        nCommState = -101;
                                                        nResult = 1;
                                                    }
                                                    else
                                                    {
                                                        nCommState = -99;
                                                        nResult = 1;
                                                    }
                                                    break;
                                            }
                                            break;
                                        default:
                                            nCommState = 0;
                                            nResult = 0;
                                            break;
                                    }

                                    break;
                                }

                                // Without an error code, the sub-command picks the reader: 8 goes
                                // to the category parser and 9 to the page parser. Any other
                                // sub-command leaves nResult at 1 from reassembly.
                                switch (Zaldetor.Interpreter.LibCl5k.GetSubCommand(RecvBuffer))
                                {
                                    case 8:     // 카테고리
                                        {
                                            SerializableCategoryData category = null;
                                            // The keypad type is passed so that the new category's
                                            // page table gets 64 or 20 slots.
                                            nResult = GetCategoryRecvData(RecvBuffer, nRecvSize, nLanguage, out category, tmpData.KeypadData.KeypadData.Type);

                                            switch (nResult)
                                            {
                                                case 1:
                                                    // Category codes are 1-based, so code 1 goes to
                                                    // CategoryData[0]. A code of 0 or above the array
                                                    // length ends with nResult 0 and nCommState 0.
                                                    if (category.Code < 1 || category.Code > tmpData.KeypadData.KeypadData.CategoryData.Length)
                                                    {
                                                        nCommState = 0;
                                                        nResult = 0;
                                                        break;
                                                    }

                                                    category.Keypad = tmpData.KeypadData.KeypadData;
                                                    tmpData.KeypadData.KeypadData.CategoryData[category.Code - 1] = nResult == 1 ? category : null;
                                                    iData = tmpData.GetData(KeyV2RecvData.ReceiveType.Category) as ISeq;
                                                    if (iData != null && iData.IsAvailable(scale.SendCountInOneStep + 1))
                                                    {
                                                        nCommState = -101;
                                                        nResult = 1;
                                                    }
                                                    else
                                                    {
                                                        nCommState = -99;
                                                        nResult = 1;
                                                    }
                                                    break;
                                                // Parser results of 0 or 8 are returned as they are,
                                                // with nCommState 0.
                                                default:
                                                    nCommState = 0;
                                                    break;
                                            }
                                        }
                                        break;
                                    case 9:     // 페이지
                                        {
                                            int nKeysetNo = -1;
                                            SerializeablePageData page = null;
                                            nResult = GetPageRecvData(RecvBuffer, nRecvSize, nLanguage, out page, out nKeysetNo);

                                            switch (nResult)
                                            {
                                                case 1:
                                                    // nKeysetNo from the reply selects the category. If
                                                    // none matches, the branch ends with nResult 1 and
                                                    // nCommState left as it was.
                                                    SerializableCategoryData category = tmpData.KeypadData.GetCategory(nKeysetNo);

                                                    if (category == null)
                                                    {
                                                        break;
                                                    }

                                                    // A category without a page table, or a page code
                                                    // outside 1 to PageData.Length, ends with nResult 0
                                                    // and nCommState 0.
                                                    if (category.PageData == null || page.Code < 1 || page.Code > category.PageData.Length)
                                                    {
                                                        nCommState = 0;
                                                        nResult = 0;
                                                        break;
                                                    }

                                                    // Pages are also 1-based: page 3 goes to PageData[2]
                                                    // and SendCountInOneStep becomes 2, so
                                                    // GetRecvPacket's next request asks for sequence 3.
                                                    category.PageData[page.Code - 1] = nResult == 1 ? page : null;
                                                    page.Category = category;

                                                    scale.SendCountInOneStep = (int)page.Code;
                                                    scale.SendCountInOneStep -= 1;
                                                    nCommState = -101;
                                                    break;
                                                default:
                                                    nCommState = 0;
                                                    break;
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                        case 11:    // W11F KeypadLayout
                            {
                                int nErrorCode = Zaldetor.Interpreter.LibCl5k.GetErrorCode(RecvBuffer);

                                if (nErrorCode != -1)
                                {
                                    switch (nErrorCode)
                                    {
                                        // Error 82 closes this keypad item. The next keypad
                                        // request follows if the keypad sequence has an item at
                                        // SendCountInOneStep + 1; otherwise nCommState is -99.
                                        case 82: // Command retry
                                            // Keypad를 전부 가져왔다면 PLU Image를 가져오도록 함.
                                            iData = tmpData.GetData(KeyV2RecvData.ReceiveType.KeyPad) as ISeq;
                                            if (iData != null && iData.IsAvailable(scale.SendCountInOneStep + 1))
                                            {
                                                nCommState = -101;
                                                nResult = 1;
                                            }
                                            else
                                            {
                                                nCommState = -99;
                                                nResult = 1;
                                            }
                                            break;
                                        default:
                                            nCommState = 0;
                                            nResult = 0;
                                            break;
                                    }

                                    break;
                                }

                                int nVersion = -1;
                                int nScaleType = -1;
                                byte nKeyLayout = 0;
                                int nCategoryCode = -1;
                                int nPageCode = -1;

                                SerializableKeyData[] keyData;

                                nResult = GetKeypadRecvData(RecvBuffer, nRecvSize, nLanguage, out keyData, out nVersion, out nScaleType, out nKeyLayout, out nCategoryCode, out nPageCode);

                                switch (nResult)
                                {
                                    case 1:
                                        {
                                            // The keys are attached to the page that already holds
                                            // this category and page code. On later steps they are
                                            // combined with the keys already there through
                                            // Function.MergeArrays. If no page matches, the parsed
                                            // keys are not stored.
                                            SerializeablePageData page = tmpData.KeypadData.GetPage(nCategoryCode, nPageCode);
                                            if (page != null)
                                            {
                                                if (page.KeyData == null)
                                                {
                                                    page.KeyData = keyData;
                                                }
                                                else
                                                {
                                                    page.KeyData = Function.MergeArrays(page.KeyData, keyData);
                                                }

                                                foreach (SerializableKeyData key in keyData)
                                                {
                                                    key.Page = page;
                                                }
                                            }

                                            // Scale type 4 replies arrive in steps. While SendStep
                                            // is below TotalSendCount, nResult is 6 with
                                            // nCommState -101, and the break skips the sequence
                                            // check below. With TotalSendCount 3, the replies to
                                            // the first two requests give 6 and the third moves on
                                            // to the keypad sequence check.
                                            if (nScaleType == 4)
                                            {
                                                int nSendStep = 0;
                                                int nTotalStep = 0;
                                                if (scaleConnect.GetKind() == 1 || scaleConnect.GetKind() == 2)
                                                {
                                                    nSendStep = scale.SendStep;
                                                    nTotalStep = scale.TotalSendCount;
                                                }

                                                if (nSendStep < nTotalStep)
                                                {
                                                    nCommState = -101;
                                                    nResult = 6;
                                                    break;
                                                }
                                                else
                                                {
                                                    nCommState = -99;
                                                    nResult = 1;
                                                }
                                            }

                                            iData = tmpData.GetData(KeyV2RecvData.ReceiveType.KeyPad) as ISeq;
                                            if (iData != null && iData.IsAvailable(scale.SendCountInOneStep + 1))
                                            {
                                                nCommState = -101;
                                                nResult = 1;
                                            }
                                            else
                                            {
                                                nCommState = -99;
                                                nResult = 1;
                                            }
                                        }
                                        break;
                                    // A failed parse keeps the parser's result, 0 or 8, and sets
                                    // nCommState 0.
                                    default:
                                        nCommState = 0;
                                        break;
                                }
                            }
                            break;
                        case 2:     // W02A PLU_Name (Registered Image File Name)
                            {
                                int nDeptNo = -1;
                                int nPLUNo = -1;
                                string strImageFileName = string.Empty;

                                nResult = GetPLUImageFileName(RecvBuffer, nRecvSize, nLanguage, out nDeptNo, out nPLUNo, out strImageFileName);

                                switch (nResult)
                                {
                                    case 1:
                                        {
                                            if (!string.IsNullOrEmpty(strImageFileName))
                                            {
                                                // An image name is added only when it is non-empty
                                                // and no entry with the same department and PLU
                                                // exists, so repeated replies add no second entry.
                                                if (!tmpData.ImageNameList.Exists(delegate (Plu_ImageName i) { return (i.nDepart == (ushort)nDeptNo) && ((int)i.nPLU == nPLUNo); }))
                                                {
                                                    tmpData.ImageNameList.Add(new Plu_ImageName() { nDepart = (ushort)nDeptNo, nPLU = (uint)nPLUNo, strPictureFile = strImageFileName });
                                                }
                                            }

                                            iData = tmpData.GetData(KeyV2RecvData.ReceiveType.ImageName) as ISeq;
                                            if (iData != null && iData.IsAvailable(scale.SendCountInOneStep + 1))
                                            {
                                                nCommState = -101;
                                                nResult = 1;
                                            }
                                            else
                                            {
                                                nCommState = -99;
                                                nResult = 1;
                                            }
                                        }
                                        break;
                                    default:
                                        nCommState = 0;
                                        break;
                                }
                            }
                            break;
                        default:
                            // Commands without a reader here go to Interprete4Upload. It returns
                            // an empty Key instead of tmpData and leaves nResult at 1 from
                            // reassembly.
                            data = Interprete4Upload(nLanguage, RecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
                            break;
                    }
                }
                else
                {
                    data = Interprete4Upload(nLanguage, bArrData, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
                }
            }
            else
            {
                data = Interprete4Upload(nLanguage, bArrData, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
            }

            return data;
        }

        /// <summary>
        /// Collects pieces of a keypad V2 reply in the scale's m_arrRecvBuffer. It returns 1 once
        /// the expected size has arrived, 8 while more is needed, and 0, with the buffer reset, on
        /// overflow or when the first byte is not W, R or C. For work types other than the three
        /// upload types listed, it stores the piece and returns 8.
        /// </summary>
        private static int CheckRecvKeyV2Pack(byte[] bArrRecvBuffer, int nRecvSize, int nCodePage, ref IConnect scaleConnect)
        {
            int nResult = 8;
            int nRecvCurSize = 0;
            int nRecvExpectSize = 0;
            int nWorkType = 0;

            byte[] m_arrRecvBuffer = null;
            ScaleDevice scale = (ScaleDevice)scaleConnect;
            nRecvCurSize = scale.m_nRecvCurSize;
            nRecvExpectSize = scale.m_nRecvExpectSize;
            nWorkType = scale.WorkType;
            m_arrRecvBuffer = scale.m_arrRecvBuffer;

            // A piece longer than its own array, a stored size out of range, or a piece that would
            // not fit behind the bytes already held resets the buffer and both counters and
            // returns 0.
            if (nRecvSize > bArrRecvBuffer.Length ||
                (nRecvSize > 0 && (nRecvCurSize < 0 || nRecvCurSize > m_arrRecvBuffer.Length || nRecvSize > m_arrRecvBuffer.Length - Math.Max(nRecvCurSize, 0))))
            {
                Array.Clear(m_arrRecvBuffer, 0, m_arrRecvBuffer.Length);
                scale.m_nRecvCurSize = 0;
                scale.m_nRecvExpectSize = 0;
                return 0;
            }

            // A stored size above zero means a reply is in progress, so the piece is appended;
            // otherwise a new reply starts on a cleared buffer. An empty piece returns 8 with
            // nothing changed.
            if (nRecvCurSize > 0 && nRecvSize > 0)
            {
                Array.Copy(bArrRecvBuffer, 0, m_arrRecvBuffer, nRecvCurSize, nRecvSize);
                nRecvCurSize += nRecvSize;
            }
            else if (nRecvSize > 0)
            {
                Array.Clear(m_arrRecvBuffer, 0, m_arrRecvBuffer.Length);
                Array.Copy(bArrRecvBuffer, 0, m_arrRecvBuffer, 0, nRecvSize);
                nRecvCurSize = nRecvSize;
            }
            else
            {
                return nResult;
            }

            scale.m_nRecvCurSize = nRecvCurSize;

            switch (nWorkType)
            {
                case CommStateHandler.POPUP_UPLOAD:
                case CommStateHandler.POPUP_ALLUPLOAD:
                case 2002:
                    // Only the first byte of the whole reply is checked, so later pieces may start
                    // with any byte.
                    switch (m_arrRecvBuffer[0])
                    {
                        case (byte)'W':
                        case (byte)'R':
                        case (byte)'C':
                            {
                                // Packet Correct, Continue...
                            }
                            break;
                        default:
                            {
                                Array.Clear(m_arrRecvBuffer, 0, m_arrRecvBuffer.Length);
                                scale.m_nRecvCurSize = 0;
                                scale.m_nRecvExpectSize = 0;
                            }
                            return 0;
                    }

                    int idx = -1;
                    int keyIndex = -1;
                    idx = Array.IndexOf<byte>(m_arrRecvBuffer, (byte)':') + 1;
                    // keyIndex is the byte after the first 'L' in the buffer, where the four hex
                    // digits of the body length begin.
                    keyIndex = Array.IndexOf<byte>(m_arrRecvBuffer, (byte)'L') + 1;

                    // The expected size is worked out once per packet, when the header up to
                    // ':' is there, and saved, so later fragments only compare lengths.
                    if (nRecvExpectSize == 0 && idx > 0 && nRecvCurSize >= idx)
                    {
                        byte[] pureDataSize = new byte[4];
                        string szSrc = string.Empty;
                        Buffer.BlockCopy(m_arrRecvBuffer, keyIndex, pureDataSize, 0, 4);
                        nRecvExpectSize = System.Text.Encoding.GetEncoding(nCodePage).GetString(pureDataSize).ConvertHexStringTo<int>(0);
                        // For W32F09,0102L0009: the ':' is at offset 16, so idx is 17, and the
                        // digits after L give 9. The expected size is 9 + 17 + 1 = 27 bytes: 17 of
                        // header, 9 of body and 1 checksum byte.
                        nRecvExpectSize += idx + 1;
                        scale.m_nRecvExpectSize = nRecvExpectSize;
                    }
                    // The nRecvExpectSize > 0 test stops a reply whose header has not yet reached
                    // ':' from counting as complete.
                    if (nRecvCurSize >= nRecvExpectSize && nRecvExpectSize > 0)
                    {
                        nResult = 1;
                    }
                    break;
            }

            return nResult;
        }

        /// <summary>
        /// Appends one received piece to the scale's shared buffer and returns 1 once the reply's
        /// ending LF is there, with nDataPosition just after its ':'; 8 while it is incomplete;
        /// 0, with the buffer cleared, when the piece would overflow it. A piece that comes after
        /// a whole reply starts the next one.
        /// </summary>
        public static int CheckRecvPacket(byte[] bArrRecvBuffer, int nRecvSize, ref int nDataPosition, ref IConnect scaleConnect)
        {
            ScaleDevice scale = (ScaleDevice)scaleConnect;
            byte[] m_arrRecvBuffer = scale.m_arrRecvBuffer;
            int nRecvCurSize = scale.m_nRecvCurSize;

            // A new reply starts on a clean buffer, since the readers search the whole array.
            if (nRecvCurSize == 0 || m_arrRecvBuffer[nRecvCurSize - 1] == SpecialCharacter.LF)
            {
                Array.Clear(m_arrRecvBuffer, 0, m_arrRecvBuffer.Length);
                nRecvCurSize = 0;
            }

            // Room is measured after any reset above, so a piece arriving after a finished reply
            // only has to fit into the empty buffer.
            if (nRecvSize > bArrRecvBuffer.Length || nRecvSize > m_arrRecvBuffer.Length - nRecvCurSize)
            {
                Array.Clear(m_arrRecvBuffer, 0, m_arrRecvBuffer.Length);
                scale.m_nRecvCurSize = 0;
                return 0;
            }

            Array.Copy(bArrRecvBuffer, 0, m_arrRecvBuffer, nRecvCurSize, nRecvSize);
            nRecvCurSize += nRecvSize;
            scale.m_nRecvCurSize = nRecvCurSize;

            if (nRecvCurSize == 0 || m_arrRecvBuffer[nRecvCurSize - 1] != SpecialCharacter.LF)
            {
                return 8;
            }

            // nDataPosition comes from RecvHandler.GetDataPosition over the bytes held.
            // Interprete4Download and Interprete4Delete compute the same position again
            // themselves.
            nDataPosition = RecvHandler.GetDataPosition(m_arrRecvBuffer, nRecvCurSize);

            return 1;
        }

        /// <summary>
        /// Chooses the builder from the ScaleDevice's WorkType: download, delete and work type 5001
        /// use GetSendPacket, and upload uses GetRecvPacket. Connection kinds other than 1 and 2
        /// leave the work type at 0, and like any other unlisted work type they return null without
        /// touching nResult.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] PacketByte = null;
            int nWorkType = 0;

            switch (scaleConnect.GetKind())
            {
                case 1:
                case 2:
                    nWorkType = ((ScaleDevice)scaleConnect).WorkType;
                    break;
            }

            switch (nWorkType)
            {
                case CommStateHandler.POPUP_DOWNLOAD:
                case CommStateHandler.POPUP_DELETE:
                case 5001:
                    PacketByte = GetSendPacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case CommStateHandler.POPUP_UPLOAD:
                    PacketByte = GetRecvPacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return PacketByte;
        }

        /// <summary>
        /// Routes a received piece by WorkType. Download replies go to Interprete4Download, upload
        /// and all-upload replies to GetRecvData, and delete and work type 5001 replies to
        /// Interprete4Delete. A connection that is not a ScaleDevice, or any other work type,
        /// returns null with nResult and nCommState unchanged.
        /// </summary>
        public static IData RecvPacket(int nLanguage, byte[] btRecvBuffer, int nRecvSize, ref IConnect scaleConnect, ref int nResult, ref int nCommState)
        {
            IData data = null;
            int nWorkType = 0;

            if (scaleConnect is ScaleDevice)
            {
                nWorkType = ((ScaleDevice)scaleConnect).WorkType;
            }

            switch (nWorkType)
            {
                case CommStateHandler.POPUP_DOWNLOAD:
                    data = Interprete4Download(nLanguage, btRecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
                    break;
                case CommStateHandler.POPUP_UPLOAD:
                case CommStateHandler.POPUP_ALLUPLOAD:
                    data = GetRecvData(nLanguage, btRecvBuffer, nRecvSize, ref scaleConnect, ref nResult, ref nCommState);
                    break;
                case CommStateHandler.POPUP_DELETE:
                case 5001:
                    data = Interprete4Delete(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult, ref nCommState);
                    break;
            }

            return data;
        }

        #region Transfer

        /// <summary>
        /// No packet is built for the older keypad data (code 3): these builders return null, as
        /// Make4UploadOne does.
        /// </summary>
        public static byte[] Make4Download(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] bArrPack = null;

            return bArrPack;
        }

        public static byte[] Make4Upload(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] bArrPack = null;

            return bArrPack;
        }

        public static byte[] Make4UploadOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] bArrPack = null;

            return bArrPack;
        }

        public static byte[] Make4Delete(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] bArrPack = null;

            return bArrPack;
        }

        public static byte[] Make4DeleteOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] bArrPack = null;

            return bArrPack;
        }

        /// <summary>
        /// Reads the scale's answer to a download packet. CheckRecvPacket gathers the pieces, and
        /// only a whole reply is read, from RecvHandler.GetDataPosition on. An 'O' answer carries a
        /// four-hex-digit status and then sets nResult to 6 when another step or category is still
        /// to go, or 1 when none is. An 'E' answer carries a two-hex-digit error that is mapped
        /// into nCommState. The returned Key is always a new empty record.
        /// </summary>
        public static IData Interprete4Download(int nLanguage, byte[] btNowBuffer, int nNowSize, ref IConnect scaleConnect, ref int nResult, ref int nCommState)
        {
            Zaldetor.Scale.Data.Structure.Key oldKey = new Zaldetor.Scale.Data.Structure.Key();

            // An empty piece sets nCommState to -97 and returns at once, leaving nResult as the
            // caller passed it.
            if (btNowBuffer == null || nNowSize == 0)
            {
                nCommState = -97;
                return oldKey;
            }

            int data_position = 0;
            // Until the reply is whole, nResult goes back as 8, or 0 on overflow, with nCommState
            // untouched.
            nResult = CheckRecvPacket(btNowBuffer, nNowSize, ref data_position, ref scaleConnect);

            if (nResult != 1)
            {
                return oldKey;
            }

            byte[] RecvBuffer = null;
            int Receive_Real_Size = 0;

            ScaleDevice scale = (ScaleDevice)scaleConnect;
            // Only connection kinds 1 and 2 supply the buffer; for other kinds RecvBuffer stays
            // null.
            if (scaleConnect.GetKind() == 1 || scaleConnect.GetKind() == 2)
            {
                Receive_Real_Size = scale.m_nRecvCurSize;
                RecvBuffer = scale.m_arrRecvBuffer;
            }

            int nScaleModel = 0;
            int Tp = 0;
            byte[] tmp_Buffer;
            int type = 0;
            string szData = "";

            int position = RecvHandler.GetDataPosition(RecvBuffer, Receive_Real_Size);

            if (position < Receive_Real_Size)
            {
                if (RecvBuffer[position] == 'O')
                {
                    ++position;
                    Tp = 4;
                    tmp_Buffer = new byte[Tp];
                    Buffer.BlockCopy(RecvBuffer, position, tmp_Buffer, 0, Tp);

                    szData = Language.GetStringOfBuffer(tmp_Buffer);
                    type = Convert.ToInt32(szData.Trim(), 16);

                    // Status values 1 and 51 both give nCommState 1; any other status is passed
                    // through as nCommState.
                    switch (type)
                    {
                        case 1:
                        case 51:
                            nCommState = 1;
                            break;
                        default:
                            nCommState = type;
                            break;
                    }

                    int nCurrentCategory = 0;
                    int nCurrentSeq = 0;
                    int nCurrentStep = 0;
                    int nCurrentStepSeq = 0;

                    if (scaleConnect.GetKind() == 1 || scaleConnect.GetKind() == 2)
                    {
                        IData temp = scale.TempData.arrData[0];
                        nCurrentCategory = scale.SendKeyCategory;
                        nCurrentStep = scale.SendStep;
                        nCurrentStepSeq = scale.SendCountInOneStep;
                        nScaleModel = scale.ScaleInfo.GetModel();

                        if (temp is Zaldetor.Scale.Data.Structure.Key)
                        {
                            Zaldetor.Scale.Data.Structure.Key curKey = (Zaldetor.Scale.Data.Structure.Key)temp;

                            // Step flags are cleared once their step is confirmed: the function
                            // keys after step 1 and the clerk keys after step 3. Later categories
                            // restart at step 0, so GetNextStep does not pick those steps again.
                            if (nCurrentStep == 1)
                            {
                                curKey.m_blSendFunction = false;
                            }
                            else if (nCurrentStep == 3)
                            {
                                curKey.m_blSendClerk = false;
                            }

                            nCurrentSeq = GetNextStep(nScaleModel, nCurrentStep, nCurrentStepSeq, curKey);

                            if (nCurrentSeq > 0)
                            {
                                nResult = 6; // 전송해야 할 Step이 남아 있으므로 기 전송한 Category는 진행하지 않음.
                            }
                            else
                            {
                                nCurrentCategory = GetNextCategory(nCurrentCategory, curKey);    // 현재 Step의 모든 처리가 종료되면 다음 Category를 설정함.
                                // When no step remains, the next used category becomes
                                // SendKeyCategory, and SendStep and SendCountInOneStep restart at
                                // 0. Starting from category 2 with only slot index 3 in use, the
                                // next category is 4.
                                if (nCurrentCategory > 0)
                                {
                                    nResult = 6;  // 전송해야 할 Category가 남아 있으므로 기 전송한 내용은 진행하지 않음.
                                    if (scaleConnect.GetKind() == 1 || scaleConnect.GetKind() == 2)
                                    {
                                        scale.SendKeyCategory = nCurrentCategory;
                                        scale.SendStep = 0;
                                        scale.SendCountInOneStep = 0;
                                    }
                                }
                                else
                                {
                                    nResult = 1;
                                }
                            }
                        }
                        else
                        {
                            switch (temp.GetCode())
                            {
                                case 3001:
                                    KeyV2KeyData keyPage = (KeyV2KeyData)temp;

                                    // For keypad type 8 the step counters decide. After the packet
                                    // for step 2, SendStep is 3, so with TotalSendCount 3 the
                                    // reply gives nResult 1; earlier replies give 6.
                                    switch (keyPage.KeyData.KeypadData.Type)
                                    {
                                        case 8:
                                            {
                                                int nSendStep = 0;
                                                int nTotalStep = 0;

                                                if (scaleConnect.GetKind() == 1 || scaleConnect.GetKind() == 2)
                                                {
                                                    nSendStep = scale.SendStep;
                                                    nTotalStep = scale.TotalSendCount;
                                                }

                                                if (nSendStep < nTotalStep)
                                                {
                                                    nResult = 6;
                                                }
                                                else
                                                {
                                                    nResult = 1;
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
                else if (RecvBuffer[position] == 'E')
                {
                    ++position;
                    Tp = 2;
                    tmp_Buffer = new byte[Tp]; // Error_code Size=2
                    Buffer.BlockCopy(RecvBuffer, position, tmp_Buffer, 0, Tp);

                    szData = Language.GetStringOfBuffer(tmp_Buffer);
                    // The error is two hex digits, so FE gives 254, which becomes -254. The three
                    // listed values are remapped, others pass through, and nResult is 1 in every
                    // case.
                    type = Convert.ToInt32(szData, 16);

                    switch (type)
                    {
                        case 151:
                            nCommState = -97;
                            break;
                        case 130:
                            nCommState = -95;
                            break;
                        case 254:
                            nCommState = -254;
                            break;
                        default:
                            nCommState = type;
                            break;
                    }

                    oldKey.nNo = 0;
                    nResult = 1;
                }
                else
                {
                    // Any other first byte is handled like error -97, with nResult 1.
                    nCommState = -97;
                    nResult = 1;
                }
            }

            return oldKey;
        }

        /// <summary>
        /// Answers a reply to an upload that is not a keypad V2 transfer. It reads nothing and
        /// returns the empty record, as Interprete4Delete does before it reads.
        /// </summary>
        public static IData Interprete4Upload(int nLanguage, byte[] btNowBuffer, int nNowSize, ref IConnect scaleConnect, ref int nResult, ref int nCommState)
        {
            Zaldetor.Scale.Data.Structure.Key oldKey = new Zaldetor.Scale.Data.Structure.Key();

            return oldKey;
        }

        /// <summary>
        /// Reads the answer to a delete packet the same way as Interprete4Download, but it examines
        /// only an 'O' status: 1, 50 and 51 give nCommState 1, and other values pass through. An
        /// 'E' answer or any other byte leaves nCommState as it was, with nResult 1 from
        /// CheckRecvPacket.
        /// </summary>
        public static IData Interprete4Delete(int nLanguage, IConnect scaleConnect, byte[] btNowBuffer, int nNowSize, ref int nResult, ref int nCommState)
        {
            Zaldetor.Scale.Data.Structure.Key oldKey = new Zaldetor.Scale.Data.Structure.Key();

            if (btNowBuffer == null || nNowSize == 0)
            {
                nCommState = -97;
                return oldKey;
            }

            int nDataPosition = 0;
            nResult = CheckRecvPacket(btNowBuffer, nNowSize, ref nDataPosition, ref scaleConnect);

            if (nResult != 1)
            {
                return oldKey;
            }

            byte[] RecvBuffer = null;
            int Receive_Real_Size = 0;

            ScaleDevice scale = (ScaleDevice)scaleConnect;
            if (scaleConnect.GetKind() == 1 || scaleConnect.GetKind() == 2)
            {
                Receive_Real_Size = scale.m_nRecvCurSize;
                RecvBuffer = scale.m_arrRecvBuffer;
            }

            int Tp = 0;
            byte[] tmp_Buffer;
            int type = 0;
            string szData = "";

            int position = RecvHandler.GetDataPosition(RecvBuffer, Receive_Real_Size);

            if (position < Receive_Real_Size)
            {
                if (RecvBuffer[position] == 'O')
                {
                    ++position;
                    Tp = 4;
                    tmp_Buffer = new byte[Tp];
                    Buffer.BlockCopy(RecvBuffer, position, tmp_Buffer, 0, Tp);

                    szData = Language.GetStringOfBuffer(tmp_Buffer);
                    type = Convert.ToInt32(szData.Trim(), 16);

                    switch (type)
                    {
                        case 1:
                        case 50:
                        case 51:
                            nCommState = 1;
                            break;
                        default:
                            nCommState = type;
                            break;
                    }
                }
            }

            return oldKey;
        }

        /// <summary>
        /// Finds the next used category among five slots. nNowCategory is the current 1-based
        /// number, so the search starts at the slot after it: from 2 it checks indices 2, 3 and 4
        /// and returns index + 1 of the first used slot, or 0 when none is used. A negative start
        /// counts as 0, and arrPLUCategory must have at least five entries.
        /// </summary>
        private static int GetNextCategory(int nNowCategory, Zaldetor.Scale.Data.Structure.Key curKey)
        {
            int nNextCategory = 0;
            int Max_Category = 5;

            if (nNowCategory < 0)
            {
                nNowCategory = 0;
            }

            for (int i = nNowCategory; i < Max_Category; ++i)
            {
                if (curKey.arrPLUCategory[i].blUseCategory)
                {
                    nNextCategory = i + 1;
                    break;
                }
            }

            return nNextCategory;
        }

        /// <summary>
        /// Returns the next step to send after nNowStep, or 0 when nothing remains. From position i
        /// it picks step i + 1 when that step's flag is set: function 1, PLU 2, clerk 3, design 4.
        /// At position 4, step 4 repeats while nCountInStep is below the key total, and after that
        /// step 5 follows if the product flag is set. For a CL7200 with sub data 4 and matrix type
        /// 2, GetMaxPage gives 200 / 40 = 5 and GetKeyMax gives 40, so step 4 runs until 200.
        /// </summary>
        private static int GetNextStep(int nModel, int nNowStep, int nCountInStep, Zaldetor.Scale.Data.Structure.Key curKey)
        {
            int nNextStep = 0;
            int nMax = 4;

            for (int i = nNowStep; i <= nMax; ++i)
            {
                switch (i)
                {
                    case 5:
                        break;
                    case 0:
                        {
                            if (curKey.m_blSendFunction)
                            {
                                nNextStep = 1;
                                return nNextStep;
                            }
                        }
                        break;
                    case 1:
                        {
                            if (curKey.m_blSendPlu)
                            {
                                nNextStep = 2;
                                return nNextStep;
                            }
                        }
                        break;
                    case 2:
                        {
                            if (curKey.m_blSendClerk)
                            {
                                nNextStep = 3;
                                return nNextStep;
                            }
                        }
                        break;
                    case 3:
                        {
                            if (curKey.m_blSendDesign)
                            {
                                nNextStep = 4;
                                return nNextStep;
                            }
                        }
                        break;
                    case 4:
                        {
                            if (curKey.m_blSendDesign) // nCountInStep가 현재 설정 중인 상품의 키 개수, nMaxProductPerKey가 전체 상품의 키 개수
                            {
                                int nMaxProductPerKey = GetMaxPage(nModel, curKey.GetSubData(), curKey.nSelfMetrixType);
                                int nKeyMax = GetKeyMax(curKey.GetSubData(), curKey.nSelfMetrixType);
                                if (nCountInStep < nKeyMax * nMaxProductPerKey)
                                {
                                    nNextStep = 4;
                                }
                                else if (curKey.m_blSendProduct)
                                {
                                    nNextStep = 5;
                                }
                                return nNextStep;
                            }
                            else if (curKey.m_blSendProduct)
                            {
                                nNextStep = 5;
                                return nNextStep;
                            }
                        }
                        break;
                }
            }

            return nNextStep;
        }

        /// <summary>
        /// Maps a count of steps already sent to a step number by counting the enabled flags in
        /// step order. With function off and PLU and clerk on, a count of 2 is reached at step 3.
        /// If the count is never reached the result is 0, and a count of 0 returns 1 when the
        /// function flag is off.
        /// </summary>
        private static int GetNowStep(int nSentCount, Zaldetor.Scale.Data.Structure.Key curKey)
        {
            int nNowStep = 0;
            int nCountSend = 0;

            for (int i = 5, j = 1; j <= i; j++)
            {
                switch (j)
                {
                    case 1:
                        if (curKey.m_blSendFunction)
                        {
                            nCountSend++;
                        }
                        break;
                    case 2:
                        if (curKey.m_blSendPlu)
                        {
                            nCountSend++;
                        }
                        break;
                    case 3:
                        if (curKey.m_blSendClerk)
                        {
                            nCountSend++;
                        }
                        break;
                    case 4:
                        if (curKey.m_blSendDesign)
                        {
                            nCountSend++;
                        }
                        break;
                    case 5:
                        if (curKey.m_blSendProduct)
                        {
                            nCountSend++;
                        }
                        break;
                }

                if (nCountSend == nSentCount)
                {
                    nNowStep = j;
                    break;
                }
            }

            return nNowStep;
        }

        /// <summary>
        /// The clerk, PLU and function chain runs after the design check and overwrites its result
        /// whenever one of those flags is set. Design and clerk together therefore give 3, design
        /// alone gives 5, and no flag gives 0.
        /// </summary>
        private static int GetLastStep(Zaldetor.Scale.Data.Structure.Key curKey)
        {
            int nLastStep = 0;

            if (curKey.m_blSendDesign)
            {
                nLastStep = 5;
            }
            else if (curKey.m_blSendDesign)
            {
                nLastStep = 4;
            }

            if (curKey.m_blSendClerk)
            {
                nLastStep = 3;
            }
            else if (curKey.m_blSendPlu)
            {
                nLastStep = 2;
            }
            else if (curKey.m_blSendFunction)
            {
                nLastStep = 1;
            }

            return nLastStep;
        }

        /// <summary>
        /// Returns the key count for a key type. Only type 4 depends on the matrix code, giving 40
        /// for unlisted codes. Unlisted types give 0, which makes the step 4 limit in GetNextStep
        /// 0.
        /// </summary>
        private static int GetKeyMax(int nKeyType, int nKeyMetrixCode = 0)
        {
            int rValue = 0;

            switch (nKeyType)
            {
                case 9:
                    rValue = 100;
                    break;
                case 6:
                    rValue = 54;
                    break;
                case 1:
                    rValue = 48;
                    break;
                case 2:
                case 7:
                    rValue = 72;
                    break;
                case 3:
                    rValue = 72;
                    break;
                case 4:
                    switch (nKeyMetrixCode)
                    {
                        case 4:// 18
                            rValue = 18;
                            break;
                        case 1:// 28
                            rValue = 28;
                            break;
                        case 2:// 40
                            rValue = 40;
                            break;
                        case 3:// 54
                            rValue = 54;
                            break;
                        case 6:
                            rValue = 100;
                            break;
                        default: // 기본값
                            rValue = 40;
                            break;
                    }
                    break;
                case 5:
                    rValue = 72;
                    break;
            }
            return rValue;
        }

        /// <summary>
        /// For a CL7200 with scale type 4, the result is 200 divided by lines times keys per line,
        /// using integer division: 18 keys give 11, 28 give 7, 40 give 5 and 54 give 3. Every other
        /// model or type gives 2.
        /// </summary>
        private static int GetMaxPage(int nModel, int nScaleType, int nSelfMetrixType = 0)
        {
            int rValue = 0;

            if (nModel == (int)PluRecord.DataType.CL7200 && nScaleType == 4)
            {
                int _nKeyboardLineCnt = 0; // 키보드라인수
                int _nKeyboardRowCnt = 0; // 키보드한줄에 존재하는 키의개수
                switch (nSelfMetrixType)
                {
                    case 4: // 18
                        _nKeyboardLineCnt = 6;
                        _nKeyboardRowCnt = 3;
                        break;
                    case 1: // 28
                        _nKeyboardLineCnt = 7;
                        _nKeyboardRowCnt = 4;
                        break;
                    case 2: // 40
                        _nKeyboardLineCnt = 8;
                        _nKeyboardRowCnt = 5;
                        break;
                    case 3: // 54
                        _nKeyboardLineCnt = 9;
                        _nKeyboardRowCnt = 6;
                        break;
                    default: // 기본값
                        _nKeyboardLineCnt = 8;
                        _nKeyboardRowCnt = 5;
                        break;
                }

                int nMaxKeyCnt = _nKeyboardLineCnt * _nKeyboardRowCnt;
                rValue = 200 / nMaxKeyCnt;
            }
            else
            {
                rValue = 2;
            }

            return rValue;
        }
        #endregion
    }
}
