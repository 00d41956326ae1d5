// Part of the plain stand-in for the Unity engine (see ../Objects.cs): the UI text that the chat log
// writes. Nothing is rendered; its measured height is worked out from its lines.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public Font font;
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;

        public float preferredHeight => text.Split('\n').Length * fontSize * 1.15f;
    }
}
