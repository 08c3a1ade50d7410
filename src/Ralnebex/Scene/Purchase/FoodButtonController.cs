/*
 * Button for one food on the purchase screen: it shows that food's selected or unselected sprite
 * and reports the stored id through onClick when tapped.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

namespace Ralnebex.Scene.Purchase{
    [RequireComponent (typeof(Button))]
    [RequireComponent (typeof(Image))]
    public class FoodButtonController: MonoBehaviour{
        Button _button;
        Image _foodImage;
        int _odenId;
        /// <summary>
        /// Must be assigned before the first tap; FoodsContainerController sets it on every button
        /// it tracks.
        /// </summary>
        public UnityAction<int> onClick;

        void Awake(){
            _button = GetComponent<Button>();
            _foodImage = GetComponent<Image>();
            _button.onClick.AddListener(OnClickHandler);
        }

        public void SetOdenId(int odenId){
            _odenId = odenId;
            SetFoodUnselected();
            _button.interactable = true;
        }

        public void SetFoodSelected(){
            _foodImage.sprite = Utility.GetButtonSprite(_odenId, true);
            // Resizes the Image to the new sprite's own pixel size.
            _foodImage.SetNativeSize();
        }

        public void SetFoodUnselected(){
            _foodImage.sprite = Utility.GetButtonSprite(_odenId, false);
            _foodImage.SetNativeSize();
        }
        
        void OnClickHandler(){
            onClick.Invoke(_odenId);
        }
    }
}
