/*
 * A singleton mailbox that passes one object to a named scene. SetIntent stores the object and
 * overwrites any earlier one. GetIntent hands it out once and removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralnebex {
    public class IntentManager : SingletonMonoBehaviour<IntentManager> {

        private Dictionary<string, object> _intents;

        protected override void Awake() {

            base.Awake();
            _intents = new Dictionary<string, object>();
        }

        public void SetIntent(string targetScene, object intent) {
            _intents[targetScene] = intent;
        }

        public object GetIntent(string targetScene) {

            object ret = null;

            if (_intents.ContainsKey(targetScene)) {
                ret = _intents[targetScene];
            }

            // The entry is removed whether or not the key existed. A second read, or a read for an
            // unknown scene, returns null.
            _intents.Remove(targetScene);

            return ret;
        }
    }
}
