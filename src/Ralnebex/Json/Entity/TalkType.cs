namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            /// <summary>
            /// Who speaks an exit event page; the value is the data's talk_type.
            /// </summary>
            public enum TalkType
            {
                Guest = 1,
                Oyaji = 2,
            }
        }
    }
}
