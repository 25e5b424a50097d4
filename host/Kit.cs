using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SmooshyHost
{
    // Builds scene objects as the scene files would hold them: the objects are made inactive, their serialized
    // fields are set, and only then are they switched on, in the order they were made (so Awake sees a wired scene).
    public static class Kit
    {
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static GameObject prefabs;
        private static GameObject persistentPrefabs;

        public static void Begin()
        {
            roots.Clear();
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
        }

        public static void End()
        {
            foreach (GameObject root in roots)
                root.SetActive(true);
            roots.Clear();
        }

        // A scene object; one made without a parent is a root, switched on at the end of the build.
        public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent == null)
            {
                go.SetActive(false);
                if (active)
                    roots.Add(go);
            }
            else
            {
                go.transform.SetParent(parent, false);
                go.SetActive(active);
            }
            if (tag != null)
                go.tag = tag;
            return go;
        }

        public static GameObject Obj(string name, Vector3 position, Transform parent = null, string tag = null, bool active = true)
        {
            GameObject go = Obj(name, parent, tag, active);
            go.transform.localPosition = position;
            return go;
        }

        // A prefab: kept under an inactive holder, so only its copies run. The persistent objects' prefabs outlive the scene.
        public static GameObject Prefab(string name, bool persistent = false)
        {
            if (persistent && persistentPrefabs == null)
            {
                persistentPrefabs = new GameObject("PersistentPrefabs");
                persistentPrefabs.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(persistentPrefabs);
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent((persistent ? persistentPrefabs : prefabs).transform, false);
            return go;
        }

        // Sets a serialized field (any visibility, on the class or a base) as the scene would hold it.
        public static T Set<T>(T target, string field, object value)
        {
            FieldOf(target, field).SetValue(target, value);
            return target;
        }

        private static FieldInfo FieldOf(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                    return info;
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        // An object that a field points at, named after that field, with the field set.
        public static GameObject Field(Component owner, string field, Transform parent = null, bool active = true)
        {
            GameObject go = Obj(field, parent ?? owner.transform, null, active);
            Set(owner, field, go);
            return go;
        }

        // The same for a field that holds a component: the object named after the field, with that component.
        public static T Field<T>(Component owner, string field, Transform parent = null, bool active = true) where T : Component
        {
            T component = Obj(field, parent ?? owner.transform, null, active).AddComponent<T>();
            Set(owner, field, component);
            return component;
        }

        // The same for a field that holds a Transform: an empty object named after the field.
        public static Transform Holder(Component owner, string field, Transform parent = null, bool active = true)
        {
            Transform holder = Obj(field, parent ?? owner.transform, null, active).transform;
            Set(owner, field, holder);
            return holder;
        }

        public static TextMeshProUGUI Label(string name, Transform parent, string text = "")
        {
            TextMeshProUGUI label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        // A label that a field points at, named after the field: the field holds the label, or its object.
        public static TextMeshProUGUI Label(Component owner, string field, Transform parent, string text = "")
        {
            TextMeshProUGUI label = Label(field, parent, text);
            Set(owner, field, FieldOf(owner, field).FieldType == typeof(GameObject) ? (object)label.gameObject : label);
            return label;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
        {
            GameObject go = Obj(name, parent, null, active);
            Button button = go.AddComponent<Button>();
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite(name);
        }

        public static AudioClip Clip(string name)
        {
            return new AudioClip(name);
        }
    }
}
