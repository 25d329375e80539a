/*
 * Builds the Level scene in code: Build makes the floor, lighting, forklift, cameras, pallets,
 * effects, spawn spots, time-trial paths, platforms and a canvas, then either the PC or the touch
 * tutorial. The helpers create objects through Make and Engine and wire components by setting
 * their fields; several prefabs made here are only assigned, left for other components to
 * instantiate. The static mat and skidmarks are set at the top of Build and read by Forklift,
 * Pallets and Renderer, so those must run after them; Forklift must also precede the camera and
 * tutorial code, which use its children and components.
 */
using System;
using System.Collections.Generic;
using fenladex;
using fenladex.gui;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The Level scene: floor, forklift, cameras, pallets and their positions, time-trial paths, the HUD
    /// with its prefabs, touch controls and tutorial on a phone, the PC tutorial on a PC.
    /// </summary>
    public static class LevelScene
    {
        // Layers: 0 floor, 8 / 9 a pallet's boards on the fork's side / the other, 10 the forklift, 11 scenery, 12 glow copies.
        const int ActiveLayer = 8, InactiveLayer = 9, ForkliftLayer = 10, SceneryLayer = 11, GlowLayer = 12;

        /// <summary>
        /// Shared by the floor and every mesh Renderer makes; reassigned each Build, so it must be
        /// set before any helper calls Renderer.
        /// </summary>
        static Material mat;
        /// <summary>
        /// Assigned before Forklift runs, because each wheel's WheelEffects receives it.
        /// </summary>
        static Skidmarks skidmarks;

        public static void Build()
        {
            mat = Make.Material("Standard");
            // Time runs again when the level reloads from the paused game menu.
            Make.Add<InitMenu>("Init");

            // The collider is 1 thick and centred 0.5 down, so its top face lies at y 0, where
            // wheels, pallets and spots stand.
            var floor = Make.Obj("Floor", null, typeof(MeshRenderer));
            var floorCollider = floor.AddComponent<MeshCollider>();
            floorCollider.center = new Vector3(0, -0.5f, 0);
            floorCollider.size = new Vector3(200, 1, 200);
            var floorRenderer = floor.GetComponent<MeshRenderer>();
            floorRenderer.sharedMaterial = mat;
            // Index 0 is the single lightmap set on the next line, a flat 4x4 texture.
            floorRenderer.lightmapIndex = 0;
            LightmapSettings.lightmaps = new[] { new LightmapData { lightmapColor = Texture(new Color(0.6f, 0.6f, 0.5f)) } };
            // Four baked probes, left at their default values.
            LightmapSettings.lightProbes = new LightProbes { bakedProbes = new SphericalHarmonicsL2[4] };
            Make.Obj("LightProbes", null, typeof(LightProbeModifierApplier));
            skidmarks = Make.Add<Skidmarks>("Skidmarks");

            // Built before the camera, whose FPV camera needs the forklift's FPVCamPosition child.
            var forklift = Forklift();

            var cam = Make.Obj("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 2, -3);
            // The chase camera first and on; the camera button cycles through the four.
            cam.AddComponent<ChaseCamera>();
            var fpv = cam.AddComponent<FPVCamera>();
            // Find with a plain name searches direct children, and Forklift creates FPVCamPosition
            // directly under the forklift.
            fpv.CamPosition = forklift.transform.Find("FPVCamPosition");
            fpv.enabled = false;
            cam.AddComponent<ForkCamera>().enabled = false;
            var cinematic = cam.AddComponent<CinematicCamera>();
            // 1 | 1 << 11 is 2049: the default layer plus scenery, leaving out the forklift,
            // pallets and glow copies.
            cinematic.Mask = 1 | 1 << SceneryLayer;
            cinematic.enabled = false;

            // The touch controls' own orthographic camera, far from the level so its colliders meet no level ray.
            var controls = Make.Obj("ControlsCamera", null, typeof(Camera), typeof(CameraCorners));
            controls.transform.position = new Vector3(1000, 1000, 0);
            var controlsCam = controls.GetComponent<Camera>();
            controlsCam.orthographic = true;
            // The orthographic size is half the view height, so the view is 10 units tall;
            // TouchControls places its boxes in these units.
            controlsCam.orthographicSize = 5;

            Pallets();

            var fx = Make.Add<FXManager>("FXManager");
            fx.PalletDestroyedPrefab = Effect("PalletDestroyedFx");
            fx.PalletDeliveredPrefab = Effect("PalletDeliveredFx");
            // The container sits under the delivered effect prefab, so each copy of the effect
            // carries its own.
            Make.Obj("PalletContainer", fx.PalletDeliveredPrefab.transform);
            fx.PalletFxPrefab = Engine.NewPrefab("PalletGlow");
            var glow = fx.PalletFxPrefab.AddComponent<AdvancedGlowEffect>();
            // Helper is the name given to the guide renderers built in Forklift and Pallet.
            glow.SkipName = "Helper";
            glow.EffectMaterial = Make.Material("Glow");
            // A layer mask, 1 << 12, not the layer number 12.
            glow.AssignLayer = 1 << GlowLayer;

            var spots = Make.Add<ForkliftPositions>("ForkliftPositions");
            // Three start spots: the origin and 30 along both x and z in either direction.
            spots.Positions.Add(Spot("ForkliftPosition1", spots.transform, 0, 0, 0));
            spots.Positions.Add(Spot("ForkliftPosition2", spots.transform, 30, 0, 30));
            spots.Positions.Add(Spot("ForkliftPosition3", spots.transform, -30, 0, -30));

            var trial = Make.Add<TimeTrial>("TimeTrial");
            // Values are x, z pairs: ShortPath gets checkpoints at (0, -30), (0, -50) and (20,
            // -50).
            Path(trial, TimeTrialPathId.ShortPath, 0, -30, 0, -50, 20, -50);
            Path(trial, TimeTrialPathId.SpinningPath, -40, 0, -40, 20, -60, 20, -60, 0);
            Path(trial, TimeTrialPathId.LongPath, 40, 0, 40, 30, 60, 30, 60, -30, 40, -30);
            Path(trial, TimeTrialPathId.StuntPath, 0, 60, 20, 70, 40, 60);

            // The platforms and the rotator sit on the scenery layer, which both the fork's
            // down-ray mask and the cinematic camera's mask include.
            var moving = Make.Obj("PlatformMoving", null, typeof(BoxCollider));
            moving.tag = "MovingPlatform";
            moving.layer = SceneryLayer;
            moving.transform.position = new Vector3(-30, 0, -60);
            var mover = moving.AddComponent<PlatformMoving>();
            mover.EaseCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // Two path points, zero and 10 along z, with PathRelativeToTransform set.
            mover.Path = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 10) };
            mover.PathRelativeToTransform = true;
            var rotating = Make.Obj("PlatformRotating", null, typeof(BoxCollider));
            rotating.layer = SceneryLayer;
            rotating.transform.position = new Vector3(30, 0, -60);
            rotating.AddComponent<PlatformRotating>().EaseCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            var rotator = Make.Obj("PhysicsRotator", null, typeof(BoxCollider));
            rotator.layer = SceneryLayer;
            rotator.transform.position = new Vector3(0, 0, -80);
            rotator.AddComponent<PhysicsRotator>().AutoRotation = true;

            var canvas = Make.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas));
            canvas.tag = "Canvas";
            // Sets the canvas size whose rect width Commands.OffCanvas measures slides against.
            canvas.GetComponent<RectTransform>().sizeDelta = Make.CanvasSize;
            var scroller = Make.Obj("ScrollingImage", canvas.transform, typeof(RawImage));
            scroller.GetComponent<RawImage>().texture = Texture(Color.gray);
            scroller.AddComponent<RawImageScroller>().ScrollDir = 0.1f;
            Hud(canvas.transform);

            // Exactly one tutorial is built: the PC one or the touch one.
            if (PlatformHelper.IsPC)
            {
                var tutorial = Systems.PanelPrefab("InstructionsPC");
                tutorial.transform.SetParent(canvas.transform, false);
                Make.Text("Text", tutorial.transform, "Drive, brake and move the forks with the keyboard");
                var instructions = tutorial.AddComponent<InstructionsPC>();
                instructions.ContinueBtn = Make.Button("ContinueBtn", tutorial.transform, "Continue");
                instructions.ControlsBtn = Make.Button("ControlsBtn", tutorial.transform, "Controls");
                // The forklift's EnableGameObject was added in Forklift, so Forklift must have run
                // before this listener is attached.
                instructions.ContinueBtn.onClick.AddListener(forklift.GetComponent<EnableGameObject>().EnableObject);
                instructions.ControlsPanelPrefab = Systems.PanelPrefab("ControlMapper");
                // The control mapper panel is a prefab; its close button is built as its child.
                var mapper = instructions.ControlsPanelPrefab.AddComponent<ControlMapper>();
                mapper.CloseButton = Make.Button("ControlMapperCloseBtn", mapper.transform, "Close");
            }
            else
            {
                var user = forklift.GetComponent<ForkliftUserControl>();
                // Must run before ReversalSwitch is read below, since TouchControls is what sets
                // user.DirectionSwitch.
                TouchControls(controls.transform, user);
                var tutorial = Make.Obj("Instructions", canvas.transform, typeof(RectTransform));
                var instructions = tutorial.AddComponent<Instructions>();
                instructions.Steps = new List<GameObject>();
                instructions.NextBtnOffset = new List<Vector2>();
                var steps = new[] { "Turn the wheel to steer", "Press the pedals to drive and brake", "Push the stick to lift the forks" };
                // Steps and NextBtnOffset grow together, one (0, -300) offset per step, the steps
                // named Step1 to Step3.
                for (int i = 0; i < steps.Length; i++)
                {
                    instructions.Steps.Add(Make.Text("Step" + (i + 1), tutorial.transform, steps[i]).gameObject);
                    instructions.NextBtnOffset.Add(new Vector2(0, -300));
                }
                instructions.NextBtn = Make.Button("NextBtn", tutorial.transform, "Next");
                instructions.NextBtn.onClick.AddListener(forklift.GetComponent<EnableGameObject>().EnableObject);
                instructions.ReversalSwitch = user.DirectionSwitch;
            }
        }

        static GameObject Forklift()
        {
            // Tagged Player on layer 10, which the fork's down-ray mask and the cinematic camera's
            // mask both leave out.
            var go = Make.Obj("Forklift");
            go.tag = "Player";
            go.layer = ForkliftLayer;
            go.AddComponent<Rigidbody>().mass = 1500;
            var body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0, 1, 0);
            // 1.2 wide, 2 tall and 2 long, centred 1 up, so the body spans y 0 to 2 and z -1 to 1.
            body.size = new Vector3(1.2f, 2, 2);
            var bodyMesh = Renderer("Body", go.transform, 0, 1, 0);
            bodyMesh.gameObject.AddComponent<SetLightprobeTransform>();
            // Hidden at load; the tutorial's Continue (PC) or Next (phone) button switches them on.
            var headlights = Make.Obj("Headlights", go.transform);
            go.AddComponent<EnableGameObject>().GameObjectToEnable = headlights;

            // Mast in front of the body, the fork holder rising in it, the side-shifting fork on the holder.
            var mast = Make.Obj("Mast", go.transform);
            // 1.1 ahead of the forklift's centre, just past the body's front face at z 1.
            mast.transform.localPosition = new Vector3(0, 0, 1.1f);
            var holder = Make.Obj("ForkHolder", mast.transform);
            holder.transform.localPosition = new Vector3(0, 0.05f, 0);
            var fork = Make.Obj("Fork", holder.transform);
            var forkRay = Make.Obj("DownRayOrigin", fork.transform);
            // 0.6 forward along the fork from its base.
            forkRay.transform.localPosition = new Vector3(0, 0, 0.6f);

            var forkController = go.AddComponent<ForkliftForkController>();
            forkController.Fork = fork.transform;
            forkController.ForkHolder = holder.transform;
            forkController.Mast = mast.transform;
            forkController.DownRayOrigin = forkRay.transform;
            // 1 | 1 << 8 | 1 << 11 is 2305: default layer, fork-side pallet boards and scenery, so
            // the ray skips the forklift and far-side boards on layer 9.
            forkController.DownRayMask = 1 | 1 << ActiveLayer | 1 << SceneryLayer;
            forkController.ForkAudioSource = Make.Add<AudioSource>("ForkSound", go.transform);
            forkController.ForkAudioSource.clip = Systems.Clip("Fork");
            forkController.HelperRenderer = Renderer("Helper", fork.transform, 0, 0, 1);
            forkController.VerticalHelper = Make.Obj("VerticalHelper", fork.transform);
            forkController.HelperMaterial = Make.Material("Helper");
            forkController.InactiveHelper = Texture(Color.white);
            // White marks the helper inactive, green active.
            forkController.ActiveHelper = Texture(Color.green);

            var player = go.GetComponent<Player>();
            player.Fork = fork.transform;
            player.PalletLocator = Make.Obj("PalletLocator", go.transform).transform;
            // 2.5 above the forklift's origin.
            player.PalletLocator.localPosition = new Vector3(0, 2.5f, 0);

            // Wheels 0, 1 drive at the front, 2, 3 steer at the back.
            var colliders = new WheelCollider[4];
            var meshes = new GameObject[4];
            var names = new[] { "FL", "FR", "RL", "RR" };
            for (int i = 0; i < 4; i++)
            {
                // i % 2 picks left or right and i < 2 front or back: FL is (-0.6, 0.3, 0.7), RR
                // (0.6, 0.3, -0.7); with radius 0.3 each wheel's bottom sits at y 0.
                var pos = new Vector3(i % 2 == 0 ? -0.6f : 0.6f, 0.3f, i < 2 ? 0.7f : -0.7f);
                colliders[i] = Make.Add<WheelCollider>("Wheel" + names[i], go.transform);
                colliders[i].transform.localPosition = pos;
                colliders[i].radius = 0.3f;
                colliders[i].gameObject.AddComponent<WheelEffects>().Skidmarks = skidmarks;
                // Each mesh is a sibling at its collider's position under the forklift, not the
                // collider's child.
                meshes[i] = Renderer("WheelMesh" + names[i], go.transform, pos.x, pos.y, pos.z).gameObject;
            }
            var centerOfMass = Make.Obj("CenterOfMass", go.transform);
            centerOfMass.transform.localPosition = new Vector3(0, 0.5f, 0);
            var controller = go.AddComponent<ForkliftController>();
            // Fields are named as strings, so renaming a ForkliftController field is not caught at
            // compile time.
            Make.Field(controller, "WheelColliders", colliders);
            Make.Field(controller, "WheelMeshes", meshes);
            // Centre of mass 0.5 up, below the body collider's centre at 1.
            Make.Field(controller, "centerOfMassOffset", centerOfMass.transform);
            Make.Field(controller, "MaximumSteerAngle", 45f);
            Make.Field(controller, "Topspeed", 20f);
            Make.Field(controller, "SpeedType", SpeedType.KPH);

            var op = Make.Obj("Operator", go.transform);
            op.transform.localPosition = new Vector3(0, 1, -0.2f);
            var ragdoll = op.AddComponent<RagdollEffect>();
            ragdoll.Spine1 = Make.Obj("Spine1", op.transform).transform;
            // Spine1, Spine2 and Neck are nested, each the child of the one before.
            ragdoll.Spine2 = Make.Obj("Spine2", ragdoll.Spine1).transform;
            ragdoll.Neck = Make.Obj("Neck", ragdoll.Spine2).transform;
            var user = go.AddComponent<ForkliftUserControl>();
            user.OperatorSteeringWheel = Make.Obj("OperatorSteeringWheel", op.transform).transform;
            user.OperatorForkStick = Make.Obj("OperatorForkStick", op.transform).transform;
            var fpv = Make.Obj("FPVCamPosition", go.transform);
            // The FPV camera set up in Build finds this child by its name.
            fpv.transform.localPosition = new Vector3(0, 2, 0);

            go.AddComponent<AudioSource>().clip = Systems.Clip("Crash");
            go.AddComponent<CollisionAudioExtra>();
            go.AddComponent<ForceFeedback>();
            var engine = Make.Obj("EngineSound", go.transform);
            engine.AddComponent<AudioSource>().clip = Systems.Clip("Engine");
            engine.AddComponent<EngineAudio>();
            go.AddComponent<PathRecorder>();

            var light = go.AddComponent<LightmapLightApproximatorV2>();
            // Mask 1 is only the default layer, the floor's.
            light.Mask = 1;
            light.UpdateInterval = 0.5f;
            light.AffectedRenderers = new List<Renderer> { bodyMesh };
            // A single ray caster 0.3 up, at wheel-centre height.
            light.RayCasterTransforms = new List<Transform> { Spot("RayCaster", go.transform, 0, 0.3f, 0) };

            Make.ShadowCamera(go.transform, false);

            Make.Customizable(go.transform, fork.transform);
            return go;
        }

        /// <summary>Ten pallet types, some at skill 0, the rest unlocked by deliveries; six positions from difficulty -1 up.</summary>
        static void Pallets()
        {
            var target = Engine.NewPrefab("PalletTarget");
            target.AddComponent<MeshRenderer>().sharedMaterial = mat;
            var palletTarget = target.AddComponent<PalletTarget>();
            palletTarget.InactiveMaterial = Make.Material("TargetInactive");
            palletTarget.ActiveMaterial = Make.Material("TargetActive");
            // One target prefab, handed to the PalletManager.
            Make.Add<PalletManager>("PalletManager").PalletTargetPrefab = target;

            var bubble = Engine.NewPrefab("SpeechBubble");
            bubble.AddComponent<RectTransform>();
            bubble.AddComponent<GuiFollowTransform>();
            // The speech bubble prefab is made once and shared by every pallet type.
            Make.Text("Text", bubble.transform);

            var map = Make.Add<PalletMap>("PalletMap");
            int skill = 0;
            foreach (PalletMap.PalletType type in Enum.GetValues(typeof(PalletMap.PalletType)))
                map.Entries.Add(new PalletMap.Entry { Key = type, Value = Pallet(type, skill++ / 3, bubble) });

            var spots = Make.Obj("PalletPositions");
            int[] difficulties = { -1, -1, 0, 0, 1, 2 };
            for (int i = 0; i < difficulties.Length; i++)
            {
                // Two columns at x -20 and 20, rows every 20 along z from -20: position 1 is (-20,
                // 0, -20) at difficulty -1, position 6 is (20, 0, 20) at difficulty 2.
                var spot = Spot("PalletPosition" + (i + 1), spots.transform, i % 2 == 0 ? -20 : 20, 0, 20 * (i / 2) - 20);
                spot.gameObject.tag = "PalletPosition";
                spot.gameObject.AddComponent<PalletPosition>().Difficulty = difficulties[i];
            }
        }

        /// <summary>
        /// A pallet 1.2 x 1 with its deck 0.11-0.15 above its foot: a fork under the deck sees it with its upward ray.
        /// </summary>
        static GameObject Pallet(PalletMap.PalletType type, int skill, GameObject bubble)
        {
            // Called once per pallet type, each call making its own prefab.
            var go = Engine.NewPrefab("Pallet");
            go.tag = "Pallet";
            // Starts on the inactive layer; the Pallet component is given both layer numbers
            // below.
            go.layer = InactiveLayer;
            go.AddComponent<Rigidbody>().mass = 100;
            var deck = go.AddComponent<BoxCollider>();
            deck.center = new Vector3(0, 0.13f, 0);
            // 1.2 wide and 1 deep, the same footprint as each board.
            deck.size = new Vector3(1.2f, 0.04f, 1);
            var mesh = Renderer("Mesh", go.transform, 0, 0.5f, 0);
            var pallet = go.AddComponent<Pallet>();
            pallet.ZColliders = Board("ZColliders", go.transform);
            // Two board colliders, both on the inactive layer, spanning y 0 to 0.02.
            pallet.XColliders = Board("XColliders", go.transform);
            pallet.ActiveLayer = ActiveLayer;
            pallet.InactiveLayer = InactiveLayer;
            // 0.3 up, above the deck's 0.11 to 0.15.
            pallet.CenterOfMass = new Vector3(0, 0.3f, 0);
            pallet.VisualCenter = Spot("VisualCenter", go.transform, 0, 0.5f, 0);
            // 0.06 up and 1 behind the pallet's centre.
            pallet.HelperRenderer = Renderer("Helper", go.transform, 0, 0.06f, -1);
            pallet.PalletType = type;
            pallet.SkillLevel = skill;
            var speech = go.GetComponent<SpeechBubbleController>();
            speech.SpeechBubblePrefab = bubble;
            // The bubble's mask covers only the scenery layer.
            speech.Mask = 1 << SceneryLayer;
            var light = go.AddComponent<LightmapLightApproximatorV2>();
            light.Mask = 1;
            light.UpdateInterval = 0.5f;
            light.AffectedRenderers = new List<Renderer> { mesh };
            // Same lighting set-up as the forklift, with the ray caster 0.05 up.
            light.RayCasterTransforms = new List<Transform> { Spot("RayCaster", go.transform, 0, 0.05f, 0) };
            return go;
        }

        /// <summary>An effect that pops in and removes itself (with a delivered pallet in its container) after 2.5 s.</summary>
        static GameObject Effect(string name)
        {
            var go = Engine.NewPrefab(name);
            go.AddComponent<Text>();
            go.AddComponent<TextEffectAnimator>();
            return go;
        }

        static GameObject Board(string name, Transform parent)
        {
            var box = Make.Add<BoxCollider>(name, parent);
            box.gameObject.layer = InactiveLayer;
            box.center = new Vector3(0, 0.01f, 0);
            // 0.02 thick from y 0, covering the full 1.2 by 1 footprint.
            box.size = new Vector3(1.2f, 0.02f, 1);
            return box.gameObject;
        }

        static void Path(TimeTrial trial, TimeTrialPathId id, params float[] xz)
        {
            var path = new TimeTrial.PathCheckpoints { Path = id };
            var parent = Make.Obj(id.ToString(), trial.transform);
            // Pairs of x, z; an odd trailing value is dropped by the integer division, and
            // checkpoints are named path plus index, such as ShortPath0.
            for (int i = 0; i < xz.Length / 2; i++)
            {
                // Hidden until the trial on this path shows them.
                path.Checkpoints.Add(Spot(id.ToString() + i, parent.transform, xz[2 * i], 0, xz[2 * i + 1]));
                path.Checkpoints[i].gameObject.SetActive(false);
            }
            trial.Paths.Add(path);
        }

        static void Hud(Transform canvas)
        {
            var hud = Make.Obj("Hud", canvas, typeof(RectTransform)).AddComponent<Hud>();
            var t = hud.transform;
            hud.MissionObjectiveText = Make.Text("MissionObjectiveText", t);
            hud.PalletsDeliveredText = Make.Text("PalletsDeliveredText", t);
            hud.ScoreText = Make.Text("ScoreText", t);
            hud.RankText = Make.Text("RankText", t);
            hud.PalletTimeText = Make.Text("PalletTimeText", t);
            hud.PalletTimeFractionText = Make.Text("PalletTimeFractionText", t);
            hud.GameMenuButton = Make.Button("GameMenuButton", t, "Menu");
            var camButton = Make.Button("CameraSwitchButton", t, "Cam");
            camButton.gameObject.AddComponent<CameraSwitchButton>();
            hud.TimeTrial = Make.Obj("TimeTrialHud", t, typeof(RectTransform)).AddComponent<TimeTrialHud>();
            hud.TimeTrial.TimeText = Make.Text("TimeText", hud.TimeTrial.transform);
            hud.TimeTrial.TimeFractionText = Make.Text("TimeFractionText", hud.TimeTrial.transform);
            hud.TimeTrial.BestTimeText = Make.Text("BestTimeText", hud.TimeTrial.transform);
            hud.TimeTrial.CheckpointText = Make.Text("CheckpointText", hud.TimeTrial.transform);
            // Seven objects hidden with the menu; the two pallet time texts are not in the list,
            // so they are not passed to Make.Slide.
            hud.HideOnMenu = new List<GameObject>
            {
                hud.MissionObjectiveText.gameObject, hud.PalletsDeliveredText.gameObject, hud.ScoreText.gameObject,
                hud.RankText.gameObject, hud.GameMenuButton.gameObject, camButton.gameObject, hud.TimeTrial.gameObject
            };
            foreach (var go in hud.HideOnMenu)
                Make.Slide(go);

            var menu = Systems.PanelPrefab("GameMenu");
            menu.AddComponent<Anim>();
            var gameMenu = menu.AddComponent<GameMenu>();
            gameMenu.ResetForkliftButton = Make.Button("ResetForkliftButton", menu.transform, "Reset forklift");
            gameMenu.TimeTrialButton = Make.Button("TimeTrialButton", menu.transform, "Time trial");
            gameMenu.InstructionsButton = Make.Button("InstructionsButton", menu.transform, "Instructions");
            Make.AudioBtn("MusicButton", menu.transform, AudioButton.AudioGroup.Music);
            Make.AudioBtn("SfxButton", menu.transform, AudioButton.AudioGroup.Sfx);
            // The main menu button loads the Menu scene through LoadSceneButton.
            Make.Button("MainMenuButton", menu.transform, "Main menu").gameObject.AddComponent<LoadSceneButton>().SceneName = SceneLoader.Scene.Menu;
            Make.Button("QuitButton", menu.transform, "Quit").gameObject.AddComponent<QuitButton>();
            gameMenu.CloseButton = Systems.CloseButton(menu, "CloseButton");
            hud.GameMenuPrefab = menu;

            var popup = Engine.NewPrefab("PalletDeliveredPopup");
            popup.AddComponent<Link>();
            var popup3D = popup.AddComponent<PalletDeliveredPopup3D>();
            // TextMesh labels rather than UI Text, which Commands.Screen lists through its
            // TextMesh check.
            popup3D.Title = Make.Add<TextMesh>("Title", popup.transform);
            popup3D.Stats1 = Make.Add<TextMesh>("Stats1", popup.transform);
            popup3D.Stats2 = Make.Add<TextMesh>("Stats2", popup.transform);
            popup3D.Stats3 = Make.Add<TextMesh>("Stats3", popup.transform);
            popup3D.StatsValue1 = Make.Add<TextMesh>("StatsValue1", popup.transform);
            popup3D.StatsValue2 = Make.Add<TextMesh>("StatsValue2", popup.transform);
            popup3D.StatsValue3 = Make.Add<TextMesh>("StatsValue3", popup.transform);
            hud.PalletDeliveredPrefab = popup;

            var result = Systems.PanelPrefab("TimeTrialResult");
            result.AddComponent<Link>();
            var trialResult = result.AddComponent<TimeTrialResult>();
            trialResult.TimeText = Make.Text("TimeText", result.transform);
            trialResult.PriorTimeText = Make.Text("PriorTimeText", result.transform);
            trialResult.RecordText = Make.Text("RecordText", result.transform);
            trialResult.RetryBtn = Make.Button("RetryBtn", result.transform, "Retry");
            trialResult.CloseBtn = Make.Button("CloseBtn", result.transform, "Close");
            trialResult.SocialBtn = Make.Button("SocialBtn", result.transform, "Leaderboard");
            hud.TimeTrialResultPrefab = result;

            var flavor = Engine.NewPrefab("PalletDeliveredFlavorText");
            flavor.AddComponent<RectTransform>();
            flavor.AddComponent<Link>();
            var flavorText = flavor.AddComponent<PalletDeliveredFlavorText>();
            flavorText.Colors = new List<Color> { Color.yellow, Color.green, Color.cyan };
            foreach (var phrase in new[] { "Nice!", "Great job!", "Smooth delivery!" })
                flavorText.Phrases.Add(new PalletDeliveredFlavorText.PhraseData { Text = phrase, Audio = Systems.Clip(phrase) });
            Make.Text("Text", flavor.transform);
            hud.PalletDeliveredFlavorTextPrefab = flavor;

            // Made like the prefabs from Effect, a Text plus a TextEffectAnimator, but assigned
            // straight to the HUD.
            hud.AnimatedTextPrefab = Engine.NewPrefab("AnimatedText");
            hud.AnimatedTextPrefab.AddComponent<Text>();
            hud.AnimatedTextPrefab.AddComponent<TextEffectAnimator>();
        }

        /// <summary>
        /// Steering wheel at the bottom left; throttle, brake, direction switch and fork stick at the bottom right.
        /// </summary>
        static void TouchControls(Transform camera, ForkliftUserControl user)
        {
            var corners = camera.GetComponent<CameraCorners>();
            var left = Make.Add<AlignToCorner>("LeftControls", camera);
            left.Corners = corners;
            left.Corner = CameraCorners.CornerType.BottomLeft;
            var right = Make.Add<AlignToCorner>("RightControls", camera);
            right.Corners = corners;
            right.Corner = CameraCorners.CornerType.BottomRigh;

            // Boxes sit relative to their corner in the controls camera's units: the wheel's 4 by
            // 4 box centred at (2.5, 2.5) spans 0.5 to 4.5 in x and y from the bottom left.
            var wheel = Control<SteeringWheel>("SteeringWheel", left.transform, 2.5f, 2.5f, 4, 4);
            wheel.SteeringWheelModel = Make.Obj("SteeringWheelModel", wheel.transform).transform;
            // Negative x moves left from the bottom right: the throttle spans x -2.25 to -0.75 and
            // the brake -4.25 to -2.75, both y 0.5 to 3.5.
            user.ThrottlePedal = Control<Pedal>("ThrottlePedal", right.transform, -1.5f, 2, 1.5f, 3);
            user.BreakPedal = Control<Pedal>("BrakePedal", right.transform, -3.5f, 2, 1.5f, 3);
            // The switch and the stick sit above the pedals, centred at y 5.
            user.DirectionSwitch = Control<Switch>("DirectionSwitch", right.transform, -1.5f, 5, 1, 1);
            user.DirectionSwitch.Status = true;
            user.ForkStick = Control<JoyStick>("ForkStick", right.transform, -3.5f, 5, 1, 1.5f);
            user.ForkStick.AngleMul = 320;
        }

        static T Control<T>(string name, Transform parent, float x, float y, float width, float height) where T : BaseController
        {
            var box = Make.Add<BoxCollider>(name, parent);
            box.transform.localPosition = new Vector3(x, y, 0);
            // 0.5 deep in z; the control component shares the collider's object.
            box.size = new Vector3(width, height, 0.5f);
            return box.gameObject.AddComponent<T>();
        }

        static Transform Spot(string name, Transform parent, float x, float y, float z)
        {
            var go = Make.Obj(name, parent);
            go.transform.localPosition = new Vector3(x, y, z);
            return go.transform;
        }

        static MeshRenderer Renderer(string name, Transform parent, float x, float y, float z)
        {
            var r = Spot(name, parent, x, y, z).gameObject.AddComponent<MeshRenderer>();
            // Uses the shared mat, so Build must have set it first.
            r.sharedMaterial = mat;
            return r;
        }

        static Texture2D Texture(Color color)
        {
            // Every one of the 16 pixels gets the same colour.
            var tex = new Texture2D(4, 4);
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                    tex.SetPixel(x, y, color);
            return tex;
        }
    }
}
