using UnityEngine;

namespace SmooshyHost
{
    // scn_master: the home screen, and the persistent object that holds AppManager and its managers.
    public static partial class Scenes
    {
        public static void Master()
        {
            Home.Build(Managers());
        }

        // Built once: AppManager keeps it across scenes (a copy would destroy itself).
        public static GameObject Managers()
        {
            if (AppManager.instance != null)
                return AppManager.instance.gameObject;
            GameObject go = Kit.Obj("AppManager");
            AppManager app = go.AddComponent<AppManager>();
            Kit.Set(app, "meterManager", go.AddComponent<MeterManager>());
            Kit.Set(app, "timeManager", go.AddComponent<TimeManager>());
            Kit.Set(app, "dailyChallengeManager", go.AddComponent<DailyChallengeManager>());
            Kit.Set(app, "levelManager", go.AddComponent<LevelManager>());
            Kit.Set(app, "foodManager", go.AddComponent<FoodManager>());
            Kit.Set(app, "fyberManager", go.AddComponent<FyberManager>());
            Kit.Set(app, "bestieManager", go.AddComponent<BestieManager>());
            Kit.Set(app, "costumeManager", go.AddComponent<CostumeManager>());
            Kit.Set(app, "smooshyManager", go.AddComponent<SmooshyManager>());
            Kit.Set(app, "candyShopManager", go.AddComponent<CandyShopManager>());
            Kit.Set(app, "localisationManager", go.AddComponent<LocalisationManager>());
            UISoundsPlayer sounds = go.AddComponent<UISoundsPlayer>();
            Kit.Set(app, "uiSoundsPlayer", sounds);
            Kit.Field<AudioSource>(sounds, "musicAS");
            Kit.Field<AudioSource>(sounds, "effectsAS");
            foreach (string clip in new[] { "livingRoomMusic", "sleepingMusic", "danceMusic", "buyFoodCoinClip", "popUpClosedClip", "buttonClickedClip", "openBoxClip", "shakeBoxClip", "lostMinigameClip" })
                Kit.Set(sounds, clip, Kit.Clip(clip));
            Kit.Set(app, "analyticsManager", go.AddComponent<AnalyticsManager>());
            go.AddComponent<NotificationManager>();
            Home.Managers(go, app);
            return go;
        }
    }
}
