/*
 * Ending texts, music and main_end as converted from JsonEntity.Ending, with bgm_id already an
 * EndingBGM.
 */
namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            public class Ending
            {
                public string text_1;
                public string text_2;
                public EndingBGM bgm_id;
                public int main_end; //CGが繋がっているか
            }
        }
    }
}
