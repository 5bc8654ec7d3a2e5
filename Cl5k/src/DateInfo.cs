/*
 * Builds and reads date-information messages. The four Make4 builders return null without building
 * any bytes. Interprete4Download turns a received reply into a DateInfo. Its strName holds the
 * text from the reply's start position up to the first newline, and its nNo flags success (1) or
 * failure (0). Interprete4Upload and Interprete4Delete return a new, empty Depart whatever the
 * buffer holds.
 */
using System;

using Zaldetor.Scale.Data.Structure;
using CL5KLOG;

namespace Cl5k
{
    public static class DateInfo
    {
        //D45F11 응답
        public static byte[] Make4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            return btData;
        }

        //D45F11 * 전체 내려받기 처리(서버에서 10자리 날짜 데이터를 넘겨 받는다.) 
        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
    
            return btData;
        }

        //(서버에서 날짜 삭제하는 코드는 없음)
        public static byte[] Make4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }
        public static byte[] Make4DeleteOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }


        ///////////////////////////////////////////////////
        // 인터프리트
        ///////////////////////////////////////////////////
        public static Zaldetor.Scale.Data.IData Interprete4Download(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.DateInfo structureDateInfo = new Zaldetor.Scale.Data.Structure.DateInfo();

            // A missing or empty reply counts as a failure. nNo becomes 0 and strName gets the
            // formatted error text, which is "W45F11:E97" because Math.Abs(-97) is 97 and D2 pads
            // it to two digits. nResult is left as passed.
            if (btRecvBuffer == null || nRecvSize == 0)
            {
                structureDateInfo.strName = string.Format("W45F11:E{0:D2}", Math.Abs(-97));
                structureDateInfo.nNo = 0; // no = fail
                return structureDateInfo;
            }
            
            //start position 에서 \n 까지 추출
            string strTemp = "";
            // Each byte from the start position is cast straight to a char, with no code-page
            // decoding. Copying stops at a newline, at nRecvSize or at the end of the array. For
            // example, a reply whose text after the start position is "2401011230\n" gives strTemp
            // "2401011230".
            int nIndex, nStartIndex = RecvHandler.GetStartPosition(btRecvBuffer, nRecvSize);
            for (nIndex = 0; nStartIndex + nIndex < nRecvSize && nStartIndex + nIndex < btRecvBuffer.Length && btRecvBuffer[nStartIndex + nIndex] != (byte)'\n'; nIndex++)
            {
                strTemp += (char)btRecvBuffer[nStartIndex + nIndex];
            }

            // The data position from RecvHandler decides the outcome. If it lies inside the
            // received bytes, an 'E' there marks an error reply and any other byte a good one. In
            // both cases nResult becomes 1, so callers must check nNo. When the position is at or
            // past nRecvSize, neither nNo nor strName is set here and nResult is untouched.
            int nPosition = RecvHandler.GetDataPosition(btRecvBuffer, nRecvSize);
            if (nPosition < nRecvSize)
            {
                if (btRecvBuffer[nPosition] != (int)'E')
                {
                    structureDateInfo.nNo = 1;
                    structureDateInfo.strName = strTemp;
                }
                else
                {
                    structureDateInfo.strName = string.Format("W45F11:E{0:D2}", Math.Abs(-97));
                    structureDateInfo.nNo = 0;
                }

                nResult = 1;

            }

            return structureDateInfo;
        }

        /// <summary>
        /// Returns a Depart rather than a DateInfo, and nResult is not set.
        /// </summary>
        public static Zaldetor.Scale.Data.IData Interprete4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Depart structureDepart = new Zaldetor.Scale.Data.Structure.Depart();
            return structureDepart;
        }

        // 없음
        public static Zaldetor.Scale.Data.IData Interprete4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Depart structureDepart = new Zaldetor.Scale.Data.Structure.Depart();
            return structureDepart;
        }
    }
}
