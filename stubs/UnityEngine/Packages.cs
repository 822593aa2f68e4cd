// Plain stand-in for the Unity engine: its input, scene, rendering and TextMeshPro packages.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static InputActionAsset actions { get; internal set; } = new();
    }

    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> found = new();

        public InputAction FindAction(string actionNameOrId) =>
            found.TryGetValue(actionNameOrId, out var action) ? action : found[actionNameOrId] = new InputAction();
    }

    public class InputAction
    {
        float value;

        public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)value;

        public void Set(float value) => this.value = value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Only records the scene asked for; no other scene is part of this code.</summary>
    public static class SceneManager
    {
        internal static string active = "";

        public static void LoadScene(string sceneName) => active = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };
    }
}

// WealthTracker names this namespace; nothing in it is called.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
