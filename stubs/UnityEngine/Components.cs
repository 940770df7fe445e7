// Stand-in for the Unity engine (not to be had here): input, time, rendering, animation, audio, UI and
// scene loading. Nothing is drawn or heard; every value the scripts read is kept or computed here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();
        internal static HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();

        /// <summary>Down and Up hold only on the frame the state changed.</summary>
        internal static void NextFrame()
        {
            pressed = new HashSet<string>(held.Except(previous));
            released = new HashSet<string>(previous.Except(held));
            previous = new HashSet<string>(held);
        }

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => released.Contains(buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => released.Contains(key.ToString());
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null && camera.enabled);
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        Material[] slots = new Material[1];

        public Material sharedMaterial { get => slots[0]; set => slots[0] = value; }

        /// <summary>The getter hands out a copy, so a change counts only once it is assigned back.</summary>
        public Material[] materials { get => (Material[])slots.Clone(); set => slots = (Material[])value.Clone(); }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>Set by the scene builder, as the inspector would.</summary>
        public float duration = 1;
        float startTime;

        internal override void OnWake() => startTime = Engine.time;

        public bool isPlaying => Engine.time - startTime < duration;
    }

    public class Avatar : Object { }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) => this.state = state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>
    /// Without a controller asset, the one rule: at the end of a frame the current state is named
    /// after the first bool parameter that is true, else it is the default state.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "Default";
        public Avatar avatar;

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        internal void EndFrame() => state = parameters.FirstOrDefault(p => p.Value is bool on && on).Key ?? "Default";
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; set by the scene builder.</summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float playedAt = float.NegativeInfinity;

        public void Play() => playedAt = Engine.time;

        public bool isPlaying => clip != null && Engine.time - playedAt < clip.length;
    }

    public class Canvas : Behaviour { }

    public class AsyncOperation
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>The names of the parameters that the mixer exposes, as set up in the editor.</summary>
        public AudioMixer(params string[] exposedNames)
        {
            foreach (var name in exposedNames) exposed[name] = 0;
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) => this.name = name;

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearSceneLoaded() => sceneLoaded = null;
        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));

        /// <summary>Progress climbs to 0.9 over a few frames; then the scene loads at the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Engine.loading.Add(operation);
            return operation;
        }

        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
