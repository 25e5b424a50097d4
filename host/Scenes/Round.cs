using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SmooshyHost
{
    // The round every minigame scene holds: its canvas (top bar, close button, game-over, keep-playing, quit and
    // can't-play screens) wired to the game's MiniGameController, and the EventSystem.
    public static partial class Scenes
    {
        public static GameObject Round(MiniGameController game)
        {
            Kit.Obj("EventSystem").AddComponent<EventSystem>();
            GameObject canvas = Kit.Obj("Canvas");
            canvas.AddComponent<RectTransform>();
            Transform c = canvas.transform;

            RectTransform topBar = Kit.Field<RectTransform>(game, "topBar", c);
            RectTransform scoreHolder = Kit.Field<RectTransform>(game, "scoreHolder", topBar);
            Kit.Field<RectTransform>(game, "scoreImage", scoreHolder);
            Kit.Field<RectTransform>(game, "scoreCandyImage", scoreHolder, false);
            Kit.Label(game, "currentScoreText", scoreHolder, "0");
            RectTransform candyHolder = Kit.Field<RectTransform>(game, "candyHolder", topBar);
            Kit.Label(game, "currentConesText", candyHolder, "0");
            Kit.Set(game, "closeButton", Kit.Button("closeButton", topBar, game.OpenQuitScreen).gameObject);

            MinigameCompleteScreen complete = RoundScreen<MinigameCompleteScreen>(game, "miniGameCompleteScreen", c);
            foreach (string label in new[] { "rewardText", "scoreText", "highText" })
                Kit.Label(complete, label, complete.transform);
            Kit.Set(complete, "adButton", Kit.Button("adButton", complete.transform, complete.PlayAd).gameObject);
            Kit.Set(complete, "replayButton", Kit.Button("replayButton", complete.transform, game.TryToRestart).gameObject);
            Kit.Set(complete, "leaderboardButton", Kit.Button("leaderboardButton", complete.transform, complete.ShowLeaderboard).gameObject);
            Kit.Button("exitButton", complete.transform, complete.ExitMinigame);

            MinigameKeepPlayingScreen keep = RoundScreen<MinigameKeepPlayingScreen>(game, "keepPlayingScreen", c);
            foreach (string label in new[] { "scoreText", "conesText", "timeLeftText" })
                Kit.Label(keep, label, keep.transform);
            Kit.Button("keepPlayingButton", keep.transform, game.PlayAd);
            Kit.Button("noThanksButton", keep.transform, keep.ExitPopup);

            MinigameQuitScreen quit = RoundScreen<MinigameQuitScreen>(game, "quitScreen", c);
            Kit.Button("confirmQuitButton", quit.transform, quit.Confirm);
            Kit.Button("cancelQuitButton", quit.transform, quit.Cancel);

            OutOfCurrencyPopUp adOffer = RoundScreen<OutOfCurrencyPopUp>(game, "cantPlayAdScreen", c);
            Kit.Button("watchAdForEnergyButton", adOffer.transform, adOffer.PlayAd);
            Kit.Button("exitCantPlayAdButton", adOffer.transform, game.ExitCantPlayAdScreen);
            OutOfCurrencyPopUp candyOffer = RoundScreen<OutOfCurrencyPopUp>(game, "cantPlayCandyScreen", c);
            Kit.Button("useCandyForEnergyButton", candyOffer.transform, candyOffer.UseCandyButton);
            Kit.Button("exitCantPlayCandyButton", candyOffer.transform, game.ExitCantPlayCandyScreen);
            return canvas;
        }

        // The main camera, where the game scene puts it (Unity's default: 10 units back, orthographic size 5).
        public static Camera GameCamera(bool orthographic = true, float size = 5f, Transform parent = null)
        {
            Camera camera = Kit.Obj("Main Camera", new Vector3(0f, 0f, -10f), parent, "MainCamera").AddComponent<Camera>();
            camera.orthographic = orthographic;
            camera.orthographicSize = size;
            return camera;
        }

        private static T RoundScreen<T>(MiniGameController game, string field, Transform canvas) where T : Component
        {
            GameObject screen = Kit.Field(game, field, canvas, false);
            screen.AddComponent<RectTransform>();
            return screen.AddComponent<T>();
        }
    }
}
