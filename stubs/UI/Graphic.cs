// Stand-in for UnityEngine.UI: Graphic, Image and RawImage as plain state.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        float mFillAmount = 1f;

        public Sprite sprite { get; set; }

        // Clamped to 0..1, as in Unity.
        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
