using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SmooshyHost
{
    // scn_misc_ar-smooshy: the AR session, the game world that the session puts on a plane (ARSmooshyController and its
    // modules on one object at a tenth of a metre; the modules' prefabs keep their size in metres when parented to it)
    // and its canvas. scn_misc_selfie and scn_misc_ar-selfie: the selfie controller (it makes the equipped pet) and its canvas.
    public static partial class Scenes
    {
        public static void ARSmooshy()
        {
            Camera camera = GameCamera(false);
            camera.transform.localPosition = Vector3.zero;
            camera.transform.localRotation = Quaternion.Euler(35f, 180f, 0f);
            camera.nearClipPlane = 0.05f;
            MyUnityARCameraManager session = Kit.Obj("ARSession").AddComponent<MyUnityARCameraManager>();
            ARCoreController arCore = Kit.Obj("ARCoreController").AddComponent<ARCoreController>();
            GameObject world = Kit.Obj("ARWorld", new Vector3(0f, 1f, 0f));
            arCore.gameWorld = world.transform;

            GameObject ar = Kit.Obj("ARSmooshy", world.transform);
            ar.transform.localScale = Vector3.one * 0.1f;
            ARSmooshyController hub = ar.AddComponent<ARSmooshyController>();
            ar.AddComponent<SSPreviewAndSave>();
            ar.AddComponent<MyNativeShare>();
            ARSmooshyFoodController food = ar.AddComponent<ARSmooshyFoodController>();
            ARSmooshyShuffleController shuffle = ar.AddComponent<ARSmooshyShuffleController>();
            ARSmooshyTargetsController targets = ar.AddComponent<ARSmooshyTargetsController>();
            ARSmooshyTrampolineController trampoline = ar.AddComponent<ARSmooshyTrampolineController>();
            hub.SetARCoreController(arCore);
            Kit.Set(hub, "myUnityARCameraManager", session);
            Kit.Field(hub, "generatePlanes", session.transform);
            Box(Kit.Obj("GroundPlane", ar.transform), new Vector3(0f, -1.9f, 0f), new Vector3(40f, 2f, 40f));

            Transform canvas = ScreenshotCanvas(hub, hub.OnShareButtonPressed, hub.OnSaveButtonPressed, hub.OnCancelButtonPressed);
            GameObject setup = Kit.Field(hub, "setupPanel", canvas, false);
            Kit.Button("exitSetupButton", setup.transform, hub.ReturnToMainMenuFromSetup);
            Kit.Label("findPlaneText", Kit.Field(hub, "bottomPanel", setup.transform, false).transform, "Point at the floor");
            Transform place = Kit.Field(hub, "placePanel", setup.transform, false).transform;
            Kit.Label("placeText", place, "Tap to place your Smooshy");
            Kit.Button("placeButton", place, hub.InitGame);

            GameObject game = Kit.Field(hub, "gamePanel", canvas, false);
            foreach (Component module in new Component[] { food, shuffle, targets, trampoline })
                Kit.Set(module, "gamePanel", game);
            Kit.Button("backButton", game.transform, hub.ResetToSetupMenu);
            Kit.Button("exitGameButton", game.transform, hub.ReturnToMainMenuFromGame);
            Kit.Set(hub, "captureButton", Kit.Button("captureButton", game.transform, hub.OnScreenshotButtonPressed).gameObject);
            Kit.Button("danceButton", game.transform, hub.Dance);
            Kit.Button("feedButton", game.transform, food.InitGame);
            Kit.Button("shuffleButton", game.transform, shuffle.InitGame);
            Kit.Button("targetsButton", game.transform, targets.InitGame);
            Kit.Button("trampolineButton", game.transform, trampoline.InitGame);

            Transform panel = ModulePanel(food, "foodPanel", canvas, food.DestroyGame, null);
            Transform holder = Kit.Field(food, "foodHolder", camera.transform, false).transform;
            holder.localPosition = new Vector3(0f, -0.08f, 0.2f);
            for (int i = 0; i < 3; i++)
            {
                GameObject item = Kit.Obj("food" + (i + 1), new Vector3(0.04f * (i - 1), 0f, 0f), holder, "Food");
                item.layer = LayerMask.NameToLayer("Food");
                Body(item, 0.5f).isKinematic = true;
                item.AddComponent<SphereCollider>().radius = 0.015f;
                item.AddComponent<ARSmooshyFood>();
            }

            panel = ModulePanel(shuffle, "shufflePanel", canvas, shuffle.DestroyGame, shuffle.StartGame);
            Kit.Label(shuffle, "statusText", panel);
            GameObject cone = Kit.Prefab("boxPrefab");
            cone.tag = "Box";
            Box(cone, new Vector3(0f, 0.125f, 0f), new Vector3(0.2f, 0.25f, 0.2f));
            Kit.Field<Animator>(cone.AddComponent<ARSmooshyBox>(), "animator").defaultState = "Open";
            Kit.Set(shuffle, "boxPrefab", cone);

            panel = ModulePanel(targets, "targetsPanel", canvas, targets.DestroyGame, targets.StartGame);
            Kit.Label(targets, "targetsRemainingText", panel);
            Kit.Label(targets, "timeText", panel);
            GameObject pizza = Kit.Prefab("targetProjectilePrefab");
            pizza.layer = LayerMask.NameToLayer("Ignore Smooshy");
            Body(pizza, 0.1f);
            pizza.AddComponent<SphereCollider>().radius = 0.03f;
            pizza.AddComponent<ARSmooshyTargetProjectile>();
            Kit.Set(targets, "targetProjectilePrefab", pizza);
            GameObject explosion = Kit.Prefab("explodeParticlePrefab");
            explosion.AddComponent<ParticleSystem>();
            Kit.Set(targets, "explodeParticlePrefab", explosion);
            GameObject[] targetPrefabs = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                targetPrefabs[i] = Kit.Prefab("target" + (i + 1));
                targetPrefabs[i].AddComponent<ARSmooshyTarget>();
                Box(Kit.Obj("board", targetPrefabs[i].transform, "Target"), Vector3.zero, Vector3.one * 0.15f);
            }
            Kit.Set(targets, "targetPrefabs", targetPrefabs);

            panel = ModulePanel(trampoline, "trampolinePanel", canvas, trampoline.DestroyGame, trampoline.StartGame);
            Kit.Label(trampoline, "scoreText", panel);
            GameObject bed = Kit.Prefab("trampolinePrefab");
            bed.tag = "Trampoline";
            Box(bed, new Vector3(0f, -0.06f, 0f), new Vector3(0.4f, 0.04f, 0.4f));
            Kit.Set(trampoline, "trampolinePrefab", bed);
        }

        public static void Selfie()
        {
            GameCamera();
            SelfieScreen();
        }

        public static void ARSelfie()
        {
            GameCamera(false).transform.localPosition = Vector3.zero;
            Kit.Obj("ARFaceSession").AddComponent<MyUnityARFaceMeshManager>();
            SelfieScreen();
        }

        // The selfie's controller beside the screenshot's parts, and its canvas: capture and exit, then share, save or cancel.
        private static void SelfieScreen()
        {
            GameObject go = Kit.Obj("SelfieController");
            SelfieController selfie = go.AddComponent<SelfieController>();
            go.AddComponent<SSPreviewAndSave>();
            go.AddComponent<MyNativeShare>();
            Transform canvas = ScreenshotCanvas(selfie, selfie.OnShareButtonPressed, selfie.OnSaveButtonPressed, selfie.OnCancelButtonPressed);
            Transform game = Kit.Field(selfie, "gamePanel", canvas).transform;
            Kit.Set(selfie, "captureButton", Kit.Button("captureButton", game, selfie.OnScreenshotButtonPressed).gameObject);
            Kit.Button("exitButton", game, selfie.ReturnToMainMenu);
        }

        // The event system and the canvas, with the screenshot panel (off until a picture is taken) of the owner's screenshotPanel field.
        private static Transform ScreenshotCanvas(Component owner, UnityAction share, UnityAction save, UnityAction cancel)
        {
            Kit.Obj("EventSystem").AddComponent<EventSystem>();
            GameObject canvasObject = Kit.Obj("Canvas");
            canvasObject.AddComponent<RectTransform>();
            Transform shot = Kit.Field(owner, "screenshotPanel", canvasObject.transform, false).transform;
            Kit.Label("screenshotText", shot, "Share or save your picture");
            Kit.Button("shareButton", shot, share);
            Kit.Button("saveButton", shot, save);
            Kit.Button("cancelButton", shot, cancel);
            return canvasObject.transform;
        }

        // A module's panel (off until the module starts) with its exit button and, if it has one, its start button.
        private static Transform ModulePanel(Component module, string field, Transform canvas, UnityAction exit, UnityAction start)
        {
            Transform panel = Kit.Field(module, field, canvas, false).transform;
            Kit.Button(field.Replace("Panel", "ExitButton"), panel, exit);
            if (start != null)
                Kit.Set(module, "startButton", Kit.Button("startButton", panel, start).gameObject);
            return panel;
        }

        private static void Box(GameObject go, Vector3 center, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
        }

        private static Rigidbody Body(GameObject go, float mass)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.mass = mass;
            return body;
        }
    }
}
