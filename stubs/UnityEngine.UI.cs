// Stand-in for Unity UI (UnityEngine.UI): the components hold what the game sets on them; the
// host draws the visible ones in its character picture.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Dropdown : MonoBehaviour
    {
        /// <summary>
        /// The index of the selected option.
        /// </summary>
        public int value;
        public List<OptionData> options = new List<OptionData>();

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }
}
