/*
 * Raw character row as deserialized from the JSON master data, with an implicit conversion to the
 * runtime Entity.Character. The conversion copies every field except id, which the runtime type
 * lacks, and maps ng_chara_ids to ng_character_ids.
 */
using System.Collections.Generic;
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class Character
            {
                /// <summary>
                /// Identifies the row in the JSON data; it is not carried into Entity.Character.
                /// </summary>
                public int id;
                public string name;
                public string profile;
                public string appear_text;
                public string check_text;
                public string advise_text;              // 店主とのセリフがない場合 nullが代入される
                public string advise_oyaji_text;        // 店主とのセリフがない場合 nullが代入される
                public List<int> favorite_food_ids;     // 好物のおでんのID
                public List<int> ng_chara_ids;           // NGキャラのID
                public List<int> ending_flag_character_id;  // 条件解放が必要な偏食キャラID
                public int list_order_no;               // リストに表示する順番
                public int ending_id;                   // 個別エンディングID
                public bool advise_revisit_flag;        // 相談前の愚痴が解禁されたときに表示するか

                /// <summary>
                /// ImplicitにJson.Entity.CharacterへキャストするFunc
                /// </summary>
                /// <param name="c"></param>
                public static implicit operator Entity.Character(Character c)
                {
                    // Lists are assigned by reference, so both objects share the same favorite
                    // food, NG and prerequisite lists. A null source throws NullReferenceException
                    // as soon as its fields are read.
                    return new Entity.Character
                    {
                        name = c.name,
                        profile = c.profile,
                        appear_text = c.appear_text,
                        check_text = c.check_text,
                        advise_text = c.advise_text,
                        advise_oyaji_text = c.advise_oyaji_text,
                        favorite_food_ids = c.favorite_food_ids,
                        ng_character_ids = c.ng_chara_ids,
                        ending_flag_character_id = c.ending_flag_character_id,
                        list_order_no = c.list_order_no,
                        ending_id = c.ending_id,
                        advise_revisit_flag = c.advise_revisit_flag,
                    };
                }
            }
        }
    }
}
