/*
 * Builds the main menu scene from code: a camera aimed at the origin, an event system, and a
 * canvas sized to Make.CanvasSize that holds the logo, labels, audio buttons and a Menu component
 * whose button and panel fields are all filled here. Panels are made through Systems.PanelPrefab,
 * so each is a full-screen asset with a title and a close button, and both customize panels share
 * one option selector prefab. Build ends by putting the showcase forklift at the origin and a
 * menu-mode shadow camera above it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using fenladex.gui;

namespace Example
{
    /// <summary>The main menu: canvas with the Menu and its panel prefabs, the showcase forklift.</summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // The camera sits 7 units behind and 2.5 up from the origin, where the showcase
            // forklift is created, and LookAt tilts it down by about 12 degrees (atan(1.5 / 7))
            // towards a point 1 unit up.
            var cam = Make.Obj("Main Camera", null, typeof(Camera));
            // The MainCamera tag is what lets Camera.main find this camera.
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 2.5f, -7);
            cam.transform.LookAt(new Vector3(0, 1, 0));
            cam.GetComponent<Camera>().fieldOfView = 50;
            Make.Obj("EventSystem", null, typeof(EventSystem));
            Make.Add<InitMenu>("InitMenu");

            // RectTransform is listed before Canvas so it is the object's transform, and the 1920
            // by 1080 size matches the distance Make.Slide uses, so slid elements start just past
            // the left edge.
            var canvas = Make.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas));
            canvas.tag = "Canvas";
            canvas.GetComponent<RectTransform>().sizeDelta = Make.CanvasSize;
            var c = canvas.transform;
            // The logo both slides and is the only entry in menu.HideObjects.
            var logo = Make.Text("Logo", c, "Forklift");
            Make.Slide(logo.gameObject);
            Make.Text("BuildVersion", c).gameObject.AddComponent<BuildVersionLabel>();
            Make.Text("KillSwitch", c).gameObject.AddComponent<KillSwitch>();
            // AudioBtn names the icon sprites after the button, so these get MusicBtnOn and
            // MusicBtnOff, and SoundBtnOn and SoundBtnOff.
            Make.AudioBtn("MusicBtn", c, AudioButton.AudioGroup.Music);
            Make.AudioBtn("SoundBtn", c, AudioButton.AudioGroup.Sfx);

            // Every menu button is made through MenuBtn, so all nine slide in and out from the
            // left.
            var menu = Make.Obj("Menu", c, typeof(RectTransform)).AddComponent<Menu>();
            var m = menu.transform;
            menu.PlayBtn = MenuBtn("PlayBtn", m, "Play");
            menu.TimeTrialBtn = MenuBtn("TimeTrialBtn", m, "Time Trial");
            menu.AchievementsBtn = MenuBtn("AchievementsBtn", m, "Achievements");
            menu.SettingsBtn = MenuBtn("SettingsBtn", m, "Settings");
            menu.CustomizeBtn = MenuBtn("CustomizeBtn", m, "Customize");
            menu.MoreGamesBtn = MenuBtn("MoreGamesBtn", m, "More Games");
            menu.AboutBtn = MenuBtn("AboutBtn", m, "About");
            menu.GameCenterBtn = MenuBtn("GameCenterBtn", m, "Leaderboard");
            menu.QuitBtn = MenuBtn("QuitBtn", m, "Quit");
            menu.HideObjects = new List<GameObject> { logo.gameObject };

            menu.AboutPanel = Panel("AboutPanel", "About");
            Make.Text("Credits", menu.AboutPanel.transform, "A forklift game by Example Studio");
            menu.AchievementsPanel = AchievementsPanel();
            menu.SettingsPanel = SettingsPanel();
            // A single selector prefab is made and handed to both CustomizePanel and
            // CustomizePanelPC, so anything changed on it shows in both.
            var selector = OptionSelectorPrefab();
            menu.CustomizePanel = Panel("CustomizePanel", "Customize");
            var customize = menu.CustomizePanel.AddComponent<CustomizePanel>();
            customize.ButtonContainer = Make.Obj("Options", menu.CustomizePanel.transform, typeof(RectTransform)).transform;
            customize.OptionSelectorPrefab = selector;
            // The unlock button takes IAPButton and slides like the menu buttons; the PC panel has
            // a text in its place.
            customize.UnlockButton = Make.Button("UnlockBtn", menu.CustomizePanel.transform, "Unlock");
            customize.UnlockButton.gameObject.AddComponent<IAPButton>();
            Make.Slide(customize.UnlockButton.gameObject);
            // The PC settings panel gets only its title, close button and SettingsPanelPC, with no
            // toggles or buttons of its own.
            menu.SettingsPanelPC = Panel("SettingsPanelPC", "Settings");
            menu.SettingsPanelPC.AddComponent<SettingsPanelPC>();
            menu.CustomizePanelPC = Panel("CustomizePanelPC", "Customize");
            var customizePC = menu.CustomizePanelPC.AddComponent<CustomizePanelPC>();
            customizePC.ButtonContainer = Make.Obj("Options", menu.CustomizePanelPC.transform, typeof(RectTransform)).transform;
            customizePC.OptionSelectorPrefab = selector;
            customizePC.UnlockText = Make.Text("UnlockText", menu.CustomizePanelPC.transform);

            // The subtitle is a 3D TextMesh at the scene root, outside the canvas.
            Make.Obj("Subtitle", null, typeof(TextMesh)).AddComponent<RandomSubtitle>();
            Showcase();
            // With no parent the shadow camera stands at (0, 10, 0), and the 90 degree pitch
            // points it straight down at the forklift.
            Make.ShadowCamera(null, true);
        }

        /// <summary>
        /// A labelled button that slides out to the left by the canvas width.
        /// </summary>
        static Button MenuBtn(string name, Transform parent, string label)
        {
            var button = Make.Button(name, parent, label);
            Make.Slide(button.gameObject);
            return button;
        }

        /// <summary>A panel prefab with a title and a close button.</summary>
        static GameObject Panel(string name, string title)
        {
            // The close button added here is tied to this panel, so pressing it removes the whole
            // panel.
            var go = Systems.PanelPrefab(name);
            Make.Text("Title", go.transform, title);
            Systems.CloseButton(go);
            return go;
        }

        /// <summary>
        /// Entries hold a Title, a Description and a Progress text, and their SlideInOut keeps its
        /// default From, unlike the ones set by Make.Slide.
        /// </summary>
        static GameObject AchievementsPanel()
        {
            var go = Panel("AchievementsPanel", "Achievements");
            var panel = go.AddComponent<AchievementsPanel>();
            panel.EntriesContainer = Make.Obj("Entries", go.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            panel.ArrowLeft = Make.Obj("ArrowLeft", go.transform);
            panel.ArrowRight = Make.Obj("ArrowRight", go.transform);
            panel.EntryPrefab = Engine.NewPrefab("AchievementEntry");
            panel.EntryPrefab.AddComponent<RectTransform>();
            panel.EntryPrefab.AddComponent<SlideInOut>();
            Make.Text("Title", panel.EntryPrefab.transform);
            Make.Text("Description", panel.EntryPrefab.transform);
            Make.Text("Progress", panel.EntryPrefab.transform);
            return go;
        }

        static GameObject SettingsPanel()
        {
            var go = Panel("SettingsPanel", "Settings");
            var panel = go.AddComponent<SettingsPanel>();
            // Both toggles carry only a Label text child.
            panel.PowerSaveToggle = Toggle("PowerSaveToggle", go.transform, "Power save");
            panel.ForkReversalToggle = Toggle("ForkReversalToggle", go.transform, "Reverse fork");
            // The button object is named RestorePurchasesBtn but goes into the ReloadPurchasesBtn
            // field; the quit button is named SettingsQuitBtn so it is told apart from the menu's
            // QuitBtn.
            panel.ReloadPurchasesBtn = Make.Button("RestorePurchasesBtn", go.transform, "Restore purchases");
            panel.QuitBtn = Make.Button("SettingsQuitBtn", go.transform, "Quit");
            return go;
        }

        static Toggle Toggle(string name, Transform parent, string label)
        {
            var toggle = Make.Add<Toggle>(name, parent);
            Make.Text("Label", toggle.transform, label);
            return toggle;
        }

        static GameObject OptionSelectorPrefab()
        {
            // The children are created in the order Title, PrevBtn, Selected, NextBtn, which is
            // also their sibling order.
            var go = Engine.NewPrefab("OptionSelector");
            go.AddComponent<RectTransform>();
            var selector = go.AddComponent<OptionSelector>();
            selector.TitleText = Make.Text("Title", go.transform);
            selector.PrevBtn = Make.Button("PrevBtn", go.transform, "<");
            selector.SelectedText = Make.Text("Selected", go.transform);
            selector.NextBtn = Make.Button("NextBtn", go.transform, ">");
            return go;
        }

        /// <summary>The showcase forklift: the gameplay parts MenuForklift switches off, and the customizable parts.</summary>
        static void Showcase()
        {
            var go = new GameObject("MenuForklift");
            var t = go.transform;
            // Added first so it starts (and copies the body's material) before MenuForklift switches it off and tints it.
            var light = go.AddComponent<LightmapLightApproximatorV2>();
            // Body is the only renderer handed to the light approximator.
            var body = Make.Add<MeshRenderer>("Body", t);
            body.sharedMaterial = Make.Material("Standard");
            light.AffectedRenderers = new List<Renderer> { body };
            go.AddComponent<MenuForklift>().LightColor = new Color(0.6f, 0.6f, 0.5f);
            go.AddComponent<PhysicsRotator>();
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(2, 2, 3);
            go.AddComponent<MenuRotator>();
            var fork = go.AddComponent<ForkliftForkController>();
            // Player is fetched here, not added; it comes from whatever the components added
            // before this line put on the object.
            var player = go.GetComponent<Player>();
            var controller = go.AddComponent<fenladex.ForkliftController>();
            go.AddComponent<fenladex.ForkliftUserControl>();
            go.AddComponent<ForceFeedback>();
            go.AddComponent<EngineAudio>();
            go.AddComponent<CollisionAudioExtra>();

            // The fork chain runs Mast, ForkHolder, Fork, with the mast 1.2 units ahead of the
            // root; the pallet and the forks part both hang under Fork.
            fork.Mast = Make.Obj("Mast", t).transform;
            fork.Mast.localPosition = new Vector3(0, 0, 1.2f);
            fork.ForkHolder = Make.Obj("ForkHolder", fork.Mast).transform;
            fork.Fork = Make.Obj("Fork", fork.ForkHolder).transform;
            fork.HelperRenderer = Make.Add<MeshRenderer>("ForkHelper", t);
            fork.VerticalHelper = Make.Obj("VerticalHelper", t);
            player.Fork = fork.Fork;
            player.PalletLocator = Make.Obj("PalletLocator", t).transform;

            var wheels = new WheelCollider[4];
            var meshes = new GameObject[4];
            // Collider i and mesh i share index i in their arrays, which pairs each wheel with its
            // mesh; every collider object also gets WheelEffects.
            for (int i = 0; i < 4; i++)
            {
                wheels[i] = Make.Obj("Wheel" + i, t, typeof(WheelCollider), typeof(WheelEffects)).GetComponent<WheelCollider>();
                meshes[i] = Make.Obj("WheelMesh" + i, t);
            }
            // Make.Field looks up these names by reflection, so they must match
            // ForkliftController's field names exactly; for a name that matches no field GetField
            // gives null and the call throws.
            Make.Field(controller, "WheelColliders", wheels);
            Make.Field(controller, "WheelMeshes", meshes);
            Make.Field(controller, "centerOfMassOffset", Make.Obj("CenterOfMass", t).transform);

            var pallet = Make.Add<Pallet>("Pallet", fork.Fork);
            pallet.HelperRenderer = Make.Add<MeshRenderer>("PalletHelper", pallet.transform);

            // The hat, spoiler and decals parts go under the root and the forks part under Fork;
            // this also creates a Customizing object at the scene root.
            Make.Customizable(t, fork.Fork);
        }
    }
}
