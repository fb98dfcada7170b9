// Stand-in for the Unity engine: the UI, scene, navigation, audio and rendering namespaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Makes this widget the selected object of the event system.</summary>
        public void Select() => EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);

        public void OnSelect(EventSystems.BaseEventData eventData) { }

        /// <summary>A click or submit: does nothing unless the widget is active and interactable.</summary>
        public void OnSubmit(EventSystems.BaseEventData eventData)
        {
            if (isActiveAndEnabled && interactable) Press();
        }

        protected virtual void Press() { }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        protected override void Press() => onClick.Invoke();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }
    }

    public class Toggle : Selectable
    {
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        /// <summary>A new value raises onValueChanged with it, as the engine's toggle does.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A click or submit flips the toggle.</summary>
        protected override void Press() => isOn = !isOn;

        public class ToggleEvent
        {
            readonly List<Action<bool>> listeners = new List<Action<bool>>();
            public void AddListener(Action<bool> call) => listeners.Add(call);
            public void Invoke(bool value) => listeners.ForEach(l => l(value));
        }
    }

    public class Slider : Selectable
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>Scene files are not written: loading records the name as the active scene.</summary>
    public static class SceneManager
    {
        static Scene active;
        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };
        public static Scene GetActiveScene() => active;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => new AsyncOperation();
    }
}

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Rendering
{
    public class GraphicsSettings : Object { }
}
