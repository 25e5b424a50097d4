using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SmooshyHost
{
    // scn_master's full screens (food shop, level, minigames, shops, settings) and pop-ups, under the UIManager canvas.
    public static partial class Home
    {
        static readonly string[] minigames = { "scn_minigame_flappy-smooshy", "scn_minigame_bestie-tower", "scn_minigame_match3", "scn_minigame_memory",
            "scn_minigame_bubbles", "scn_minigame_mushy-jump", "scn_minigame_donut-hop", "scn_minigame_squish-a-smooshy", "scn_minigame_taco-toss",
            "scn_minigame_piano", "scn_minigame_mushy-maze" };

        static void Screens(LocalisationManager languages)
        {
            Transform canvas = ui.transform;
            Transform shop = Page("foodShopScreen", canvas);
            Text("foodShopTitle", shop);
            foodUI.arrowButtonLeft = Btn("arrowButtonLeft", shop, foodUI.ArrowButtonLeftPressed).gameObject;
            foodUI.arrowButtonRight = Btn("arrowButtonRight", shop, foodUI.ArrowButtonRightressed).gameObject;
            foodUI.foodTarget = Kit.Obj("foodTarget", new Vector3(0f, -3f, 0f), shop);
            foodUI.exitButton = Btn("exitButton", shop, foodUI.ExitFoodUI, ui.CloseFoodShop).gameObject;
            Sprite[] currencies = { Kit.Sprite("cone"), Kit.Sprite("candy"), Kit.Sprite("ad") };
            foodUI.foodPages = new GameObject[5];
            for (int id = 0; id < 30; id++)
            {
                if (id % 6 == 0)
                    foodUI.foodPages[id / 6] = Kit.Obj("foodPages" + id / 6, shop, null, id == 0);
                Button button = Btn("foodItem" + id, foodUI.foodPages[id / 6].transform);
                FoodItem item = button.gameObject.AddComponent<FoodItem>();
                button.gameObject.AddComponent<Image>().sprite = Kit.Sprite("food" + id);
                button.onClick.AddListener(item.FoodItemClicked);
                int step = 8;
                button.onClick.AddListener(() => ui.CompleteTutorialStep(step));
                item.foodItemID = id;
                item.foodUIManager = foodUI;
                item.foodTarget = foodUI.foodTarget;
                item.priceText = Kit.Field<TextMeshProUGUI>(item, "priceText");
                item.buttonIcon = Kit.Field<Image>(item, "buttonIcon");
                item.foodTypeSprites = currencies;
            }

            Level(Page("levelScreen", canvas));

            Transform games = Page("minigameScreen", canvas);
            Text("minigameTitle", games);
            foreach (string scene in minigames)
                Btn(scene, games, () => ui.PlayMinigame(scene));
            foreach (string scene in new[] { "scn_misc_ar-smooshy", "scn_misc_selfie", "scn_misc_ar-selfie" })
                Btn(scene, games, () => ui.LoadScene(scene));
            Field("arButtonPointer", Game(games, "scn_misc_ar-smooshy"), false).AddComponent<TutorialPointer>();
            Transform challenge = Field("dailyChallengeInMinigameScreen", games).transform;
            Text("dailyChallengeTitle", challenge);
            Text("dailyChallengeText", challenge);
            foreach (string label in new[] { "dailyChallengeDescription", "dailyChallengeTimeLeft", "dailyChallengeConesReward", "dailyChallengeCandyReward" })
                Kit.Field<TextMeshProUGUI>(ui, label, challenge);
            Text("collectText", FieldButton("collectDailyRewardButton", challenge, ui.CollectDailyReward, false).transform);
            Btn("playDailyChallengeButton", challenge, ui.PlayDailyChallenge);
            FieldButton("playminiGameScreenExitButton", games, ui.CloseMinigameScreen);

            Transform pets = Page("smooshyShopScreen", canvas);
            SmooshyShop petShop = pets.gameObject.AddComponent<SmooshyShop>();
            Text("smooshyShopTitle", pets);
            Transform selected = Kit.Field(petShop, "normalSelectedPanel", pets, false).transform;
            Kit.Field<TextMeshProUGUI>(petShop, "selectedName", selected);
            Kit.Field<TextMeshProUGUI>(petShop, "selectedPrice", selected);
            Kit.Field<Image>(petShop, "selectedImage", selected);
            Text("lockedText", Kit.Field(petShop, "selectedLock", selected, false).transform);
            Btn("normalSelectedBuyButton", selected, petShop.NormalSelectedBuyButtonPressed);
            Btn("normalSelectedExitButton", selected, () => petShop.NormalSelectedExitButtonPressed(true));
            for (int i = 0; i < 21; i++)
            {
                int id = i;
                if (i < 9)
                    Btn("smooshyShopItem" + i, pets, () => petShop.ShowSmooshy(id));
                Btn("bestieShopItem" + i, pets, () => petShop.ShowBestie(id));
            }
            Btn("smooshyShopExitButton", pets, ui.CloseSmooshyShop);

            Transform candy = Page("candyShopScreen", canvas);
            Text("candyShopTitle", candy);
            Kit.Set(ui, "candyProductLabels", Enumerable.Range(0, 4)
                .Select(i => Kit.Label("candyProductLabels" + i, Btn("candyProduct" + i, candy, () => ui.BuyCandyProduct(i)).transform)).ToArray());
            Btn("candyShopExitButton", candy, () => ui.SwitchAdditionalScreen(""));

            Transform parentalLock = Page("parentalLockScreen", canvas);
            ParentalLockScreen question = parentalLock.gameObject.AddComponent<ParentalLockScreen>();
            Text("parentalLockTitle", parentalLock);
            Kit.Field<TextMeshProUGUI>(question, "questionLabel", parentalLock);
            Kit.Set(question, "answerLabels", Enumerable.Range(0, 4)
                .Select(i => Kit.Label("answerLabels" + i, Btn("answer" + i, parentalLock, () => question.OnOptionPressed(i)).transform)).ToArray());
            Btn("parentalLockExitButton", parentalLock, question.CloseScreen);

            Transform agreement = Page("parentalAgreementScreen", canvas);
            ParentalAgreementScreen accept = agreement.gameObject.AddComponent<ParentalAgreementScreen>();
            Text("parentalAgreementText", agreement);
            Btn("acceptButton", agreement, accept.OnAcceptButton);
            Btn("parentalAgreementExitButton", agreement, accept.CloseScreen);

            Transform redeem = Page("redeemScreen", canvas);
            RedeemScreen code = redeem.gameObject.AddComponent<RedeemScreen>();
            Text("redeemTitle", redeem);
            Transform codePanel = Kit.Field(code, "codePanel", redeem).transform;
            Kit.Field<TMP_InputField>(code, "inputField", codePanel);
            Btn("confirmButton", codePanel, code.ConfirmButtonPressed);
            Kit.Field<TextMeshProUGUI>(code, "invalidText", codePanel, false);
            Transform reward = Kit.Field(code, "rewardPanel", redeem, false).transform;
            Kit.Field<TextMeshProUGUI>(code, "candyText", reward);
            Kit.Field<TextMeshProUGUI>(code, "conesText", reward);
            Btn("redeemExitButton", redeem, code.CloseScreen);

            Transform settings = Page("settingsScreen", canvas);
            Text("settingsTitle", settings);
            Text("languageLabel", settings);
            language = new[] { Btn("previousLanguageButton", settings, languages.PreviousLanguage), Btn("nextLanguageButton", settings, languages.NextLanguage) };
            Kit.Label(ui, "musicSwitchLabel", Btn("musicSwitch", settings, () => ui.SwitchSetting("musicOn")).transform);
            Kit.Label(ui, "notificationsSwitchLabel", Btn("notificationsSwitch", settings, () => ui.SwitchSetting("notificationsOn")).transform);
            Btn("redeemButton", settings, () => ui.SwitchAdditionalScreen("RedeemScreen"));
            TextMeshProUGUI links = Kit.Label("linksText", settings, "<link=\"https://www.smooshymushy.com/privacy\">Privacy Policy</link>");
            links.gameObject.AddComponent<OpenHyperlinks>();
            links.transform.localPosition = new Vector3(540f, 1700f, 0f);
            links.rectTransform.sizeDelta = new Vector2(900f, 100f);
            // What the canvas's graphic raycaster would hit: the text's screen rectangle, seen from the main camera at z = 0
            GameObject target = Kit.Obj("linksTextRaycastTarget", links.transform);
            target.transform.position = new Vector3(0f, 2.22f, 0f);
            target.AddComponent<BoxCollider>().size = new Vector3(2.7f, 0.3f, 0.1f);
            Btn("settingsExitButton", settings, () => ui.SwitchAdditionalScreen(""));
        }

        static Button[] language;

        static Transform Game(Transform games, string scene)
        {
            return games.Cast<Transform>().First(t => t.name == scene);
        }

        static void Level(Transform screen)
        {
            LevelUIManager level = screen.gameObject.AddComponent<LevelUIManager>();
            Text("levelTitle", screen);
            level.uiManager = ui;
            level.tileFinished = Kit.Sprite("tileFinished");
            level.tileNormal = Kit.Sprite("tileNormal");
            level.tileSpecial = Kit.Sprite("tileSpecial");
            level.levelContainingSmooshy = new System.Collections.Generic.List<int> { 1, 3, 6, 9, 12, 15, 18, 20 };
            ScrollRect scroll = Kit.Field<ScrollRect>(level, "scrollRect", screen);
            (scroll.viewport = Rect("viewport", scroll.transform)).sizeDelta = new Vector2(1080f, 1920f);
            (scroll.content = Rect("content", scroll.viewport)).sizeDelta = new Vector2(1080f, 3200f);
            level.path = Kit.Field(level, "path", scroll.content);
            level.tiles = new GameObject[20];
            level.presents = new GameObject[20];
            level.checks = new GameObject[20];
            level.particles = new GameObject[20];
            for (int i = 0; i < 20; i++)
            {
                RectTransform tile = Rect("tiles" + i, scroll.content);
                tile.anchoredPosition = new Vector2(0f, 150f * i + 100f);
                tile.gameObject.AddComponent<Image>();
                int tileLevel = i + 1;
                tile.gameObject.AddComponent<Button>().onClick.AddListener(() => { ui.newLevelPopUP.SetActive(true); ui.newLevelPopUP.GetComponent<NewLevelPopUpScreen>().CreateNewPopup(tileLevel); });
                level.tiles[i] = tile.gameObject;
                level.presents[i] = Kit.Obj("presents" + i, tile);
                level.checks[i] = Kit.Obj("checks" + i, tile, null, false);
                (level.particles[i] = Kit.Obj("particles" + i, tile)).AddComponent<ParticleSystem>();
            }
            level.smooshyBoxes = level.levelContainingSmooshy.Select(l => Kit.Obj("smooshyBoxes" + l, level.tiles[l - 1].transform, null, false)).ToList();
            Kit.Field(level, "iceCreamGift", screen);
            Kit.Field(level, "candyGift", screen);
            level.smooshyPlane = Rect("smooshyPlane", scroll.content).gameObject;
            level.exitButton = Btn("exitButton", screen, () => ui.ClosePopUpUI(true)).gameObject;
            level.settingsButton = Btn("settingsButton", screen, () => ui.SwitchAdditionalScreen("SettingsScreen")).gameObject;
        }

        static RectTransform Rect(string name, Transform parent)
        {
            return Kit.Obj(name, parent).AddComponent<RectTransform>();
        }

        static void Customization(Transform screen)
        {
            CustomizationUIManager wardrobe = screen.gameObject.AddComponent<CustomizationUIManager>();
            Text("customizationTitle", screen);
            Kit.Field<TextMeshProUGUI>(wardrobe, "costumeNameLabel");
            Kit.Field<TextMeshProUGUI>(wardrobe, "costumePriceLabel");
            Kit.Field(wardrobe, "buyButton", null, false).AddComponent<Button>().onClick.AddListener(wardrobe.BuyButtonPressed);
            Kit.Field<ParticleSystem>(wardrobe, "celebrationParticles");
            for (int i = 0; i < 6; i++)
            {
                int id = i;
                Btn("costumeButton" + i, screen, () => wardrobe.SelectCostume(id));
            }
            Btn("wardrobeExitButton", screen, () => ui.SwitchMainScreen("HappyScreen"));
        }

        static void PopUps()
        {
            Transform canvas = ui.transform;
            GdprPopUp gdpr = Field("gdprPopUp", canvas, false).AddComponent<GdprPopUp>();
            Text("gdprText", gdpr.transform);
            Btn("gdprYesButton", gdpr.transform, gdpr.YesButtonPressed);
            Btn("gdprNoButton", gdpr.transform, gdpr.NoButtonPressed);
            Text("ageText", Field("agePopUp", canvas, false).transform);

            NewLevelPopUpScreen newLevel = Field("newLevelPopUP", canvas, false).AddComponent<NewLevelPopUpScreen>();
            newLevel.uiManager = ui;
            newLevel.particles = Kit.Field<ParticleSystem>(newLevel, "particles");
            newLevel.levelLabel = Kit.Field<TextMeshProUGUI>(newLevel, "levelLabel");
            newLevel.titleLabel = Kit.Field<TextMeshProUGUI>(newLevel, "titleLabel");
            newLevel.itemContainers = Enumerable.Range(0, 4).Select(i => Btn("itemContainers" + i, newLevel.transform).gameObject).ToArray();
            newLevel.iconImages = newLevel.itemContainers.Select((c, i) => Kit.Obj("iconImages" + i, c.transform).AddComponent<Image>()).ToArray();
            newLevel.itemLabels = newLevel.itemContainers.Select((c, i) => Kit.Label("itemLabels" + i, c.transform)).ToArray();
            newLevel.iconSprites = new[] { "cone", "smooshy", "bestie", "costume", "candy" }.Select(Kit.Sprite).ToArray();
            Btn("newLevelCloseButton", newLevel.transform, newLevel.CloseNewLevelPopUp);

            GameObject discount = Field("discountPopUp", canvas, false);
            Text("discountText", discount.transform);
            Btn("discountShopButton", discount.transform, () => ui.SwitchAdditionalScreen("CandyShopScreen"), () => discount.SetActive(false));
            Btn("discountExitButton", discount.transform, () => discount.SetActive(false));

            OutOfCurrencyPopUp skip = Currency("confirmSleepSkipPopUp");
            Btn("confirmSleepSkipYesButton", skip.transform, skip.PayForSleepWithCandy);
            FieldButton("confirmSleepSkipExitButton", skip.transform, skip.ExitPopup);

            RedeemAnnounceScreen announce = Field("redeemAnnounceScreen", canvas, false).AddComponent<RedeemAnnounceScreen>();
            Text("redeemAnnounceText", announce.transform);
            Btn("redeemAnnounceRedeemButton", announce.transform, announce.OnRedeemButtonPressed);
            Btn("redeemAnnounceExitButton", announce.transform, announce.CloseScreen);

            OutOfCurrencyPopUp cones = Currency("outOfConesPopUp");
            Kit.Field<TextMeshProUGUI>(cones, "outOfConesCandyRequired");
            Btn("outOfConesShopButton", cones.transform, cones.GoToShopFromOutOfCones);
            Btn("outOfConesExitButton", cones.transform, cones.ExitPopup);

            OutOfCurrencyPopUp payCandy = Currency("payWithCandyInsteadPopUp");
            Kit.Field<TextMeshProUGUI>(payCandy, "candyCost");
            Kit.Field<TextMeshProUGUI>(payCandy, "missingCones");
            Btn("payWithCandyButton", payCandy.transform, ui.PayWithCandyInstead);
            Btn("payWithCandyExitButton", payCandy.transform, payCandy.ExitPopup);

            OutOfCurrencyPopUp noCandy = Currency("outOfCandyPopUp", "pre_ui_smooshyOutOfCandyPopUp");
            Btn("outOfCandyShopButton", noCandy.transform, noCandy.GoToShopPressed, () => noCandy.gameObject.SetActive(false));
            Btn("outOfCandyExitButton", noCandy.transform, noCandy.ExitPopup);

            OutOfCurrencyPopUp energy = Currency("outOfEnergyPopUp");
            Btn("energyAdButton", energy.transform, energy.PlayAd);
            Btn("energyCandyButton", energy.transform, energy.UseCandyButton);
            Btn("outOfEnergyExitButton", energy.transform, energy.ExitPopup);

            GiftPopUp gift = Field("videoForGiftPopUp", canvas, false).AddComponent<GiftPopUp>();
            Text("videoForGiftText", gift.transform);
            Btn("giftAdButton", gift.transform, gift.PlayAd).gameObject.AddComponent<GiftButton>();
            Btn("giftExitButton", gift.transform, gift.ClosePopUp);

            foreach (string bubble in new[] { "largeSpeechBubble", "mediumSpeechBubble" })
                Kit.Label("speechText", Field(bubble, canvas, false).transform);

            foreach (Button button in language)
                foreach (SetTextMeshPro label in texts)
                    button.onClick.AddListener(label.UpdateText);
        }

        // A currency pop-up (OutOfCurrencyPopUp) that a UIManager field points at, with its message.
        static OutOfCurrencyPopUp Currency(string field, string name = null)
        {
            GameObject popUp = Kit.Obj(name ?? field, ui.transform, null, false);
            Kit.Set(ui, field, popUp);
            Text(field.Replace("PopUp", "Text"), popUp.transform);
            return popUp.AddComponent<OutOfCurrencyPopUp>();
        }
    }
}
