// Stand-in for Unity's UI package (UnityEngine.UI): the Image and Text the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
