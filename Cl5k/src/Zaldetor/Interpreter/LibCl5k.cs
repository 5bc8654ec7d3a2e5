/*
 * Turns a request for a scale into a send packet and reads codes out of received packets. The
 * constructors create the builders that are held as instances, using the configured user level.
 * GenerateSendData then reads the device's WorkData and passes the call to the matching builder:
 * either the static MakePacket of a per-data class or one of the instance builders. The static Get
 * methods read fixed two-character fields from a reply and return -1 when the buffer is too short.
 * A WorkData value that is not listed gives a null packet.
 */
using System;
using System.Data;
using System.Text;

using Zaldetor;
using Zaldetor.Scale;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Join;
using Zaldetor.Scale.Data.Structure;

using Cl5k;

namespace Zaldetor.Interpreter
{
    /// <summary>
    /// Apart from the three builders, an instance holds no state. The receive readers are static
    /// and need no instance.
    /// </summary>
    public class LibCl5k
    {
        #region Private Members

        /// <summary>
        /// These builders start null and are set only by the constructors. Which of them exist
        /// depends on the constructor used.
        /// </summary>
        private Cl5k.ScaleConfig     scalecfgGenerator=null;
        private Scanner         scannerGenerator=null;
        private Label           labelGenerator=null;

        #endregion

        #region Public Method

        /// <summary>
        /// Creates all three builders, so every case of GenerateSendData has its builder.
        /// </summary>
        public LibCl5k(LibConfig dataSchema)
        {
            // The argument is replaced by LibConfig.Instance, so the user level comes from that
            // instance whatever is passed in.
            dataSchema = LibConfig.Instance;

            scalecfgGenerator = new Cl5k.ScaleConfig(dataSchema.UserLevel);
            scannerGenerator = new Scanner(dataSchema.UserLevel);
            labelGenerator = new Label(dataSchema.UserLevel);

        }

        /// <summary>
        /// Creates the label builder only when nDataType is LABEL. The other listed types, and any
        /// unlisted one, create nothing, and here the user level comes from the argument itself.
        /// The scanner and scale-config builders stay null after this constructor.
        /// </summary>
        public LibCl5k(LibConfig dataSchema, int nDataType)
        {
            switch (nDataType)
            {
                case (int)E_DATA_SCHEMA.LABEL:
                    labelGenerator = new Label(dataSchema.UserLevel);
                    break;

                case (int)E_DATA_SCHEMA.MATERIAL_ORIGIN:
                    break;

                case (int)E_DATA_SCHEMA.SLAUGHTER:
                    break;

                case (int)E_DATA_SCHEMA.NUTRITION_FACT:
                    break;

                case (int)E_DATA_SCHEMA.CUT_OF_MEAT:
                    break;
            }
        }

