/*
 * JSON guchi rows grouped under a header id, and the conversion of each row into the runtime
 * Entity.Guchi. The conversion parses the numeric balloon_type and guchi_type into their enums. It
 * also folds the four pop_lvN_flag booleans into a pop_flag dictionary keyed LV1 to LV4, which
 * Entity.Guchi.GetMaxPopLevel reads.
 */
using System.Collections.Generic;

using System;
using Ralnebex.Json;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class GuchiHeader
            {
                public int id;
                public List<Guchi> guchi;
            }
            [Serializable]
            public class Guchi
            {
                public int id;
                public string balloon_text;
                public string guchi_title;

                public int balloon_type;
                public int guchi_type;
                /// <summary>
                /// DebugDBDAO stores isReadOnDiary as the inverse of this flag.
                /// </summary>
                public bool diary_flag;
                public string guchi_detail;
                public string diary_comment;
                public bool pop_lv1_flag;
                public bool pop_lv2_flag;
                public bool pop_lv3_flag;
                public bool pop_lv4_flag;

                public int need_guchi_id;
                /// <summary>
                /// DebugDBDAO treats -1 as no character. On the owner's last guchi, any other id
                /// that differs from the owner is deleted and re-added as finished.
                /// </summary>
                public int pop_character_id;

                public static implicit operator Json.Entity.Guchi(Guchi g)
                {
                    // Enum.Parse on the decimal string maps guchi_type 1 to "1" and then NORMAL. A
                    // number with no named member still parses to that raw value.
                    return new Json.Entity.Guchi
                    {
                        balloon_text = g.balloon_text,
                        guchi_title = g.guchi_title,
                        balloon_type = (Json.Entity.BalloonType)Enum.Parse(typeof(Entity.BalloonType)
                            , g.balloon_type.ToString()),
                        guchi_type = (GameDef.GuchiType)Enum.Parse(typeof(GameDef.GuchiType)
                            , g.guchi_type.ToString()),
                        diary_flag = g.diary_flag,
                        guchi_detail = g.guchi_detail,
                        diary_comment = g.diary_comment,
                        need_guchi_id = g.need_guchi_id,
                        pop_character_id = g.pop_character_id,
                        pop_flag = new Dictionary<Json.Entity.PopLevel, bool>
                        {
                            {Json.Entity.PopLevel.LV1, g.pop_lv1_flag},
                            {Json.Entity.PopLevel.LV2, g.pop_lv2_flag},
                            {Json.Entity.PopLevel.LV3, g.pop_lv3_flag},
                            {Json.Entity.PopLevel.LV4, g.pop_lv4_flag},
                        },
                    };
                }
            }
        }
    }
}
