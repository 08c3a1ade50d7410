// Stand-in for UnityEngine.UI.Image: the sprite shown, and SetNativeSize (the RectTransform takes
// the sprite's size).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public virtual void SetNativeSize()
        {
            if (sprite == null) return;
            ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
