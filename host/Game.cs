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
            for (int i = 0; i < count; i++)
                Engine.Step();
        }

        public static void Wait(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / Engine.FrameTime));
        }

        public static GameObject Find(string name)
        {
            return Engine.AllGameObjects().LastOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static bool Press(string name)
        {
            Button button = Engine.AllGameObjects()
                .Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<Button>())
                .LastOrDefault(b => b != null && b.enabled && b.interactable);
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
