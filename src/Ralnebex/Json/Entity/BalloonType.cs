namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            /// <summary>
            /// Balloon look; the value is the data's balloon_type and the number in the balloon
            /// sprite names (balloon01, textindex01).
            /// </summary>
            public enum BalloonType
            {
                HOME = 1,
                IMPORTANT = 2,
            }
        }
    }
}
