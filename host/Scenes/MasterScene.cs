using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SmooshyHost
{
    // scn_master's objects: the camera, the rooms (backgrounds, positions, lights, plates, gift) and the UIManager canvas.
    public static partial class Home
    {
        static UIManager ui;
        static FoodUIManager foodUI;
        static readonly List<SetTextMeshPro> texts = new List<SetTextMeshPro>();

        public static void Build(GameObject managers)
        {
            texts.Clear();
            Kit.Obj("Main Camera", new Vector3(0f, 0f, -5f), null, "MainCamera").AddComponent<Camera>();
            Kit.Obj("EventSystem").AddComponent<EventSystem>();

            GameObject canvas = Kit.Obj("UIManager", null, "UIManager");
            ui = canvas.AddComponent<UIManager>();
            canvas.AddComponent<TutorialManager>();
            foodUI = canvas.AddComponent<FoodUIManager>();
            ui.tutorialManager = canvas.GetComponent<TutorialManager>();
            ui.lootBox = LootBox();

            Rooms();
            Hud();
            Screens(managers.GetComponent<LocalisationManager>());
            PopUps();
            GameObject pointers = Kit.Obj("tutorialPointers", canvas.transform);
            ui.tutorialManager.tutorialPointers = new GameObject[15];
            for (int i = 0; i < 15; i++)
                (ui.tutorialManager.tutorialPointers[i] = Kit.Obj("tutorialPointer" + i, pointers.transform, null, false)).AddComponent<TutorialPointer>();
        }

        static void Rooms()
        {
            BackgroundManager backgrounds = Kit.Obj("backgroundManager").AddComponent<BackgroundManager>();
            ui.backgroundManager = backgrounds;
            GameObject kitchen = null, livingRoom = null;
            foreach (string room in new[] { "happy", "hunger", "sleep", "bestie", "customization" })
            {
                GameObject background = Kit.Field(backgrounds, room + "Background", null, false);
                background.transform.position = new Vector3(0f, 0f, 3f);
                background.AddComponent<SpriteRenderer>().sprite = Kit.Sprite(room + "Room");
                if (room == "hunger") kitchen = background;
                if (room == "happy") livingRoom = background;
            }
            foreach (var plate in new[] { ("plateLeft", -1f, -2f), ("plateMiddle", 0f, -2.2f), ("plateRight", 1f, -2f) })
                Kit.Field(foodUI, plate.Item1, kitchen.transform).transform.position = new Vector3(plate.Item2, plate.Item3, 0f);

            GameObject gift = Kit.Obj("gift", livingRoom.transform);
            gift.transform.position = new Vector3(-1.1f, -1.9f, 0f);
            gift.AddComponent<Gift>();
            gift.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            Kit.Obj("model", gift.transform);

            Vector3[] pets = { new Vector3(0.6f, -1f, 0f), new Vector3(0f, -1f, 0f), new Vector3(-0.6f, -1f, 0f), new Vector3(0f, -1f, 0f) };
            Vector3[] besties = { new Vector3(1.2f, -1.6f, 1f), new Vector3(0.6f, -1.1f, 0f), new Vector3(1.2f, 0.6f, 1f), new Vector3(-1.2f, -1.6f, 1f) };
            ui.smooshyPositions = new GameObject[4];
            ui.bestiePositions = new GameObject[4];
            ui.smooshyDirectionalLights = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                ui.smooshyPositions[i] = Kit.Obj("smooshyPositions" + i, pets[i]);
                ui.bestiePositions[i] = Kit.Obj("bestiePositions" + i, besties[i]);
                ui.smooshyDirectionalLights[i] = Kit.Obj("smooshyDirectionalLights" + i, new Vector3(0f, 5f, -3f), null, null, false);
            }
        }

        // The home HUD on meterPanel: the meters (the room buttons), their glows, the top panel and each room's buttons.
        static void Hud()
        {
            Transform panel = Field("meterPanel", ui.transform).transform;
            Meter<HungerMeter>("hungerMeter", panel, "HungerScreen");
            Meter<HappyMeter>("happyMeter", panel, "HappyScreen");
            Meter<Component>("sleepMeter", panel, "SleepScreen");
            Meter<Component>("bestieMeter", panel, "BestieScreen");
            foreach (string glow in new[] { "happyMeterGlow", "hungerMeterGlow", "sleepMeterGlow", "bestieMeterGlow" })
                Field(glow, panel, false);

            Transform top = Field("topPanel", ui.transform).transform;
            GameObject level = FieldButton("levelScreenButton", top, ui.OpenLevelScreen);
            LevelProgressWheel wheel = level.AddComponent<LevelProgressWheel>();
            wheel.progressFill = Kit.Field<Image>(wheel, "progressFill");
            wheel.label = Kit.Field<TextMeshProUGUI>(wheel, "label");
            Kit.Label("candyCount", FieldButton("candyContainerButton", top, () => ui.SwitchAdditionalScreen("CandyShopScreen")).transform);
            Kit.Label("iceCreamCount", FieldButton("iceCreamContainerButton", top, () => ui.SwitchAdditionalScreen("CandyShopScreen")).transform);
            Btn("smooshyShopButton", top, ui.OpenSmooshyShop);

            Transform happy = Page("happyScreen", panel);
            Btn("wardrobeButton", happy, () => ui.SwitchMainScreen("CustomizationScreen"));
            Page("hungerScreen", panel);
            Page("sleepScreen", panel);
            Page("bestieScreen", panel);
            Customization(Page("customizationScreen", panel));

            Transform feed = Field("feedButtons", panel, false).transform;
            Btn("foodShopButton", feed, ui.OpenFoodShop);
            foreach (string side in new[] { "Left", "Middle", "Right" })
            {
                Kit.Field<TextMeshProUGUI>(foodUI, "label" + side, feed, false);
                Kit.Field(foodUI, "foodShop" + side + "Button", feed).AddComponent<Button>().onClick.AddListener(ui.OpenFoodShop);
            }
            FieldButton("lampButton", panel, ui.LampButtonPressed, false);
            FieldButton("sleepCandyButton", panel, ui.SleepCandyButtonPressed, false);
            FieldButton("sleepAdButton", panel, ui.PlayAd, false);
            FieldButton("discoButton", panel, ui.DiscoButtonPressed, false);
            FieldButton("playMinigameButton", panel, ui.OpenMinigameScreen, false);
        }

        static void Meter<T>(string field, Transform panel, string room) where T : Component
        {
            GameObject meter = FieldButton(field, panel, () => ui.SwitchMainScreen(room));
            Text(field + "Title", meter.transform);
            if (typeof(T) == typeof(Component))
                return;
            Component script = meter.AddComponent<T>();
            Kit.Set(script, "uiManager", ui);
            Kit.Field<TextMeshProUGUI>(script, "label");
            Kit.Field<Slider>(script, "slider");
        }

        // ---- small builders
        static GameObject Field(string field, Transform parent, bool active = true)
        {
            return Kit.Field(ui, field, parent, active);
        }

        static GameObject FieldButton(string field, Transform parent, UnityAction call, bool active = true)
        {
            GameObject go = Field(field, parent, active);
            Button button = go.AddComponent<Button>();
            if (call != null)
                button.onClick.AddListener(call);
            return go;
        }

        static Transform Page(string field, Transform parent)
        {
            return Field(field, parent, false).transform;
        }

        static Button Btn(string name, Transform parent, params UnityAction[] calls)
        {
            Button button = Kit.Button(name, parent, null);
            foreach (UnityAction call in calls)
                button.onClick.AddListener(call);
            return button;
        }

        // A localised label: SetTextMeshPro sets its text, font and size from LocalisationManager.
        static TextMeshPro Text(string id, Transform parent)
        {
            GameObject go = Kit.Obj(id, parent);
            TextMeshPro label = go.AddComponent<TextMeshPro>();
            SetTextMeshPro set = go.AddComponent<SetTextMeshPro>();
            Kit.Set(set, "ID", id);
            Kit.Set(set, "enSize", 36f);
            Kit.Set(set, "jpSize", 30f);
            Kit.Set(set, "updateOnEnable", true);
            texts.Add(set);
            return label;
        }
    }
}
