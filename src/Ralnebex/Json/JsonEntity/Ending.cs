/*
 * JSON ending row and its implicit conversion to Entity.Ending, which drops id and turns the
 * numeric bgm_id into EndingBGM.
 */
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class Ending
            {
                public int id;
                public string text_1;
                public string text_2;
                public int main_end;
                public int bgm_id;

                public static implicit operator Entity.Ending(Ending c)
                {
                    // bgm_id passes through its decimal string and Enum.Parse, so 2 becomes "2"
                    // and then (EndingBGM)2. A numeric string parses even when no member has that
                    // value.
                    return new Entity.Ending
                    {
                        text_1 = c.text_1,
                        text_2 = c.text_2,
                        main_end = c.main_end,
                        bgm_id = (Ralnebex.Json.Entity.EndingBGM) Enum.Parse(
                            typeof(Ralnebex.Json.Entity.EndingBGM), c.bgm_id.ToString()
                        ),
                    };
                }
            }
        }
    }
}
