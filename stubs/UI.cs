// Stand-in for Unity's UI package (UnityEngine.UI): the widgets hold their values; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic { }

    public class Button : Behaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
