// Stand-in per UnityEngine.UI: i componenti dell'interfaccia tengono solo quello che gli script impostano
namespace UnityEngine.UI
{
    /// <summary>
    /// The ToString overrides print the field values for "show". Unity's components print the
    /// object name and type instead.
    /// </summary>
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;

        public override string ToString() => "Text \"" + text + "\" " + color;
    }

    public class InputField : Component
    {
        public string text = "";

        public override string ToString() => "InputField \"" + text + "\"";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override string ToString() => "Image " + sprite + " " + color;
    }

    /// <summary>
    /// This LayoutElement has no members, unlike Unity's, which has size settings such as
    /// preferredHeight.
    /// </summary>
    public class LayoutElement : Component
    {
    }
}
