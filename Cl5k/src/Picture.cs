/*
 * Dispatches picture requests by work type to five builders and provides three readers for
 * replies. Every builder returns null and leaves nResult unchanged. Each reader returns a new,
 * empty Depart whatever the buffer holds, also without setting nResult. MakePacket maps popup
 * download, upload, all-upload and delete, plus work type 5001, each to its own builder.
 */
using Zaldetor.Scale.Data.Structure;

using CL5KLOG;

namespace Cl5k
{
    public static class Picture
    {
        //제품 내려받기 요청(D45F33)
        public static byte[] Make4Download(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }

        //제품사진 업로드 요청(C45F33)
        public static byte[] Make4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            return btData;
        }

        //일괄내려받기처리 = 선행의 명령
        //업로드
        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }

         // 삭제
        public static byte[] Make4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }

        public static byte[] Make4DeleteOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        { 
            byte[] btData = null;
            return btData;
        }//그림 한개


        ///////////////////////////////////////////////////
        // 인터프리트
        ///////////////////////////////////////////////////

        //D45F41 제품내려받기요청
        public static Zaldetor.Scale.Data.IData Interprete4Download(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            // The reply type is Depart, so a caller receives a department structure rather than a
            // picture one.
            Zaldetor.Scale.Data.Structure.Depart structureDepart = new Zaldetor.Scale.Data.Structure.Depart();

            return structureDepart;
        }

        //D45F42 제품사진 업로드
        public static Zaldetor.Scale.Data.IData Interprete4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Depart structureDepart = new Zaldetor.Scale.Data.Structure.Depart();
            return structureDepart;
        }

        //(D45F43제품내려받기요청)
        public static Zaldetor.Scale.Data.IData Interprete4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Depart structureDepart = new Zaldetor.Scale.Data.Structure.Depart();
            return structureDepart;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            // The cast requires a ScaleDevice connection. Any other type throws
            // InvalidCastException, and a null connection also throws.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_DOWNLOAD:
                    btData = Make4Download(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                // The upload and delete cases are paired by scope: POPUP_UPLOAD goes to
                // Make4UploadOne while POPUP_ALLUPLOAD goes to Make4Upload, and POPUP_DELETE goes
                // to Make4DeleteOne while 5001 goes to Make4Delete.
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case Zaldetor.Scale.CommStateHandler.POPUP_ALLUPLOAD:
                    btData = Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case Zaldetor.Scale.CommStateHandler.POPUP_DELETE:
                    btData = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case 5001:
                    btData = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }
}
