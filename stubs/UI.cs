// Stand-in for the Unity engine's UI: an image's colour and a text's string, for the host to print.
namespace UnityEngine.UI {

    public class Image:Component {
        public Color color;
    }

    public class Text:Component {
        public string text;
    }
}
