// Stand-in for Unity's UI (UnityEngine.UI): the widgets keep the values the scripts set and read.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn = true;
    }

    public class Image : MonoBehaviour
    {
        float _fillAmount = 1;
        public Sprite sprite;

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = System.Math.Clamp(value, 0f, 1f);
        }
    }
}
