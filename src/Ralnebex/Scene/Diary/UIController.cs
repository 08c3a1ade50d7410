/*
 * Builds the diary tab's scrolling list from JSON master data and save data, and handles leaving
 * the tab. Slots are added in a fixed order: one opening entry, then one per ending whose main_end
 * is nonzero, then each guest's diary-flagged guchi entries. Locked slots are bare prefab copies,
 * so every slot keeps its place whether filled or not. Clicking an ending-type slot hands an
 * Intent to the Ending scene, which is loaded additively. Clicking a guchi slot marks it read in
 * save data and opens the detail view. The back key closes the detail view first, then slides the
 * title bar out, and UnloadScene runs when the slide-out finishes.
 */
using System.Collections.Generic;
using Ralnebex.SaveData;
using Ralnebex.Json.Entity;
using Ralnebex.Json;
using Ralnebex.Scene.Ending;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Ralnebex.Scene.Diary
{
    public class UIController : MonoBehaviour
    {
        [SerializeField]
        public GameObject layer1;
        [SerializeField]
        public GameObject contentObject;
        [SerializeField]
        GameObject diaryNodePrefab;
        [SerializeField]
        public GameObject detailView;
        [SerializeField]
        GameObject background;
        [SerializeField]
        GameObject DetailView;
        [SerializeField]
        TitlebarSlider titleSlider;
        /// <summary>
        /// Taken from this same GameObject in Start; onClickBackBtn and UnloadScene both depend on
        /// it being set.
        /// </summary>
        TabCanvasChild tabCanvasChild;

        void Start()
        {
            tabCanvasChild = gameObject.GetComponent<TabCanvasChild>();
            titleSlider.SlideIn();

            InitializeScrollViewContents();
        }

        void Update()
        {
            // Every loaded scene is checked by name each frame. While the additive Ending scene is
            // open, its own controller reacts to the back key, so this controller ignores it and
            // one press is not handled twice.
            var isEndingSceneOpen = false;
            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name == "Ending")
                {
                    isEndingSceneOpen = true;
                    break;
                }
            }

            if (!isEndingSceneOpen)
            {
                if (Ralnebex.Utility.IsDownBackKey())
                {
                    // An open detail view takes priority: the first press hides it at once with no
                    // fade, unlike StartFeedOut, and only a later press leaves the tab.
                    if (detailView.activeSelf)
                    {
                        RemoveDetailView();
                    }
                    else
                    {
                        onClickBackBtn();
                    }
                }
            }
        }

        void InitializeScrollViewContents()
        {
            var jsonMgr = SingletonMonoBehaviour<JsonManager>.Instance;
            var saveMgr = SingletonMonoBehaviour<SaveManager>.Instance;
            // Advanced once for every slot, filled or blank, so it follows the slot's position in
            // the list.
            var nodeId = 0;

            // HOMEページの要素を追加
            AddScrollViewContent(nodeId++, Utility.GetGuestIcon(Utility.GetOyajiId()),
                Utility.GetBalloonSprite(BalloonType.HOME), jsonMgr.System["OYAJI_TAB_OP_TEXT"], false, nodeObj =>
                {
                    // The completion callback restores the main BGM and the banner after the
                    // Ending scene returns.
                    var intentBuilder = new IntentBuilder();
                    var intent =
                        intentBuilder.SetOpening().SetFadeIn(true).SetCallbackComplete(OnCallbackEventComplete).
                            GetIntent();
                    Ending.UIController.ShowEnding(intent);
                });

            // Endingページの要素を追加
            var isGameClear = saveMgr.IsGameClear;
            // Only endings with a nonzero main_end get a slot; the text key is built from it, e.g.
            // main_end 2 gives "OYAJI_TAB_ED2_TEXT".
            foreach (var ending in jsonMgr.Endings.Where(p => p.Value.main_end != 0))
            {
                var endingId = ending.Key; // ここでキャプチャしないと、foreachループのiと同じタイミングでキャプチャされて乗っ取られる・・・。
                // Game-clear state is read once when the list is built: before clear every ending
                // slot is blank, after clear all of them are filled.
                if (isGameClear)
                {
                    AddScrollViewContent(nodeId, Utility.GetGuestIcon(Utility.GetOyajiId()),
                        Utility.GetBalloonSprite(BalloonType.HOME),
                        jsonMgr.System["OYAJI_TAB_ED" + ending.Value.main_end + "_TEXT"], false, nodeObj =>
                        {
                            var intentBuilder = new IntentBuilder();
                            var intent = intentBuilder.SetEnding(endingId).SetFadeIn(true)
                                .SetCallbackComplete(OnCallbackEventComplete).GetIntent();
                            Ending.UIController.ShowEnding(intent);
                        });
                }
                else
                {
                    // A blank slot is only an instantiated prefab: no icon, balloon or title is
                    // activated and no click listener is attached.
                    AddBlankScrollViewContent();
                }

                nodeId++;
            }

            foreach (var guestGuchi in jsonMgr.Guchies)
            {
                var guestId = guestGuchi.Key;
                // With no save entry for this guest, guchies falls back to an empty dictionary and
                // every diary-flagged entry of that guest becomes a blank slot.
                var found = true;
                if (!saveMgr.Guchies.ContainsKey(guestId))
                {
                    found = false;
                }

                var guchies = saveMgr.Guchies.ContainsKey(guestId)
                    ? saveMgr.Guchies[guestId]
                    : new Dictionary<int, Ralnebex.SaveData.Entity.Guchi>();
                // Entries without diary_flag get no slot at all, not even a blank one.
                foreach (var guchi in guestGuchi.Value.Where(e => e.Value.diary_flag))
                {
                    var guchiId = guchi.Key;
                    if (!found || !guchies.ContainsKey(guchiId))
                    {
                        // セーブデータにないものは not found
                        nodeId++;
                        AddBlankScrollViewContent();
                        continue;
                    }

                    // A slot shows the New badge until its save entry has isReadOnDiary set.
                    var isNew = guchies[guchiId].isReadOnDiary == false;
                    AddScrollViewContent(nodeId++, Utility.GetGuestIcon(guestId),
                        Utility.GetBalloonSprite(guchi.Value.balloon_type), guchi.Value.guchi_title, isNew, nodeObj =>
                        {
                            // NEW表示消去
                            var save = SingletonMonoBehaviour<SaveManager>.Instance;
                            // The entry is read, flagged and stored back under the same keys; both
                            // keys exist, because a filled slot was only created when they did.
                            var savedGuchi = save.Guchies[guestId][guchiId];
                            savedGuchi.isReadOnDiary = true;
                            save.Guchies[guestId][guchiId] = savedGuchi;
                            // Hides the badge on this node at once, without rebuilding the list.
                            nodeObj.Find("New").gameObject.SetActive(false);
                            ShowDetailview(guestId, guchi.Value);
                        });
                }
            }
        }

        /// <summary>
        /// The Icon and Image children are activated explicitly here, which blank slots skip. The
        /// title goes to the Text under the balloon, and the balloon's Button is the click target.
        /// nodeId is not read in this method.
        /// </summary>
        void AddScrollViewContent(int nodeId, Sprite icon, Sprite balloon, string title, bool isNew,
            UnityAction<Transform> buttonCallback)
        {
            var obj = Instantiate(diaryNodePrefab, contentObject.transform);
            var nodeTransform = obj.transform;

            var iconTransform = nodeTransform.Find("Icon");
            iconTransform.gameObject.SetActive(true);
            var iconImage = iconTransform.GetComponent<Image>();
            iconImage.sprite = icon;

            var balloonTransform = nodeTransform.Find("Image");
            balloonTransform.gameObject.SetActive(true);
            var balloonImage = balloonTransform.GetComponent<Image>();
            balloonImage.sprite = balloon;

            var text = balloonTransform.GetComponentInChildren<Text>();
            text.text = title;

            // The root transform is passed to the callback so it can find the node's "New" child.
            balloonTransform.GetComponent<Button>().onClick.AddListener(() => { buttonCallback(nodeTransform); });

            if (isNew)
            {
                nodeTransform.Find("New").gameObject.SetActive(true);
            }
        }

        void AddBlankScrollViewContent()
        {
            Instantiate(diaryNodePrefab, contentObject.transform);
        }

        /// <summary>
        /// Plays the select sound, activates the detail view and fades it in over 0.5 seconds, then
        /// fills the name, comment and detail texts and the sprites. The balloon path is built by
        /// concatenation: balloon_type 3 gives "Textures/balloon/textindex03".
        /// </summary>
        public void ShowDetailview(int guestId, Guchi guchi)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
            detailView.SetActive(true);
            CanvasFader.Begin(detailView, false, 0.5f, false, null);

            //GuchiName
            detailView.transform.Find("NameMask/Name/Text").gameObject.GetComponent<Text>().text = guchi.guchi_title;

            //OyajiText
            detailView.transform.Find("OyajiBack/Text").gameObject.GetComponent<Text>().text = guchi.diary_comment;

            //GuchiDesc
            detailView.transform.Find("GuchiDetail").gameObject.GetComponent<Text>().text = guchi.guchi_detail;

            //GuchiBalloon
            detailView.transform.Find("NameMask/Name").gameObject.GetComponent<Image>().sprite =
                Resources.Load<Sprite>("Textures/balloon/textindex0" + (int) guchi.balloon_type);

            //GuchiImage
            var chara = detailView.transform.Find("Chara").gameObject.GetComponent<Image>();
            // The character sprite depends on the guest and on the guchi's GetMaxPopLevel().
            // SetNativeSize then resizes the image to the sprite's pixel size.
            chara.sprite = Ralnebex.Utility.GetGuestTilt(guestId, guchi.GetMaxPopLevel());
            chara.SetNativeSize();
        }

        /// <summary>
        /// Fades the detail view out over 0.5 seconds, and only then deactivates it through
        /// RemoveDetailView.
        /// </summary>
        public void StartFeedOut()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);
            CanvasFader.Begin(detailView, true, 0.5f, false, RemoveDetailView);
        }

        void RemoveDetailView()
        {
            detailView.SetActive(false);
        }

        /// <summary>
        /// Back can fire on every press during the slide-out, so the listener is removed before it
        /// is added. This keeps UnloadScene registered once.
        /// </summary>
        public void onClickBackBtn()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);
            tabCanvasChild.OnFadeout();
            layer1.SetActive(false);
            titleSlider.OnSlideOut.RemoveListener(UnloadScene);
            titleSlider.OnSlideOut.AddListener(UnloadScene);
            titleSlider.SlideOut();
        }

        /// <summary>
        /// Runs when the title bar has slid out. The diary new image is updated after any read
        /// flags have changed. Destroy takes effect at the end of the frame, so the interstitial
        /// call after it still runs.
        /// </summary>
        public void UnloadScene()
        {
            tabCanvasChild.OnDisable();
            GameManager.UpdateOyajiDiaryNewImage();
            Destroy(gameObject);
            SingletonMonoBehaviour<GoogleAdsMob>.Instance.ShowInterstitial();
        }

        /// <summary>
        /// Passed as the Intent's completion callback. The Ending scene calls it just before
        /// unloading itself, which restores the main BGM and shows again the banner that ShowEnding
        /// hid.
        /// </summary>
        public void OnCallbackEventComplete()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SoundManager.BGM.Main);
            SingletonMonoBehaviour<GoogleAdsMob>.Instance.ShowBanner();
        }
    }
}
