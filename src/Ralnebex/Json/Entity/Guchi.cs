/*
 * Guchi master record used at runtime, with the four JSON pop flags gathered into pop_flag by
 * level.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            public class Guchi
            {
                public string balloon_text;
                public string guchi_title;
                public BalloonType balloon_type;
                public GameDef.GuchiType guchi_type;
                public bool diary_flag;
                public string guchi_detail;
                public string diary_comment;
                public int need_guchi_id;
                public int pop_character_id;
                public Dictionary<PopLevel, bool> pop_flag;

                /// <summary>
                /// Keeps the levels whose flag is true and returns the greatest by underlying
                /// value: with LV1 and LV3 true it gives LV3. With no true flag, Max on the empty
                /// sequence throws InvalidOperationException.
                /// </summary>
                public PopLevel GetMaxPopLevel()
                {
                    return this.pop_flag.Where(p => p.Value).Select(p => p.Key).Max();
                }
            }
        }
    }
}
