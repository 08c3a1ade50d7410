/*
 * Character master record as used at runtime, built by the implicit conversion from
 * JsonEntity.Character without its id.
 */
using System.Collections.Generic;


namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            /// <summary>
            /// DebugUIController reads favorite_food_ids for the served foods and
            /// ending_flag_character_id as prerequisite characters. ng_character_ids is filled from
            /// the JSON field ng_chara_ids.
            /// </summary>
            public class Character
            {
                // キャラの名前
                public string name;

                // キャラの紹介文
                public string profile;

                // 登場時の一言
                public string appear_text;

                // キャラとの会話時の一言(相談に行く前も同)
                public string check_text;

                // 店主とのセリフがない場合 nullが代入される
                public string advise_text;

                // 店主とのセリフがない場合 nullが代入される
                public string advise_oyaji_text;

                // 好物のおでんのID
                public List<int> favorite_food_ids;

                // NGキャラのID
                public List<int> ng_character_ids;

                // 条件解放が必要な偏食キャラID
                public List<int> ending_flag_character_id;

                // リストに表示する順番
                public int list_order_no;

                // 個別エンディングID
                public int ending_id;

                // 相談前の愚痴が解禁されたときに表示するか
                public bool advise_revisit_flag;

            }
        }
    }
}
