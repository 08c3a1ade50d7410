/*
 * Purchase screen where the player picks foods to serve and pays for them. Taps from the food
 * buttons toggle ids in _selectedFoodIds together with the button sprites, and Update shows the
 * current money and the selection's total each frame. A purchase deducts the money and stores the
 * selection as the served foods. Closing by back key, back button or purchase signals a fade-out
 * to the tab child and slides the title out; its OnSlideOut event then disables the tab child and
 * destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using Ralnebex.Json;
using UnityEngine.UI;

namespace Ralnebex.Scene.Purchase
{

    public class PurchaseUIController : MonoBehaviour
    {
        [SerializeField]
        DigitsContainerController currentMoney;
        [SerializeField]
        DigitsContainerController neededMoney;
        [SerializeField]
        TitlebarSlider titleSlider;
        [SerializeField]
        FoodsContainerController foodsContainer;
        [SerializeField]
        GameObject layer1;
        TabCanvasChild tabCanvasChild;

        List<int> _selectedFoodIds = new List<int>();

        /// <summary>
        /// Sums cost_price of the Foods entries indexed by each selected id, recomputed on every
        /// read.
        /// </summary>
        int SelectedFoodsPrice
        {
            get
            {
                var foods = JsonManager.Instance.Foods;
                int price = 0;
                foreach (int foodId in _selectedFoodIds)
                {
                    price += foods[foodId].cost_price;
                }
                return price;
            }
        }

        // Use this for initialization
        void Start()
        {
            tabCanvasChild = gameObject.GetComponent<TabCanvasChild>();
            foodsContainer.SetOnClickListener(OnClickProduct);
            foodsContainer.SetInvisible(false);
            titleSlider.SlideIn();
            titleSlider.OnSlideOut.AddListener(OnCompleteHandler);
            // Foods served earlier start out selected, which fills _selectedFoodIds before any
            // tap.
            foreach (int id in SaveManager.Instance.ServedFoodIds)
            {
                SelectFood(id);
            }
        }

        // Update is called once per frame
        void Update()
        {
            currentMoney.SetNumber(SaveManager.Instance.Money);
            neededMoney.SetNumber(SelectedFoodsPrice);

            if(Ralnebex.Utility.IsDownBackKey()){
                OnClickBackBtn();
            }
        }

        void SelectFood(int foodId)
        {
            if (!_selectedFoodIds.Contains(foodId))
            {
                foodsContainer.SelectFoodAt(foodId);
                _selectedFoodIds.Add(foodId);
            }
        }

        void UnSelectFood(int foodId)
        {
            if (_selectedFoodIds.Contains(foodId))
            {
                foodsContainer.UnselectFoodAt(foodId);
                _selectedFoodIds.Remove(foodId);
            }
        }

        public void OnClickProduct(int foodId)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);

            if (_selectedFoodIds.Contains(foodId))
            {
                UnSelectFood(foodId);
            }
            else
            {
                SelectFood(foodId);
            }
        }

        bool PurchaseProduct()
        {
            var mgr = SaveManager.Instance;
            // Fails with nothing selected or too little money: 500 money against 120 + 80 = 200
            // succeeds and leaves 300.
            if (mgr.Money < SelectedFoodsPrice || _selectedFoodIds.Count == 0)
            {
                return false;
            }

            mgr.Money -= SelectedFoodsPrice;
            GameManager.UpdateMoneyText();
            // A successful purchase also resets the guest counter and refills the served-food time
            // to GameDef.ODEN_MAX.
            mgr.GuestApperCountup = 0.0f;
            mgr.ServedFoodsAvailableTime = GameDef.ODEN_MAX;
            mgr.ServedFoodIds = _selectedFoodIds;
            return true;

        }

        public void OnClickBackBtn()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Back);
            RemoveCanvas();
        }

        public void OnClickProductPurchaseButton()
        {

            if (PurchaseProduct())
            {
                SoundManager.Instance.PlaySE(SoundManager.SE.Select);
                RemoveCanvas();

                // The interstitial ad is shown only after a successful purchase, once the close
                // has begun.
                SingletonMonoBehaviour<GoogleAdsMob>.Instance.ShowInterstitial();
            }
            else
            {
                SoundManager.Instance.PlaySE(SoundManager.SE.Error);
            }
        }

        void RemoveCanvas()
        {
            tabCanvasChild.OnFadeout();
            layer1.SetActive(false);
            titleSlider.SlideOut();
        }

        /// <summary>
        /// Runs when the title slide-out ends, so the object outlives the fade and slide
        /// animations; OnDisable tells the tab switcher to hide its background canvas.
        /// </summary>
        void OnCompleteHandler()
        {
            tabCanvasChild.OnDisable();
            Destroy(gameObject);
        }
    }
}
