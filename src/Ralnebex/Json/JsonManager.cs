/*
 * Loads the TextAsset at Resources path data once, parses it with JsonUtility into a
 * JsonEntity.Struct, and exposes each array as a dictionary keyed by id. Guchies and ExitEvents
 * have two levels: the outer id maps to an inner dictionary built from that entry's own array,
 * keyed by inner id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ralnebex.SaveData;

namespace Ralnebex.Json
{
    // ゲーム中に使うシングルトン
    public class JsonManager : SingletonMonoBehaviour<JsonManager>
    {
        const string JSON_PATH = "data";

        // キャラクター一覧データ
        public Dictionary<int, Entity.Character> Characters { get; private set; }

        // エンディング一覧データ
        public Dictionary<int, Entity.Ending> Endings { get; private set; }

        // 食料品一覧データ
        public Dictionary<int, Entity.Food> Foods { get; private set; }

        // イベントごとの口ぐせ一覧
        public Dictionary<int, Dictionary<int, Entity.Guchi>> Guchies { get; private set; }

        // システム用
        public Dictionary<int, Dictionary<int, Entity.ExitEvent>> ExitEvents { get; private set; }

        // ID系の文字列
        public Dictionary<string, string> Ids { get; private set; }

        // ポップアップメッセージ
        public Dictionary<int, string> Notifications { get; private set; }

        // システム系メッセージ
        public Dictionary<string, string> System { get; private set; }

        /// <summary>
        /// Loading in Awake fills the dictionaries before Start runs on the other objects in the
        /// scene.
        /// </summary>
        protected override void Awake()
        {
            LoadJson();
        }

        private void LoadJson()
        {
            // If the resource is missing, txt is null and reading txt.text throws
            // NullReferenceException.
            var txt           = Resources.Load(JSON_PATH) as TextAsset;
            var struct_entity = JsonUtility.FromJson<JsonEntity.Struct>(txt.text);

            // ToDictionary throws ArgumentException on a repeated id, so ids must be unique within
            // each array and within each inner array.
            Characters  = struct_entity.character.ToDictionary(e => e.id, e => (Entity.Character)e);
            Endings     = struct_entity.ending.ToDictionary(e => e.id, e => (Entity.Ending)e);
            Foods       = struct_entity.food.ToDictionary(e => e.id, e => (Entity.Food)e);
            Guchies     = struct_entity.guchi.ToDictionary(e => e.id, e => { return e.guchi.ToDictionary(g => g.id, g => (Entity.Guchi)g); });
            ExitEvents  = struct_entity.exit_event.ToDictionary(e => e.id, e => { return e.exit_event.ToDictionary(g => g.id, g => (Entity.ExitEvent)g); });
            Ids         = struct_entity.id.ToDictionary(e => e.id, e => e.value);
            Notifications = struct_entity.notification.ToDictionary(e => e.id, e => e.message);
            System      = struct_entity.system.ToDictionary(e => e.id, e => e.message);

        }
    }
}
