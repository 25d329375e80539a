using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small builders the scene layouts share: plain objects, texts, buttons and full-screen panels.
    /// </summary>
    public static class Make
    {
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            foreach (var type in components)
                go.AddComponent(type);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// <summary>A Button with an Image and a child Text named "Text".</summary>
        public static Button Button(string name, Transform parent, string label = null)
        {
            var go = Obj(name, parent, typeof(RectTransform), typeof(Image));
            var button = go.AddComponent<Button>();
            if (label != null)
                Text("Text", go.transform, label);
            return button;
        }

        /// <summary>A raycast-blocking Image stretched over the whole screen.</summary>
        public static GameObject Panel(string name, Transform parent)
        {
            var go = Obj(name, parent, typeof(RectTransform));
            var rect = go.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            go.AddComponent<Image>().raycastTarget = true;
            return go;
        }
    }
}
