// Stand-in for Unity's UI components (namespace UnityEngine.UI): text, image, slider and button
// as plain data; the example host prints them and invokes a button's onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float maxValue = 1;

        public float value { get => current; set => current = System.Math.Clamp(value, 0, maxValue); }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}
