using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SmooshyHost
{
    // What a player (and the device) does to the running game: the host's commands and the tests call these.
    public static class Game
    {
        public static void Start(string saveFolder, string scene)
        {
            Directory.CreateDirectory(saveFolder);
            Engine.Reset(saveFolder);
            SceneManager.SceneBuilder = Scenes.Build;
            Load(scene);
        }

        public static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            Frames(1);
        }

        public static void Frames(int count)
        {
            Engine.Step(count);
        }

        public static void Wait(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / Engine.FrameTime));
        }

        public static GameObject Find(string name)
        {
            return Engine.AllGameObjects().LastOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        // The newest active, enabled control of that kind on an object of that name.
        private static T Control<T>(string name, Func<T, bool> usable) where T : Behaviour
        {
            return Engine.AllGameObjects()
                .Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<T>())
                .LastOrDefault(c => c != null && c.enabled && usable(c));
        }

        public static bool Press(string name)
        {
            Button button = Control<Button>(name, b => b.interactable);
            if (button == null)
                return false;
            button.onClick.Invoke();
            Frames(1);
            return true;
        }

        public static void Tap(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            Input.SetPointer(screen, true);
            Frames(1);
            Input.ReleasePointer();
            Frames(1);
        }

        public static void Drag(Vector3 from, Vector3 to, int steps = 10)
        {
            Camera camera = Camera.main;
            for (int i = 0; i <= steps; i++)
            {
                Input.SetPointer(camera.WorldToScreenPoint(Vector3.Lerp(from, to, (float)i / steps)), true);
                Frames(1);
            }
            Input.ReleasePointer();
            Frames(1);
        }

        // Holds (or lets go of) a control that the scene wires with an EventTrigger: its PointerDown (or PointerUp) entries run.
        public static bool Hold(string name, bool down)
        {
            UnityEngine.EventSystems.EventTrigger trigger = Control<UnityEngine.EventSystems.EventTrigger>(name, t => true);
            if (trigger == null)
                return false;
            var type = down ? UnityEngine.EventSystems.EventTriggerType.PointerDown : UnityEngine.EventSystems.EventTriggerType.PointerUp;
            foreach (var entry in trigger.triggers.Where(e => e.eventID == type))
                entry.callback.Invoke();
            Frames(1);
            return true;
        }

        // Two fingers on either side of a world point, moving from one distance apart to another (world units), then lifted.
        public static void Pinch(Vector3 centre, float from, float to, int steps = 10)
        {
            Camera camera = Camera.main;
            for (int i = 0; i <= steps; i++)
            {
                Vector3 half = new Vector3(Mathf.Lerp(from, to, (float)i / steps) / 2f, 0f, 0f);
                Input.SetTouches(camera.WorldToScreenPoint(centre - half), camera.WorldToScreenPoint(centre + half));
                Frames(1);
            }
            Input.SetTouches();
            Frames(2);
        }

        // The app closes: every active object gets OnApplicationQuit, as Unity sends it.
        public static void Quit()
        {
            Send("OnApplicationQuit", null);
        }

        // The app goes to the background (or comes back): OnApplicationFocus and OnApplicationPause, as Unity sends them.
        public static void Focus(bool focused)
        {
            Send("OnApplicationFocus", focused);
            Send("OnApplicationPause", !focused);
            Frames(1);
        }

        private static void Send(string message, object value)
        {
            foreach (GameObject go in Engine.AllGameObjects().Where(g => g.activeInHierarchy))
                go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Type(string name, string text)
        {
            GameObject go = Find(name);
            TMPro.TMP_InputField field = go ? go.GetComponent<TMPro.TMP_InputField>() : null;
            if (field == null)
                return false;
            field.text = text;
            Frames(1);
            return true;
        }

        // The AR session reports a horizontal plane (tagged "ARPlane", collider on layer 10) while it detects planes.
        public static bool Plane(Vector3 center, Vector2 size)
        {
            MyUnityARCameraManager session = UnityEngine.Object.FindObjectOfType<MyUnityARCameraManager>();
            bool found = session != null && session.DetectPlane(center, size) != null;
            Frames(1);
            return found;
        }

        // The face the AR selfie's face tracking sees: tongue, smile, frown or none.
        public static bool Face(string expression)
        {
            if (MyUnityARFaceMeshManager.instance == null)
                return false;
            ExpressionDetector face = MyUnityARFaceMeshManager.instance.GetExpressionDetector();
            face.isTongue = expression == "tongue";
            face.isSmile = expression == "smile";
            face.isFrown = expression == "frown";
            Frames(1);
            return true;
        }

        // The player holds the phone (the AR camera) at a point, looking at another.
        public static void Aim(Vector3 position, Vector3 lookAt)
        {
            Camera.main.transform.position = position;
            Camera.main.transform.LookAt(lookAt);
            Frames(1);
        }

        public static IEnumerable<string> Show()
        {
            foreach (GameObject go in Engine.AllGameObjects().Where(g => g.activeInHierarchy))
            {
                foreach (TMPro.TMP_Text text in go.GetComponents<TMPro.TMP_Text>().Where(t => t.enabled))
                    yield return go.name + ": " + text.text;
                foreach (Animator animator in go.GetComponents<Animator>().Where(a => a.enabled && a.CurrentStateName != null))
                    yield return go.name + " [animator]: " + animator.CurrentStateName;
                foreach (AudioSource source in go.GetComponents<AudioSource>().Where(a => a.enabled && a.isPlaying))
                    yield return go.name + " [audio]: " + source.CurrentClipName;
            }
        }
    }
}
