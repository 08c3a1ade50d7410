/*
 * Fills one food page with its image, title and detail text. SetNativeSize resizes the image to
 * the sprite's pixel size, so frames for different foods can differ in size.
 */
using Ralnebex.Json.Entity;
using Ralnebex.SaveData.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Food
{
    public class OdenFrameController : MonoBehaviour
    {
        [SerializeField] private Image odenImage;
        [SerializeField] private Text titleText;
        [SerializeField] private Text detailText;

        public void SetOdenSprite(Sprite s)
        {
            odenImage.sprite = s;
            odenImage.SetNativeSize();
        }

        public void SetTitle(string text)
        {
            titleText.text = text;
        }

        public void SetDetail(string text)
        {
            detailText.text = text;
        }
    }
}
