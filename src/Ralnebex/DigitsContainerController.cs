/*
 * Shows a non-negative integer as a row of digit images. SetNumber destroys the old children and
 * creates one prefab per decimal digit under this transform, choosing each sprite by the digit's
 * value. _currentNumber caches the last value shown, so repeating a value does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex {

    public class DigitsContainerController : MonoBehaviour {

        [SerializeField]
        private GameObject digitPrefab = null;

        [SerializeField]
        private Sprite[] numberSprites = null;

        /// <summary>
        /// No caller can pass -1, so the first call always draws, even for 0.
        /// </summary>
        private int _currentNumber = -1;


        public void SetNumber(int number) {

            // ERROR - 負値はサポートしていない.
            if (number < 0) {
                throw new NotSupportedException("Number must be positive.");
            }

            // SKIP - 表示する数値に変化がない場合は処理をスキップ.
            if (_currentNumber == number) {
                return;
            }

            DestroyAllDigits();

            _currentNumber = number;

            // For 305 this walks '3', '0', '5' and creates three children in that order.
            foreach (char c in _currentNumber.ToString()) {

                GameObject go = Instantiate(digitPrefab, transform, false);
                // GetNumericValue gives 0 to 9 for these characters, so numberSprites needs ten
                // entries, indexed by digit.
                int spriteIndex = ((int) Char.GetNumericValue(c));
                go.GetComponent<Image>().sprite = numberSprites[spriteIndex];
            }
        }

        private void DestroyAllDigits() {

            foreach (Transform child in transform) {
                // Destroy takes effect at the end of the frame, so the old digits stay as children
                // next to the new ones until then.
                Destroy(child.gameObject);
            }
        }
    }
}
