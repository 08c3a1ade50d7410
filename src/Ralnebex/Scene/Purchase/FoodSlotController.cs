/*
 * Slot image for one food: SetOden activates the object with that food's slot sprite, and
 * UnsetOden clears the sprite and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Purchase{
    [RequireComponent (typeof(Image))]
    public class FoodSlotController: MonoBehaviour{
        Image _image;

        void Awake(){
            _image = GetComponent<Image>();
        }

        public void UnsetOden(){
            // Slots already hidden are left alone.
            if(gameObject.activeSelf){
                _image.sprite = null;
                gameObject.SetActive(false);
            }
        }
        public void SetOden(int id){
            gameObject.SetActive(true);
            _image.sprite = Utility.GetSlotSprite(id);
        }
    }
}
