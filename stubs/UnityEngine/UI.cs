// Stand-in for the Unity engine's UI, event system and scene types that the boot layer names.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Material material { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Button : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The paths of the open scenes, as the YooAsset stand-in loads and unloads them.</summary>
        public static readonly List<string> OpenScenes = new List<string>();
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Only imported by the boot layer.</summary>
    public class UnityWebRequest { }
}
