namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            /// <summary>
            /// An ending's music; numbered as SoundManager.BGM, into which it is cast.
            /// </summary>
            public enum EndingBGM
            {
                Main = 0,
                EndingNormal = 1,
                EndingGood = 2,
                EndingBad = 3,
            }
        }
    }
}
