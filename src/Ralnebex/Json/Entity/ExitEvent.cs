/*
 * Exit event line used at runtime; the conversion from JsonEntity.ExitEvent leaves id at 0.
 */
namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            public class ExitEvent
            {
                public int id;
                public int feel_lv;
                public TalkType talk_type;
                public string talk;

            }
        }
    }
}
