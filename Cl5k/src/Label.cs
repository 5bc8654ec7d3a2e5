/*
 * Reads and writes label form files and parses the blocks of a label download. SetLabelInfo reads
 * the 128-byte header of an existing form file into a Label_info. ParseBlockData is called once
 * per received block and uses curLabel.nSendSection as its state: section 1 reads form
 * information, section 2 stores the form data and finds image IDs, sections 3 and 4 alternate for
 * each image's information and data, and section 5 marks the end. MakeLabelFile then writes a
 * header in the same 128-byte layout, the form data and every image's data to the file named by
 * curLabel.strName.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Cl5k
{
    class Label
    {
        int UserLevel;
        public Label( int nUserLevel )
        {
            UserLevel = nUserLevel;
        }

        //업로드(C45F21)
        public byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }

        //삭제(C45F22)
        public byte[] Make4DeleteOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }
        /// <summary>
        /// Returns the index of the first byte equal to bValue at or after nStartIndex. It returns
        /// -1 for a null or empty array, a start at or past the end, or no match. nStartIndex must
        /// not be negative, or indexing throws.
        /// </summary>
        private int IndexOfBytes(byte[] bArrData, byte bValue, int nStartIndex)
        {
            if (bArrData != null && bArrData.Length > 0 && nStartIndex < bArrData.Length)
            {
                for (int nIndex = nStartIndex; nIndex < bArrData.Length; nIndex++)
                {
                    if (bArrData[nIndex] == bValue)
                    {
                        return nIndex;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Tries each start from nStartIndex up to Length minus the pattern length, so the inner
        /// compare never runs past the array. For example, searching {0x2C, 0x7B} in {0x41, 0x2C,
        /// 0x7B} from 0 returns 1. It returns -1 for null or empty inputs, a pattern longer than
        /// the data, a start outside 0..Length, or no match.
        /// </summary>
        private int IndexOfBytes(byte[] bArrData, byte[] bArrValue, int nStartIndex)
        {
            if (bArrData != null && bArrValue != null && bArrData.Length > 0 && bArrValue.Length > 0 && bArrData.Length >= bArrValue.Length && 0 <= nStartIndex && nStartIndex <= bArrData.Length)
            {
                int nMaxIndex = bArrData.Length - bArrValue.Length;
                bool bFind = false;
                for (int nIndex = nStartIndex; nIndex <= nMaxIndex; nIndex++)
                {
                    if (bArrData[nIndex] == bArrValue[0])
                    {
                        bFind = true;
                        for (int nIndex2 = 1; nIndex2 < bArrValue.Length; nIndex2++)
                        {
                            if (bArrData[nIndex + nIndex2] != bArrValue[nIndex2])
                            {
                                bFind = false;
                                break;
                            }
                        }
                        if (bFind == true)
                        {
                            return nIndex;
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Fills labelInfo from a form file's header using BitConverter fields. The form number is
        /// at byte 26, width at 28, height at 30, a 16-byte name at 32 and a 4-byte form size at
        /// 48, followed by five 14-byte image entries from byte 58. It returns -1003 when a
        /// non-empty path names no existing file, and 1 after reading.
        /// </summary>
        private int SetLabelInfo(string strPath, ref Zaldetor.Scale.Data.Structure.Label_info labelInfo, int nLanguage)
        {
            int nResult = 0;

            int nRead;
            // Only the first 128 bytes are read. If the file is shorter, the rest of readData
            // stays zero and those fields read as 0.
            byte[] readData = new byte[128];

            byte[] arrFormNum = new byte[2];
            byte[] arrWidth = new byte[2];
            byte[] arrHeight = new byte[2];
            byte[] arrFormSize = new byte[4];
            byte[] arrFormName = new byte[16];

            byte[][] arrImageAddr = new byte[5][];
            byte[][] arrImageSize = new byte[5][];
            byte[][] arrImageID = new byte[5][];
            byte[][] arrImageWidth = new byte[5][];
            byte[][] arrImageHeight = new byte[5][];

            int[] arrTestAddr = new int[5];
            int[] arrTestSize = new int[5];

            int nImageCount = 0;

            for (int i = 0; i < 5; i++)
            {
                arrImageAddr[i] = new byte[4];
                arrImageSize[i] = new byte[4];
                arrImageID[i] = new byte[4];
                arrImageWidth[i] = new byte[2];
                arrImageHeight[i] = new byte[2];
            }

            // A null or empty path skips the existence check, and File.OpenRead then throws.
            if (string.IsNullOrEmpty(strPath) == false)
            {
                FileInfo fInfo = new FileInfo(strPath);
                if (fInfo.Exists == false)
                {
                    return -1003;
                }
            }

            using (FileStream fStream = File.OpenRead(strPath))
            {
                nRead = fStream.Read(readData, 0, 128);
                if (nRead > 0)
                {
                    Array.Copy(readData, 26, arrFormNum, 0, 2);
                    labelInfo.nFormNumber = BitConverter.ToInt16(arrFormNum, 0);

                    Array.Copy(readData, 28, arrWidth, 0, 2);
                    labelInfo.nLabelWidth = BitConverter.ToInt16(arrWidth, 0);

                    Array.Copy(readData, 30, arrHeight, 0, 2);
                    labelInfo.nLabelHeight = BitConverter.ToInt16(arrHeight, 0);

                    Array.Copy(readData, 32, arrFormName, 0, 16);
                    labelInfo.strFormName = Zaldetor.Scale.Language.GetStringOfBuffer(arrFormName, nLanguage);
                    // The name is cut at the first NUL only when at least one character comes
                    // before it. A name whose first character is NUL is kept whole.
                    int nLengthOfTerm = labelInfo.strFormName.IndexOf('\0');
                    if (0 < nLengthOfTerm)
                    {
                        labelInfo.strFormName = labelInfo.strFormName.Substring(0, nLengthOfTerm);
                    }

                    Array.Copy(readData, 48, arrFormSize, 0, 4);
                    labelInfo.nFormSize = BitConverter.ToInt32(arrFormSize, 0);

                    for (int i = 0; i < 5; i++)
                    {
                        // Entry i starts at byte 58 + 14 × i and holds address (4 bytes), size
                        // (4), ID (2), width (2) and height (2). For example, entry 2 spans bytes
                        // 86 to 99, and entry 4 ends at byte 127, the last byte read.
                        Array.Copy(readData, 58 + (i * 14), arrImageAddr[i], 0, 4);
                        arrTestAddr[i] = BitConverter.ToInt32(arrImageAddr[i], 0);

                        Array.Copy(readData, 58 + (i * 14) + 4, arrImageSize[i], 0, 4);
                        arrTestSize[i] = BitConverter.ToInt32(arrImageSize[i], 0);

                        Array.Copy(readData, 58 + (i * 14) + 8, arrImageID[i], 0, 2);
                        Array.Copy(readData, 58 + (i * 14) + 10, arrImageWidth[i], 0, 2);
                        Array.Copy(readData, 58 + (i * 14) + 12, arrImageHeight[i], 0, 2);

                        // An entry counts as an image only when its size is positive.
                        if (arrTestSize[i] > 0)
                        {
                            nImageCount++;
                        }
                    }

                    // Entries 0 to nImageCount − 1 are copied in order. This matches the counted
                    // images only when the used entries come first in the header.
                    if (nImageCount > 0)
                    {
                        labelInfo.arrBitmapInfo = new Zaldetor.Scale.Data.Structure.Bitmap_info[nImageCount];
                        for (int i = 0; i < nImageCount; i++)
                        {
                            labelInfo.arrBitmapInfo[i] = new Zaldetor.Scale.Data.Structure.Bitmap_info();
                            labelInfo.arrBitmapInfo[i].nImageAddr = BitConverter.ToInt32(arrImageAddr[i], 0);
                            labelInfo.arrBitmapInfo[i].nImageSize = BitConverter.ToInt32(arrImageSize[i], 0);
                            labelInfo.arrBitmapInfo[i].nImageID = BitConverter.ToInt16(arrImageID[i], 0);
                            labelInfo.arrBitmapInfo[i].nImageWidth = BitConverter.ToInt16(arrImageWidth[i], 0);
                            labelInfo.arrBitmapInfo[i].nImageHeight = BitConverter.ToInt16(arrImageHeight[i], 0);
                        }
                    }
                }
            }

            nResult = 1;
            return nResult;
        }
        /// <summary>
        /// Handles one received block according to curLabel.nSendSection and then advances that
        /// section. It returns 7 after sections 1 and 3 and after any image that is not the last.
        /// It returns 1 when the form has no images or the last image has been stored, and 0 for
        /// any other section.
        /// </summary>
        public int ParseBlockData(ref Zaldetor.Scale.Data.Structure.Label_info curLabel, byte[] btRecvBuffer)
        {
            int nState = 0;
            int nPosition = 0;
            int i = 0, j = 0;
            int CountOfImages = 0;
            byte[] btTemp;
            byte[] arrImageID = new byte[5];

            switch (curLabel.nSendSection)
            {
                case 1: //다운로드에 대한 첫 응답(형식정보) 파싱
                    // Form information starts at byte 36 of the block: number, width and height as
                    // 2-byte values, a 16-byte name, then a 2-byte form size. The block must
                    // therefore hold at least 60 bytes.
                    nPosition = 36;

                    curLabel.nFormNumber = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    curLabel.nLabelWidth = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    curLabel.nLabelHeight = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    j = 16;
                    btTemp = new byte[j];
                    System.Buffer.BlockCopy(btRecvBuffer, nPosition, btTemp, 0, j);
                    // Unlike SetLabelInfo, the name is decoded without the language argument, and
                    // every NUL is removed, not only the tail.
                    curLabel.strFormName = Zaldetor.Scale.Language.GetStringOfBuffer(btTemp);
                    curLabel.strFormName = curLabel.strFormName.Replace("\0", "");
                    nPosition += j;

                    curLabel.nFormSize = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    curLabel.nSendSection = 2;

                    nState = 7;
                    break;

                case 2: // 두번째 응답
                    // The form buffer is reused when it is big enough, otherwise it is grown to at
                    // least 4096 bytes. Bytes past the received length are cleared, since
                    // MakeLabelFile later writes the whole buffer.
                    if (curLabel.arrFormData == null || curLabel.arrFormData.Length < btRecvBuffer.Length)
                    {
                        curLabel.arrFormData = new byte[Math.Max(4096, btRecvBuffer.Length)];
                    }
                    Array.Clear(curLabel.arrFormData, 0, curLabel.arrFormData.Length);
                    System.Buffer.BlockCopy(btRecvBuffer, 0, curLabel.arrFormData, 0, btRecvBuffer.Length);

                    // Looks for the two bytes ',{' and takes the byte right after them as an image
                    // ID, stopping at five IDs. For example, a block containing ",{3" yields ID 3.
                    // The i + 2 bound keeps that ID byte inside the block.
                    for (i = 0; i + 2 < btRecvBuffer.Length && CountOfImages < arrImageID.Length; i++) // 이미지정보확인
                    {
                        if (btRecvBuffer[i] == 0x2c && btRecvBuffer[i + 1] == 0x7b) // ",{"
                        {
                            arrImageID[CountOfImages] = btRecvBuffer[i + 2];
                            CountOfImages++;
                        }
                    }

                    // With images found, the section moves to 3 and the count within the section
                    // resets. nSentImageNum is not reset here, so it must already be 0 when the
                    // download starts. With no images, the section stays at 2 and 1 is returned.
                    if (CountOfImages > 0) 
                    {
                        curLabel.arrBitmapInfo = new Zaldetor.Scale.Data.Structure.Bitmap_info[CountOfImages];
                        curLabel.nSendSection = 3;
                        curLabel.nSentCountInSection = 0;

                        for (i = 0; i < CountOfImages; i++)
                        {
                            curLabel.arrBitmapInfo[i] = new Zaldetor.Scale.Data.Structure.Bitmap_info();
                            curLabel.arrBitmapInfo[i].nImageID = arrImageID[i];
                        }

                        nState = 7;
                    }
                    else
                    {
                        nState = 1;
                    }
                    break;

                case 3: //이미지 정보
                    // Image information also starts at byte 36: ID, width and height as 2-byte
                    // values. They go into the entry at nSentImageNum, and the ID read here
                    // replaces the one found in section 2.
                    nPosition = 36;
                    
                    curLabel.arrBitmapInfo[curLabel.nSentImageNum].nImageID = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    curLabel.arrBitmapInfo[curLabel.nSentImageNum].nImageWidth = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    curLabel.arrBitmapInfo[curLabel.nSentImageNum].nImageHeight = BitConverter.ToInt16(btRecvBuffer, nPosition);
                    nPosition += 2;

                    curLabel.nSendSection = 4;
                    nState = 7;
                    break;

                case 4: // 이미지 데이터
                    // The whole block is taken as the image data, and its length becomes the image
                    // size.
                    curLabel.arrBitmapInfo[curLabel.nSentImageNum].arrImageData = new byte[btRecvBuffer.Length];
                    System.Buffer.BlockCopy(btRecvBuffer, 0, curLabel.arrBitmapInfo[curLabel.nSentImageNum].arrImageData, 0, btRecvBuffer.Length);
                    
                    curLabel.arrBitmapInfo[curLabel.nSentImageNum].nImageSize = btRecvBuffer.Length;

                    // Images are placed back to back, the first at 0x1080 (4224) and each later
                    // one right after the previous one. For example, sizes 1000 and 500 give
                    // addresses 4224, 5224 and 5724 for three images.
                    if (curLabel.nSentImageNum == 0)
                    {
                        curLabel.arrBitmapInfo[curLabel.nSentImageNum].nImageAddr = 0x1080;
                    }
                    else
                    {
                        curLabel.arrBitmapInfo[curLabel.nSentImageNum].nImageAddr = curLabel.arrBitmapInfo[curLabel.nSentImageNum - 1].nImageAddr + curLabel.arrBitmapInfo[curLabel.nSentImageNum - 1].nImageSize;
                    }

                    // Because nSentImageNum advances before the check, the flow returns to section
                    // 3 until every entry in arrBitmapInfo has its data, then ends in section 5.
                    curLabel.nSentImageNum++;

                    if (curLabel.arrBitmapInfo.Length > curLabel.nSentImageNum)
                    {
                        curLabel.nSendSection = 3;
                        curLabel.nSentCountInSection = 0;
                        nState = 7;
                    }
                    else
                    {
                        curLabel.nSendSection = 5;
                        nState = 1;
                    }
                    break;
            }

            return nState;
        }
        /// <summary>
        /// Deletes any existing file at curLabel.strName, then writes a header, all of arrFormData,
        /// and each image's data in order, and returns 1. arrFormData must be set, and every entry
        /// in arrBitmapInfo must have arrImageData, or the writes throw.
        /// </summary>
        public int MakeLabelFile(int nLanguage, ref Zaldetor.Scale.Data.Structure.Label_info curLabel)
        {
            int nResult = 0;
            int nPosition = 0;
            int i = 0;

            byte[] btTemp;
            byte[] btHeader = new byte[8224];

            if (File.Exists(curLabel.strName) == true)
            {
                File.Delete(curLabel.strName);
            }

            // 헤더 설정부분
            // Head Section
            string strTemp = ".lblheader.";
            // Only the first six bytes of the marker text are copied into the header.
            btTemp = Encoding.ASCII.GetBytes(strTemp);
            Array.Copy(btTemp, 0, btHeader, nPosition, 6);
            nPosition += 6;

            // Machine Model Section
            btHeader[nPosition++] = 0x01;

            // Machine Version Section
            btHeader[nPosition++] = 0x02;

            // Machine Type
            strTemp = "ZALDETOR";
            btTemp = Encoding.ASCII.GetBytes(strTemp);
            Array.Copy(btTemp, 0, btHeader, nPosition, btTemp.Length);
            // The 10-byte machine type field is zero padded after "ZALDETOR".
            nPosition += 10;

            // Datatype Section
            btHeader[nPosition++] = 0x03;
            btHeader[nPosition++] = 0x01;
            // The two bytes after the data-type bytes are skipped and stay zero.
            nPosition += 2;

            // Store Section
            strTemp = "PTO";
            btTemp = Encoding.ASCII.GetBytes(strTemp);
            Array.Copy(btTemp, 0, btHeader, nPosition, btTemp.Length);
            // The store field is four bytes wide, so the three-byte text is followed by one zero
            // byte.
            nPosition += 4;

            // 형식번호
            Array.Copy(BitConverter.GetBytes((Int16)curLabel.nFormNumber), 0, btHeader, nPosition, 2);
            nPosition += 2;

            // 형식폭
            Array.Copy(BitConverter.GetBytes((Int16)curLabel.nLabelWidth), 0, btHeader, nPosition, 2);
            nPosition += 2;

            // 형식 높이
            Array.Copy(BitConverter.GetBytes((Int16)curLabel.nLabelHeight), 0, btHeader, nPosition, 2);
            nPosition += 2;

            // 형식 이름
            btTemp = Encoding.GetEncoding(nLanguage).GetBytes(curLabel.strFormName);
            // The name is encoded with the code page nLanguage and cut to 16 bytes. Shorter names
            // are followed by zeros, because btHeader starts zeroed.
            if (btTemp.Length <= 16)
            {
                Array.Copy(btTemp, 0, btHeader, nPosition, btTemp.Length);
            }
            else
            {
                Array.Copy(btTemp, 0, btHeader, nPosition, 16);
            }
            nPosition += 16;

            // 형식의 크기
            Array.Copy(BitConverter.GetBytes(curLabel.nFormSize), 0, btHeader, nPosition, 4);
            nPosition += 4;

            // 예약
            nPosition += 4;
            // Six reserved bytes in total bring the fixed part of the header to 58 bytes, the
            // offset where SetLabelInfo reads the first image entry.
            nPosition += 2;

            // 이미지 정보가 있을 경우
            if (curLabel.arrBitmapInfo != null)
            {
                for (i = 0; i < curLabel.arrBitmapInfo.Length; i++)
                {
                    Array.Copy(BitConverter.GetBytes(curLabel.arrBitmapInfo[i].nImageAddr), 0, btHeader, nPosition, 4);
                    nPosition += 4;

                    Array.Copy(BitConverter.GetBytes(curLabel.arrBitmapInfo[i].nImageSize), 0, btHeader, nPosition, 4);
                    nPosition += 4;

                    Array.Copy(BitConverter.GetBytes((Int16)curLabel.arrBitmapInfo[i].nImageID), 0, btHeader, nPosition, 2);
                    nPosition += 2;

                    Array.Copy(BitConverter.GetBytes((Int16)curLabel.arrBitmapInfo[i].nImageWidth), 0, btHeader, nPosition, 2);
                    nPosition += 2;

                    Array.Copy(BitConverter.GetBytes((Int16)curLabel.arrBitmapInfo[i].nImageHeight), 0, btHeader, nPosition, 2);
                    nPosition += 2;
                }

                // Unused image slots are left zero, so the header always ends at byte 128. For
                // example, two images leave 3 × 14 = 42 zero bytes.
                nPosition += 14 * (5 - curLabel.arrBitmapInfo.Length);
            }
            else // 이미지 정보가 없을 경우
            {
                // 이미지 정보 다섯개일 경우 70byte..
                nPosition += (14 * 5);
            }

            // ms 작성
            using (MemoryStream ms = new MemoryStream())
            {
                // write 헤더
                ms.Write(btHeader, 0, nPosition);
                Array.Clear(btHeader, 0, btHeader.Length);
                nPosition = 0;

                // write 형식정보
                ms.Write(curLabel.arrFormData, 0, curLabel.arrFormData.Length);

                if (curLabel.arrBitmapInfo != null)
                {
                    for (i = 0; i < curLabel.arrBitmapInfo.Length; i++)
                    {
                        ms.Write(curLabel.arrBitmapInfo[i].arrImageData, 0, curLabel.arrBitmapInfo[i].arrImageData.Length);
                    }
                }

                // The file is written only here, at the end. If anything above throws, the old
                // file has already been deleted and no new one exists.
                File.WriteAllBytes(curLabel.strName, ms.ToArray());
            }

            nResult = 1;
            return nResult;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            // The cast requires a ScaleDevice connection. Any other type throws
            // InvalidCastException, and a null connection throws too.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case Zaldetor.Scale.CommStateHandler.POPUP_DELETE:
                    btData = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }
}
