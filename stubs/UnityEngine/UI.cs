// Stand-in for the game engine's UI types: they hold what the scripts set, and draw nothing.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public class Button : Behaviour { }
}
