/// <summary>
/// Collects named constants in nested classes: sound names, event name strings, round status codes
/// and phase durations; being const, their values are built into each caller at compile time.
/// </summary>
public class GConstant
{

    public class Sound
    {
        public const string OUT = "out";
        public const string FOLD = "fold";
        public const string START = "start";
        public const string Error = "error";

        /// <summary>
        /// The PK names reuse the strings of FOLD, OUT and Error, so both sets play the same
        /// sounds.
        /// </summary>
        public const string PK_PASS = "fold";
        public const string PK_OUT = "out";
        public const string PK_ERROR = "error";
    }

    public class EVT
    {
        public const string P9_START = "EVT_P9_START";
        public const string P9_ENTER = "EVT_P9_ENTER";

        public const string PK_START = "EVT_PK_START";
        public const string PK_ENTER = "EVT_PK_ENTER";

        public const string P5_ENTER = "EVT_P5_ENTER";

        public const string PG_START = "EVT_PG_START";
        public const string PG_ENTER = "EVT_PG_ENTER";
        public const string PG_HLEP = "EVT_PG_HELP";
    }

    public class PGStatus
    {
        public const int WILL_START = 0; //新的一局将要进行
        public const int STARTED = 1;    //小宝开始
        public const int OPENED = 2;     //小宝翻开
        public const int RESULT = 3;     //公布开奖结果
    }

    /// <summary>
    /// Durations for each round phase.
    /// </summary>
    public class Time
    {
        public const float SEND_CARD = 2;
        public const float OPEN_CARD = 2;
        public const float SHOW_RESULT = 3;
    }
}
