/*
 * Builds the Systems object that carries saving, scene loading, dialogs, music, sound effects,
 * tracking, social, purchasing, achievements and touch input, and makes the dialog, time trial
 * selector and loading screen assets for the dialog manager. PanelPrefab and CloseButton are
 * shared with the menu scene's panels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The systems object kept across scene loads, and the shared dialog prefabs.</summary>
    public static class Systems
    {
        public static void Build()
        {
            var go = new GameObject("Systems");
            go.AddComponent<Persistent>();
            go.AddComponent<SceneLoader>();
            var dialogs = go.AddComponent<GenericDialogManager>();
            dialogs.DialogPrefab = DialogPrefab();
            dialogs.TimeTrialPathSelectorPrefab = PathSelectorPrefab();
            dialogs.LoadingScreenPrefab = PanelPrefab("LoadingScreen");
            // The loading screen is a plain panel whose only content is this text.
            Make.Text("Text", dialogs.LoadingScreenPrefab.transform, "Loading...");
            go.AddComponent<MusicPlayer>().Music = Clip("Music");
            go.AddComponent<AudioPlayer>().PalletDelivered = Clip("PalletDelivered");
            go.AddComponent<TrackingWrapper>();
            go.AddComponent<SocialWrapper>();
            go.AddComponent<Purchaser>();
            go.AddComponent<Achievements.AchievementsManager>();
            go.AddComponent<fenladex.input.TouchInput>();
        }

        public static AudioClip Clip(string name)
        {
            // 44100 samples at 44100 Hz on one channel, not streamed: a one-second mono clip named
            // after the argument.
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        /// <summary>An asset whose root is a full-screen, raycast-blocking panel.</summary>
        public static GameObject PanelPrefab(string name)
        {
            var go = Engine.NewPrefab(name);
            var rect = go.AddComponent<RectTransform>();
            // Anchors from 0 to 1 with the default zero size make the panel fill its parent
            // exactly, and the Image catches clicks on whatever lies under it.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            go.AddComponent<Image>();
            return go;
        }

        public static Button CloseButton(GameObject panel, string name = "CloseBtn", string label = "Close")
        {
            var button = Make.Button(name, panel.transform, label);
            // Panel is set to the button's own parent panel, so ClosePanelButton plays that
            // panel's Anims out and then destroys it.
            button.gameObject.AddComponent<ClosePanelButton>().Panel = panel;
            return button;
        }

        static GameObject DialogPrefab()
        {
            var go = PanelPrefab("Dialog");
            Make.Text("Message", go.transform);
            // The dialog's OK button is a close button too, named OkBtn.
            CloseButton(go, "OkBtn", "OK");
            return go;
        }

        static GameObject PathSelectorPrefab()
        {
            var go = PanelPrefab("TimeTrialSelector");
            var selector = go.AddComponent<TimeTrialSelector>();
            selector.ButtonLayout = Make.Add<VerticalLayoutGroup>("Paths", go.transform);
            // The single path button sits inside the vertical layout and is handed over as
            // ButtonGameObj, carrying the path link and an Anim.
            var template = Make.Button("PathBtn", selector.ButtonLayout.transform, "Path");
            template.gameObject.AddComponent<TimeTrialPathIdLink>();
            template.gameObject.AddComponent<fenladex.gui.Anim>();
            selector.ButtonGameObj = template.gameObject;
            CloseButton(go);
            return go;
        }
    }
}
