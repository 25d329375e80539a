using System;
using System.Reflection;
using fenladex.gui;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small builders the scene layouts share: plain objects, texts, buttons, sound buttons, customizable parts.
    /// </summary>
    public static class Make
    {
        public static readonly Vector2 CanvasSize = new Vector2(1920, 1080);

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
            var button = Obj(name, parent, typeof(Image)).AddComponent<Button>();
            if (label != null)
                Text("Text", button.transform, label);
            return button;
        }

        /// <summary>Hidden by sliding it left beyond the canvas's width, and back.</summary>
        public static void Slide(GameObject go)
        {
            go.AddComponent<SlideInOut>().From = -CanvasSize.x;
        }

        /// <summary>The shadow camera that renders the objects below it into the child projector's texture.</summary>
        public static void ShadowCamera(Transform parent, bool isMenu)
        {
            var shadow = Obj("ShadowCamera", parent, typeof(Camera));
            shadow.transform.localPosition = new Vector3(0, 10, 0);
            shadow.transform.localRotation = Quaternion.Euler(90, 0, 0);
            Add<Projector>("Projector", shadow.transform);
            var shadowRenderer = shadow.AddComponent<ShadowRenderer>();
            shadowRenderer.IsMenu = isMenu;
            shadowRenderer.ReplaceShader = Shader.Find("Shadow");
            shadowRenderer.RendTexHigh = new RenderTexture(512, 512, 16);
            shadowRenderer.RendTexLow = new RenderTexture(128, 128, 16);
            shadowRenderer.RendTextMatHigh = Material("ShadowHigh");
            shadowRenderer.RendTextMatLow = Material("ShadowLow");
        }

        /// <summary>A material of the named shader, with that name.</summary>
        public static Material Material(string name)
        {
            return new Material(Shader.Find(name)) { name = name };
        }

        /// <summary>A music or sound button whose icon sprites are named NAME + "On" / "Off".</summary>
        public static void AudioBtn(string name, Transform parent, AudioButton.AudioGroup group)
        {
            var audio = Button(name, parent).gameObject.AddComponent<AudioButton>();
            audio.Type = group;
            audio.Icon = audio.GetComponent<Image>();
            audio.Icon.sprite = Icon(name + "On");
            audio.OffStateSprite = Icon(name + "Off");
        }

        static Sprite Icon(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// A forklift's hat, spoiler, forks and decals, and the part models and decal textures their CustomizableParts look up.
        /// </summary>
        public static void Customizable(Transform body, Transform fork)
        {
            Part("Hat", body, CustomizablePosition.Hat);
            Part("Spoiler", body, CustomizablePosition.Spoiler);
            Part("Forks", fork, CustomizablePosition.Fork);
            var decals = Part("Decals", body, CustomizablePosition.Decals);
            decals.SwitchTextureOnly = true;
            decals.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));

            var go = new GameObject("Customizing");
            var models = go.AddComponent<CustomizeMap>();
            var parts = new[] { Customizables.HardHat, Customizables.Sombrero, Customizables.FruitHat, Customizables.McHelmet,
                Customizables.SportSpoiler, Customizables.MassiveSpoiler, Customizables.StandardForks };
            foreach (var part in parts)
                models.Entries.Add(new CustomizeMap.Entry { Key = part, Value = Engine.NewPrefab(part.ToString()) });
            var textures = go.AddComponent<CustomizeTextureMap>();
            foreach (var part in new[] { Customizables.FlamesDecals, Customizables.RainbowDecals })
                textures.Entries.Add(new CustomizeTextureMap.Entry { Key = part, Value = new Texture2D(4, 4) { name = part.ToString() } });
        }

        static CustomizablePart Part(string name, Transform parent, CustomizablePosition position)
        {
            var part = Add<CustomizablePart>(name, parent);
            part.PositionType = position;
            return part;
        }

        /// <summary>Sets a private serialized field, as the editor does.</summary>
        public static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
