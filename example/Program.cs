// Uses the library as a program that talks to a scale would: it builds packets, reads a sale the
// scale sent and answers it, printing the bytes instead of sending them.
using System;
using System.IO;
using System.Linq;
using System.Text;

using DBUpdateManager;
using Zaldetor;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data;
using Zaldetor.Scale.Data.Structure;

const int nLanguage = 949;
const int nMax = 4;

LibCl5k lib = new LibCl5k(LibConfig.Instance);
ScaleDevice scale = new ScaleDevice(1, 7200);

Send(1, "nation write", 1000, E_DATA_SCHEMA.NATION, new Nation { nNo = 2, strName = "Korea" });
Send(2, "PLU delete", 5000, E_DATA_SCHEMA.LABEL_NO, new Plu { nDepart = 5, nPLU = 1234 });
Send(3, "PLU delete, department 0", 5000, E_DATA_SCHEMA.LABEL_NO, new Plu { nDepart = 0, nPLU = 1234 });

// A protocol-03 sale as the scale sends it: tagged header, 56-byte record, BCC over all after ':'.
MemoryStream record = new MemoryStream();
BinaryWriter writer = new BinaryWriter(record);
writer.Write(new byte[] { 1, 10, 1, 0, 1, 1 });         // type, scale id, serial, status, PLU type, department
writer.Write(1234u);                                     // PLU
writer.Write(new byte[] { 1, 0 });                       // group, clerk
writer.Write(0u);                                        // PLU code
writer.Write(1500u);                                     // weight
writer.Write((ushort)1);                                 // quantity
writer.Write((ushort)0);                                 // pieces
writer.Write(2000u);                                     // unit price
writer.Write(3000u);                                     // total
writer.Write(new byte[56 - 32]);                         // discount, weight unit, counter, tax, ticket, status
byte[] body = Encoding.ASCII.GetBytes("^=0A.*=01.$=0.&=7F000001.@=0BB9.?=0.C=00.T=0001.").Concat(record.ToArray()).ToArray();
byte[] sale = Encoding.ASCII.GetBytes(string.Format("i00F070,03L{0:X3}:", body.Length)).Concat(body)
    .Append(body.Aggregate((byte)0, (bcc, b) => (byte)(bcc ^ b))).ToArray();

LibCl5kServer server = new LibCl5kServer();
IData data = server.InterpreteRecvData(sale, out int nReturn);
if (data is TransactionRecordV01 sold)
{
    Console.WriteLine("sale: PLU {0}, weight {1}, unit price {2}, total {3}", sold.nPLU, sold.nWeight, sold.nUnitPrice, sold.nVolume);
    Print("answer", server.GenerateSendData(ref data, out nReturn));
    Report(new StateInfo(StateInfo.ProcessState.Information, "sale read and answered", 4, nMax));
}
else
{
    Report(new StateInfo(StateInfo.ProcessState.Error, "the sale packet was not read", 4, nMax));
}

Report(new StateInfo(StateInfo.ProcessState.Complete, "done", nMax, nMax));

void Send(int nStep, string strWhat, int nWorkType, E_DATA_SCHEMA eKind, IData record)
{
    int nResult = 0;
    scale.WorkType = nWorkType;
    scale.WorkData = (int)eKind;
    byte[] packet = lib.GenerateSendData(nLanguage, scale, record, ref nResult);

    if (packet == null)
    {
        Report(new StateInfo(StateInfo.ProcessState.Error, string.Format("{0}: no packet, result {1}", strWhat, nResult), nStep, nMax));
        return;
    }

    Print(strWhat, packet);
    Report(new StateInfo(StateInfo.ProcessState.Information, strWhat, nStep, nMax));
}

static void Print(string strWhat, byte[] packet)
{
    Console.WriteLine("{0}: {1}", strWhat, BitConverter.ToString(packet).Replace("-", " "));
    Console.WriteLine("{0}: {1}", new string(' ', strWhat.Length), new string(packet.Select(b => b >= 0x20 && b < 0x7F ? (char)b : '.').ToArray()));
}

static void Report(StateInfo state)
{
    Console.WriteLine("[{0}] {1} ({2}/{3})", state.State, state.Message, state.Current, state.Max);
}
