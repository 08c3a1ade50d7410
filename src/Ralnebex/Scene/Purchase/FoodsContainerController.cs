/*
 * Builds the scrollable food grid in Awake and gives other code id-based access to its buttons. A
 * new grid page is instantiated every gridButtonLimit foods, and each released food's button is
 * configured and stored under its zero-based index, so ids passed in are shifted down by one.
 * SetOnClickListener hands one callback to every stored button, and SetInvisible hides or restores
 * the whole panel.
 */
using UnityEngine;
using Ralnebex.SaveData;
using Ralnebex.Json;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

namespace Ralnebex.Scene.Purchase{
	[RequireComponent (typeof(ScrollRect))]
	[RequireComponent (typeof(CanvasGroup))]
	public class FoodsContainerController: MonoBehaviour{
		[SerializeField]
		GameObject foodsGridPrefab;
		[SerializeField]
		int gridButtonLimit;

		[SerializeField]
		GameObject foodButtonPrefab;

		ScrollRectSnap _scroll;
		CanvasGroup _canvasGroup;

		/// <summary>
		/// Keyed by food index (id minus one); unreleased foods get a button object but no entry,
		/// so selecting them does nothing.
		/// </summary>
		Dictionary<int, FoodButtonController> buttonMatrix;

		void Awake(){
			_scroll = GetComponent<ScrollRectSnap>();
			buttonMatrix = new Dictionary<int, FoodButtonController>();
			_canvasGroup = GetComponent<CanvasGroup>();
			SetupScrollrect();
		}

		public void SetOnClickListener(UnityAction<int> action){
			StartCoroutine(SetButtonsCallback(action));
		}

		IEnumerator SetButtonsCallback(UnityAction<int> action){
			// The callback is assigned after the current frame ends rather than at once.
			yield return new WaitForEndOfFrame();
			foreach(var pair in buttonMatrix){
				pair.Value.onClick = action;
			}
		}

		public void SelectFoodAt(int foodId){
			if(buttonMatrix.ContainsKey(foodId-1)){
				buttonMatrix[foodId-1].SetFoodSelected();
			}
		}

		public void UnselectFoodAt(int foodId){
			if(buttonMatrix.ContainsKey(foodId-1)){
				buttonMatrix[foodId-1].SetFoodUnselected();
			}
		}

		public void SetInvisible(bool invisibility){
			if(invisibility){
				_canvasGroup.interactable = false;
				_canvasGroup.blocksRaycasts = false;
				_canvasGroup.alpha = 0;
			}else{
				_canvasGroup.interactable = true;
				_canvasGroup.blocksRaycasts = true;
				_canvasGroup.alpha = 1;
			}
		}

		void SetupScrollrect(){
			var jsonMgr = JsonManager.Instance;
			var relIds = SaveManager.Instance.ReleasedFoodIds;
			// One page per grid created: 19 foods with 6 per grid give 4 pages.
			_scroll.HorizontalPages = (int)Mathf.Ceil(jsonMgr.Foods.Count / (float)gridButtonLimit);

			Transform gridTrans = null;
			for(int i = 0; i < jsonMgr.Foods.Count; i++){
				//index ベース にidを作る
				int foodId = i + 1;
				// With 6 per grid, indexes 0, 6, 12 and 18 each start a new grid, and later
				// buttons go into the latest one.
				if(i % gridButtonLimit == 0){
					gridTrans = Instantiate(foodsGridPrefab, _scroll.content, false).transform;
				}
			
				var obj = Instantiate(foodButtonPrefab, gridTrans, false);
				if(relIds.Contains(foodId)){
					var foodButton = obj.GetComponent<FoodButtonController>();
					foodButton.SetOdenId(foodId);
					buttonMatrix[i] = foodButton;
				}
			}
		}

	}
}
