using System;
namespace DBUpdateManager
{
    /// <summary>
    /// 処理状態を顕すクラスです。
    /// </summary>
    public class StateInfo
    {
        /// <summary>
        ///  状態
        /// </summary>
        public enum ProcessState
        {
            /// <summary>
            /// 情報
            /// </summary>
            Information,
            
            /// <summary>
            /// エラー
            /// </summary>
            Error,
            
            /// <summary>
            /// 警告
            /// </summary>
            Warning,
            
            /// <summary>
            /// 終了処理
            /// </summary>
            Complete
        }

        /// <summary>
        /// 最大値を取得します。
        /// </summary>
        public int Max { get; private set; }

        /// <summary>
        /// 現在値を取得します。
        /// </summary>
        public int Current { get; private set; }

        /// <summary>
        /// 状態情報を取得します。
        /// </summary>
        public ProcessState State { get; private set; }

        /// <summary>
        /// メッセージを取得します。
        /// </summary>
        public String Message { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="State">状態情報</param>
        /// <param name="Message">メッセージ</param>
        /// <param name="nCurrent">現在値</param>
        /// <param name="nMax">最大値</param>
        public StateInfo(ProcessState State, string Message, int nCurrent = 0, int nMax = 0)
        {
            // The parameters share the property names, so this. is required; without it each
            // parameter would be assigned to itself and the property left at its default.
            this.State = State;
            this.Message = Message;
            // Stored unchecked, so Current may exceed Max. Both default to 0, so a display
            // dividing Current by Max must handle a Max of 0.
            this.Max = nMax;
            this.Current = nCurrent;
        }
    }
}
