/// <summary>
/// Shared game constants and two small helpers covering seats, oden stock, timers, guchi limits and
/// resource paths.
/// </summary>
public class GameDef
{
	// 座席の数
	public const int SEAT_NUM = 3;

	// おでんがなくなるまでの時間
	public const float ODEN_MAX = 10800;

    // おでんストックの最大値(仕入れの限界値)
    public const int ODEN_SIIRE_MAX = 3;

    // 早送りスピード
    public const int FEVER_SPEED = 30;

	/// <summary>
	/// 人が座る座席のposition
	/// </summary>
	public static readonly float[] GUEST_POSITION_X =  { -176, 8.4f, 188.3f };

	// ゲストが現れるインターバル(秒)
	public const float GUEST_APPEAR_INTERVAL = 10;

	// 常連が滞在する時間
	public const float STAY_TIME_MAX = 10800;

    public const int GUCHI_COUNT_MAX = 30;
    public const int GUCHI_FEVER_COUNT_MAX = 50;

    /// <summary>
    /// 座席から離れる処理のID
    /// </summary>
    public static int SEAT_EXIT = -1;

	/// <summary>
	/// JSON guchi_type numbers 0, 1 and 2 parse to LIGHT, NORMAL and IMPORTANT.
	/// </summary>
	public enum GuchiType
	{
		LIGHT = 0,
		NORMAL,
		IMPORTANT,
	}

    /// <summary>
    /// 食材をダメにする時間
    /// </summary>
    public const float SPOIL_TIME = 43200f;

    /// <summary>
    /// 食べ物ダメにする時の逸失利益
    /// </summary>
    public const int SPOIL_PAY = 10;

    public static int NOTIFICATION_ODEN_POD_MIN_SEC = 180;

    /// <summary>
    /// Packs a guest and a guchi into one id: guest 7 with guchi 26 gives 726. Ids stay distinct
    /// only while guchiId is between 0 and 99.
    /// </summary>
    public static int GetExitEvent(int guestId, int guchiId)
    {
        return (guestId * 100) + guchiId;
    }

    public static int FEVER_HISPEED = 200;

    // フィーリングの最大値
    public static int FEEL_MAX_LV = 4;

    public const int ODEN_COUNT_MAX = 18;

    public const int POT_NUM = 8;
    /// <summary>
    /// Format string whose D2 pads each number to two digits, so 3 and 12 give od1_03_12.
    /// </summary>
    public const string POTFOOD_RESOURCE = "Textures/oden/od1_{0:D2}_{1:D2}";
    public static int REVEW_COUNT_MAX = 5;
}