        /// <summary>
        /// Send Data를 상황에 맞게 만들어 준다.
        /// </summary>
        /// <param name="nLanguage"></param>
        /// <param name="scaleConnect"></param>
        /// <param name="sendData"></param>
        /// <param name="nResult"></param>
        /// <returns></returns>
        public Byte[] GenerateSendData(int nLanguage, IConnect scaleConnect, IData sendData,  ref int nResult)
        {
            // arrResult stays null for any WorkData not listed below, and nResult is left to the
            // chosen builder.
            Byte[] arrResult = null;

            // The cast throws InvalidCastException when scaleConnect is not a ScaleDevice.
            // WorkData picks the data class here, and the data classes such as Nutrition and
            // ScaleDate then switch on WorkType themselves.
            int nWorkData = ((ScaleDevice)scaleConnect).WorkData;

            switch (nWorkData)
            {
                // The case labels name the kind of data being sent, and each static MakePacket
                // receives the same four arguments.
                case (int)E_DATA_SCHEMA.LABEL_NO:
                    arrResult = Cl5k.Plu.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.IMAGE_NAME:
                    arrResult = Cl5k.PluImageName.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.DEPARTMENT:
                    arrResult = Cl5k.Depart.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.BARCODE:
                    arrResult = Cl5k.Barcode.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.SYMBOL:
                    arrResult = Cl5k.Symbol.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.GROUP:
                    arrResult = Cl5k.Group.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.TARE:
                    arrResult = Cl5k.Tare.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.TAX:
                    arrResult = Cl5k.Tax.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.DISCOUNT:
                    arrResult = Cl5k.Discount.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.DISCOUNT_KEY:
                    arrResult = Cl5k.DiscountKey.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.NUTRITION:
                    arrResult = Cl5k.Nutrition.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.NUTRITION_EU:
                    arrResult = Cl5k.NutritionEU.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.INGREDIENT:
                    arrResult = Cl5k.Ingredient.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.NATION:
                    arrResult = Cl5k.Nation.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.CURRENCY:
                    arrResult = Cl5k.Currency.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.PICTURE:
                    arrResult = Cl5k.Picture.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                // Cases are matched by enum value, and several class names differ from their enum
                // names, such as MARTYRDOM going to Slaught and PERSON going to Clerk. A new case
                // should be checked against the enum, not the class name.
                case (int)E_DATA_SCHEMA.MARTYRDOM:
                    arrResult = Cl5k.Slaught.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.CUT:
                    arrResult = Cl5k.Cutting.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.RECORD_MANAGEMENT:
                    arrResult = Cl5k.Traceability.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.ORIGIN:
                    arrResult = Cl5k.Origin.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.KR_TRACEABILITY:
                    arrResult = Cl5k.KrTraceability.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.KR_TRACE_SLAUGHT:
                    arrResult = Cl5k.KTraceSlaught.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;										

                case (int)E_DATA_SCHEMA.KR_TRACE_USE:
                    arrResult = Cl5k.KTraceUse.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.KR_TRACE_PART:
                    arrResult = Cl5k.KTracePart.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;										

                case (int)E_DATA_SCHEMA.KR_TRACE_HARMFUL:
                    arrResult = Cl5k.KTraceHarmful.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;							

                case (int)E_DATA_SCHEMA.KR_TRACE_GRADE:
                    arrResult = Cl5k.KTraceGrade.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;							

                case (int)E_DATA_SCHEMA.STORE_NO:
                    arrResult = Cl5k.Store.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.SHOPPER:
                    arrResult = Cl5k.Customer.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.HALF_BARCODE:
                    arrResult = Cl5k.SaleMsg.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.CUSTOM_MSG9:
                    arrResult = Cl5k.ScrollMsg.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.PERSON:
                    arrResult = Cl5k.Clerk.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.KEY:
                    arrResult = Cl5k.Key.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                // SCANNER and LABEL_SETUP are the only cases that use instance builders, so they
                // need a constructor that created them. The first constructor creates both; the
                // second creates only the label builder, and only for LABEL.
                case (int)E_DATA_SCHEMA.SCANNER:
                    arrResult = scannerGenerator.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                // All seven setup kinds are built by Key.MakePacket, the same builder the KEY case
                // uses.
                case (int)E_DATA_SCHEMA.PLU_SETUP:
                case (int)E_DATA_SCHEMA.SYSTEM_SETUP:
                case (int)E_DATA_SCHEMA.SCALE_SETUP:
                case (int)E_DATA_SCHEMA.LCD_SETUP:
                case (int)E_DATA_SCHEMA.NETWORK_SETUP:
                case (int)E_DATA_SCHEMA.DECLARATION_SETUP:
                case (int)E_DATA_SCHEMA.PRINTER_SETUP:
                    arrResult = Cl5k.Key.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                // All nine sales-total kinds go to Report.MakePacket.
                case (int)E_DATA_SCHEMA.SALETOTAL:
                case (int)E_DATA_SCHEMA.DEPTSALETOTAL:
                case (int)E_DATA_SCHEMA.ITEMSALETOTAL:
                case (int)E_DATA_SCHEMA.TAXSALETOTAL:
                case (int)E_DATA_SCHEMA.PERSONSALETOTAL:
                case (int)E_DATA_SCHEMA.GROUPSALETOTAL:
                case (int)E_DATA_SCHEMA.QTYSALETOTAL:
                case (int)E_DATA_SCHEMA.HOURSALETOTAL:
                case (int)E_DATA_SCHEMA.PLUSALETOTAL:
                    arrResult = Cl5k.Report.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.VER_SERIAL:
                    arrResult = Cl5k.VersionInfo.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.FUNCTION:
                    arrResult = Cl5k.Parameter.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.SYSTEM_RESTART:
                    arrResult = Cl5k.RebootScale.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                case (int)E_DATA_SCHEMA.CATEGORY_NAME:
                    arrResult = Cl5k.CategoryName.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;


                case (int)E_DATA_SCHEMA.LABEL_SETUP:
                    arrResult = this.labelGenerator.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;								

                // ScaleDate.MakePacket then switches on WorkType between upload, single delete and
                // work type 5001.
                case (int)E_DATA_SCHEMA.SCALEDATE:
                    arrResult = Cl5k.ScaleDate.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;								

                case (int)E_DATA_SCHEMA.DELETE_ONE:
                    arrResult = Cl5k.LabelDeletion.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            // The packet is returned as the builder made it. It is null when no case matched or
            // when the builder returned null.
            return arrResult;
        }
        #endregion

        #region Receive Packet's Logic

        /// <summary>
        /// 수신 패킷에서 명령 코드를 추출하는 메소드
        /// </summary>
        /// <param name="bArrData"></param>
        /// <returns></returns>
        public static int GetCommand(Byte[] bArrData)
        {
            // -1 is returned for a null buffer or one shorter than 4 bytes. The check asks for 4
            // bytes, while the read uses indexes 1 and 2.
            int nCommand = -1;

            if (bArrData != null && bArrData.Length >= 4)
            {
                // Bytes 1 and 2 are decoded with Encoding.Default and given to StringConvertTo
                // with -1. For a reply starting "R05", the text converted is "05".
                nCommand = Encoding.Default.GetString(bArrData, 1, 2).StringConvertTo<int>(-1);
            }

            return nCommand;
        }

        /// <summary>
        /// 수신 패킷에서 에러 코드를 추출하는 메소드
        /// </summary>
        /// <param name="bArrData"></param>
        /// <returns></returns>
        public static int GetErrorCode(Byte[] bArrData)
        {
            // -1 means no error field: the buffer is null, is shorter than 7 bytes, or lacks the
            // marker.
            int nErrorCode = -1;

            // The read goes up to index 6, so the reply needs 7 bytes.
            if (bArrData != null && bArrData.Length >= 7)
            {
                // 0x3A and 0x45 are the ASCII codes of ':' and 'E', so the marker is ":E" at
                // indexes 3 and 4. In "W12:E07" the text "07" at indexes 5 and 6 is converted.
                if (bArrData[3] == 0x3A && bArrData[4] == 0x45)
                {
                    // Here 99 is passed to StringConvertTo, not the -1 that the other readers
                    // pass.
                    nErrorCode = Encoding.Default.GetString(bArrData, 5, 2).StringConvertTo<int>(99);
                }
            }

            return nErrorCode;
        }

        public static int GetSubCommand(Byte[] bArrData)
        {
            // The sub-command is the two characters at indexes 4 and 5, so 6 bytes are required;
            // otherwise -1 is returned.
            int nSubCommand = -1;

            if (bArrData != null && bArrData.Length >= 6)
            {
                // In a reply such as "R05:12", the text "12" is converted, with -1 passed along as
                // in GetCommand.
                nSubCommand = Encoding.Default.GetString(bArrData, 4, 2).StringConvertTo<int>(-1);
            }

            return nSubCommand;
        }
        #endregion Receive Packet's Logic
    }
}
