using System.IO;
using System.Linq;
using SmooshyHost;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Smooshy.Tests
{
    public class ARTests : World
    {
        private static GameObject Pet => GameObject.FindGameObjectWithTag("SmooshyMushy");
        private static SmooshyState State => Pet.GetComponent<SmooshyMushy>().state;

        // From the home screen into AR, the camera finds the floor and the pet is placed there.
        private void Placed(bool fresh = true)
        {
            if (fresh)
                Start("scn_master");
            Game.Load("scn_misc_ar-smooshy");
            Game.Plane(new Vector3(0f, -1f, -1.5f), new Vector2(3f, 3f));
            Game.Press("placeButton");
        }

        [Fact]
        public void PetAppearsOnAPlaneIsPlacedDancesAndLeaves()
        {
            Start("scn_master");
            Game.Load("scn_misc_ar-smooshy");
            MyUnityARCameraManager session = Object.FindObjectOfType<MyUnityARCameraManager>();
            Game.Frames(2);
            Assert.Null(Pet);
            Assert.False(Game.Press("placeButton"));

            Assert.True(Game.Plane(new Vector3(0f, -1f, -1.5f), new Vector2(3f, 3f)));
            Assert.Equal(-0.995f, Pet.transform.position.y, 3);
            Assert.True(Game.Press("placeButton"));
            Assert.False(session.IsPlaneDetectionOn);
            Assert.Empty(GameObject.FindGameObjectsWithTag("ARPlane"));

            Assert.True(Game.Press("backButton"));
            Assert.True(session.IsPlaneDetectionOn);
            Assert.Single(GameObject.FindGameObjectsWithTag("ARPlane"));
            Assert.True(Game.Press("placeButton"));
            Assert.True(Game.Press("danceButton"));
            Assert.Equal(SmooshyState.Dance1, State);
            Assert.Contains("musicAS [audio]: danceMusic", Game.Show());

            Assert.True(Game.Press("exitGameButton"));
            Assert.Equal("scn_master", SceneManager.GetActiveScene().name);
            Game.Load("scn_misc_ar-smooshy");
            Game.Frames(1);
            Assert.True(Game.Press("exitSetupButton"));
            Assert.Equal("scn_master", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AfterBackThePetIsPlacedOnTheNewPlane()
        {
            Placed();
            Assert.True(Game.Press("backButton"));
            Game.Plane(new Vector3(0f, -0.5f, -1f), new Vector2(3f, 3f));
            Assert.True(Game.Press("placeButton"));
            Assert.Equal(-0.495f, Pet.transform.position.y, 3);
        }

        [Fact]
        public void ScreenshotNeedsAPurchaseHidesUiAndPetThenSharesAndSaves()
        {
            Placed();
            Assert.False(Game.Press("captureButton"));
            CandyShopManager shop = AppManager.instance.GetCandyShopManager();
            NPBinding.Billing.PayNextPurchase();
            shop.BuyItem(shop.GetProducts()[0]);
            Placed(false);

            Assert.True(Game.Press("captureButton"));
            Game.Frames(1);
            string shot = Application.persistentDataPath + "/MyScreenshot.png";
            Assert.True(File.Exists(shot));
            Assert.Null(Game.Find("gamePanel"));
            Assert.NotNull(Game.Find("screenshotPanel"));
            Assert.False(Pet.GetComponentInChildren<Projector>().enabled);
            Assert.Null(Game.Find("mesh"));

            Assert.True(Game.Press("shareButton"));
            Assert.Equal(shot, Object.FindObjectOfType<MyNativeShare>().LastSharedPath);
            Assert.True(Game.Press("saveButton"));
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "Smooshy_*.png"));
            Assert.NotNull(Game.Find("gamePanel"));
            Assert.NotNull(Game.Find("mesh"));
        }

        // The player flicks the food upwards by dy (metres on the food's plane) and lets go.
        private static void Throw(GameObject food, float dy)
        {
            Vector3 from = food.transform.position;
            Game.Drag(from, from + new Vector3(0f, dy, -0.01f));
        }

        [Fact]
        public void FoodDraggedToTheMouthOrThrownInIsEatenAndAMissIsWrong()
        {
            Placed();
            Assert.True(Game.Press("feedButton"));
            GameObject food = Game.Find("food2");
            Transform holder = food.transform.parent;
            Vector3 start = food.transform.localPosition;

            Game.Aim(new Vector3(0f, -0.75f, -1.15f), Pet.transform.position);
            Game.Drag(food.transform.position, Pet.transform.position);
            Assert.Equal(SmooshyState.EatingAR, State);
            Assert.Equal(start, food.transform.localPosition);

            Game.Aim(Vector3.zero, new Vector3(0f, -0.85f, -1.2f));
            Game.Wait(3.5f);
            Throw(food, 0.04f);
            Game.Wait(0.5f);
            Assert.Equal(SmooshyState.EatingAR, State);
            Assert.True(food.transform.position.x > 999f);
            Game.Wait(1f);
            Assert.Same(holder, food.transform.parent);

            Game.Wait(3f);
            Throw(food, 0.01f);
            Game.Wait(0.5f);
            Assert.Equal(SmooshyState.WrongAR, State);
            Game.Wait(3f);
            Assert.Same(holder, food.transform.parent);
            Assert.Equal(start, food.transform.localPosition);
        }

        private static ARSmooshyBox[] Cones => Object.FindObjectsOfType<ARSmooshyBox>().Where(b => b.gameObject.activeInHierarchy).ToArray();

        // Starts a shuffle and follows the cones until the pick: how many swaps (two cones setting off together) it made.
        private static int Shuffle()
        {
            Assert.True(Game.Press("startButton"));
            Assert.Equal("Shuffling...", Text("statusText"));
            ARSmooshyBox[] cones = Cones;
            Vector3[] last = cones.Select(c => c.transform.localPosition).ToArray();
            bool[] moving = new bool[3];
            int starts = 0;
            for (int i = 0; i < 900 && Text("statusText") != "Pick a cone!"; i++)
            {
                Game.Frames(1);
                for (int k = 0; k < 3; k++)
                {
                    bool now = cones[k].transform.localPosition != last[k];
                    starts += now && !moving[k] ? 1 : 0;
                    moving[k] = now;
                    last[k] = cones[k].transform.localPosition;
                }
            }
            return starts / 2;
        }

        private static void Pick(ARSmooshyBox cone)
        {
            Game.Tap(cone.transform.position + Vector3.up * 0.1f);
            Game.Wait(1.1f);
        }

        [Fact]
        public void ShuffleHidesThePetSwapsSevenTimesAndTheConeHidingItWins()
        {
            Placed();
            UnityEngine.Random.InitState(7);
            Assert.True(Game.Press("shuffleButton"));
            Game.Wait(1.1f);
            Assert.Equal(3, Cones.Length);
            Assert.Equal(7, Shuffle());
            Assert.Null(Pet);

            ARSmooshyBox right = Cones.Single(c => c.GetBoxNumber() == 2);
            Pick(right);
            Assert.Contains(Text("statusText"), new[] { "Awesome!", "Way to Go!", "Amazing!" });
            Assert.Equal(SmooshyState.WaveAR, State);
            Assert.Equal(right.transform.localPosition, Pet.transform.localPosition);
        }

        [Fact]
        public void ShuffleLosesOnAnyOtherConeAndShowsWhereThePetWas()
        {
            Placed();
            UnityEngine.Random.InitState(11);
            Game.Press("shuffleButton");
            Game.Wait(1.1f);
            Shuffle();
            ARSmooshyBox right = Cones.Single(c => c.GetBoxNumber() == 2);
            Pick(Cones.First(c => c != right));
            Assert.Contains(Text("statusText"), new[] { "Too bad", "Try Again" });
            Assert.Equal(SmooshyState.WrongAR, State);
            Assert.Equal(right.transform.localPosition, Pet.transform.localPosition);
            Game.Wait(2f);
            Assert.NotNull(Game.Find("startButton"));
        }

        [Fact]
        public void ConesLandExactlyOnEachOthersPlaces()
        {
            Placed();
            Game.Press("shuffleButton");
            Game.Wait(1.1f);
            Shuffle();
            Vector3[] places = { new Vector3(-7f, 0f, 0f), Vector3.zero, new Vector3(7f, 0f, 0f) };
            Assert.Equal(places, Cones.Select(c => c.transform.localPosition).OrderBy(p => p.x));
        }

        private TMP_Text counter;
        private int Hits => int.Parse(counter.text.Split('/')[0]);

        // Taps the first target in flight until `count` have been hit.
        private void HitTargets(int count)
        {
            for (int tries = 0; tries < 40 && Hits < count; tries++)
            {
                ARSmooshyTarget target = Object.FindObjectsOfType<ARSmooshyTarget>().First(t => t.gameObject.activeInHierarchy);
                Game.Tap(target.transform.position);
                Game.Wait(0.6f);
            }
        }

        [Fact]
        public void TargetsMoveAndAThrowHitsOne()
        {
            Placed();
            Assert.True(Game.Press("targetsButton"));
            Assert.True(Game.Press("startButton"));
            Assert.Equal("0/10", Text("targetsRemainingText"));
            ARSmooshyTarget target = Object.FindObjectsOfType<ARSmooshyTarget>().Single(t => t.gameObject.activeInHierarchy);
            Vector3 was = target.transform.localPosition;
            Game.Frames(5);
            Assert.NotEqual(was, target.transform.localPosition);

            Game.Tap(target.transform.position);
            Assert.Equal(SmooshyState.ThrowAR, State);
            Game.Wait(0.5f);
            Assert.Equal("1/10", Text("targetsRemainingText"));
            Assert.False(target.gameObject.activeSelf);
        }

        [Fact]
        public void TheStopwatchStopsAtTheTenthHit()
        {
            Placed();
            UnityEngine.Random.InitState(3);
            Game.Press("targetsButton");
            Game.Press("startButton");
            counter = Game.Find("targetsRemainingText").GetComponent<TMP_Text>();
            HitTargets(9);
            Assert.Equal(9, Hits);
            string time = Text("timeText");
            Game.Frames(1);
            Assert.NotEqual(time, Text("timeText"));

            HitTargets(10);
            Assert.Null(Game.Find("targetsRemainingText"));
            time = Text("timeText");
            Game.Wait(1f);
            Assert.Equal(time, Text("timeText"));
            Assert.Equal(10, Hits);
            Assert.DoesNotContain(Object.FindObjectsOfType<ARSmooshyTarget>(), t => t.gameObject.activeInHierarchy);
            Assert.True(Game.Press("startButton"));
            Assert.Equal("0/10", Text("targetsRemainingText"));
        }

        [Fact]
        public void TrampolineScoresEachBounceUntilThePetLandsOnTheGround()
        {
            Placed();
            UnityEngine.Random.InitState(3);
            Assert.True(Game.Press("trampolineButton"));
            Assert.True(Game.Press("startButton"));
            Game.Wait(8f);
            int score = int.Parse(Text("scoreText"));
            Assert.True(score >= 14, "score " + score);
            Assert.Null(Game.Find("startButton"));

            Game.Aim(Vector3.zero, new Vector3(1f, -1f, -1.5f));
            Game.Wait(1.5f);
            Assert.NotNull(Game.Find("startButton"));
            Assert.True(Pet.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(new Vector3(0f, 0.8f, 0f), Pet.transform.localPosition);
        }

        [Fact]
        public void SelfiePetIsDraggedAndPinchZoomed()
        {
            Start("scn_master");
            Game.Load("scn_misc_selfie");
            Game.Frames(1);
            Transform pet = Pet.transform;
            Assert.Equal(new Vector3(0f, -2f, -2f), pet.position);
            Game.Drag(new Vector3(0f, -2f, 0f), new Vector3(1.5f, 1f, 0f));
            Assert.True(Vector3.Distance(new Vector3(1.5f, 1f, -2f), pet.position) < 0.001f);

            Game.Pinch(pet.position, 0.5f, 3f);
            Assert.Equal(6f, pet.localScale.x);
            Game.Pinch(pet.position, 3f, 2.5f);
            Assert.InRange(pet.localScale.x, 3.01f, 5.99f);
        }

        [Fact]
        public void SelfiesGoHomeAndAfterAPurchaseTakeShareAndSaveAPictureOfTheDressedPet()
        {
            Start("scn_master");
            Game.Load("scn_misc_ar-selfie");
            Game.Frames(1);
            Assert.False(Game.Press("captureButton"));
            Assert.True(Game.Press("exitButton"));
            Assert.Equal("scn_master", SceneManager.GetActiveScene().name);

            PlayerPrefs.SetInt("EquippedCostume", 2);
            CandyShopManager shop = AppManager.instance.GetCandyShopManager();
            NPBinding.Billing.PayNextPurchase();
            shop.BuyItem(shop.GetProducts()[0]);
            Game.Load("scn_misc_selfie");
            Game.Frames(1);
            Assert.NotNull(Pet.GetComponentInChildren<Costume>());
            Assert.True(Game.Press("captureButton"));
            Assert.True(Game.Press("shareButton"));
            Assert.Equal(Application.persistentDataPath + "/MyScreenshot.png", Object.FindObjectOfType<MyNativeShare>().LastSharedPath);
            Assert.True(Game.Press("saveButton"));
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "Smooshy_*.png"));
            Assert.NotNull(Game.Find("captureButton"));
        }

        [Fact]
        public void ARSelfiePetSitsBeforeTheCameraAndFollowsTheFace()
        {
            Start("scn_master");
            Game.Load("scn_misc_ar-selfie");
            Game.Frames(1);
            Assert.Same(Camera.main.transform, Pet.transform.parent);
            var faces = new[] { ("tongue", SmooshyState.TongueOutSit), ("smile", SmooshyState.HappyLoopSit), ("frown", SmooshyState.UnhappySit), ("none", SmooshyState.IdleSit) };
            foreach ((string face, SmooshyState state) in faces)
            {
                Assert.True(Game.Face(face));
                Assert.Equal(state, State);
            }
        }

        [Fact]
        public void TheTongueComesOutAndGoesBackInWithTheClip()
        {
            Start("scn_master");
            Game.Load("scn_misc_ar-selfie");
            Game.Face("tongue");
            Game.Wait(0.4f);
            Assert.NotNull(Game.Find("tongue"));
            Game.Wait(0.6f);
            Assert.Null(Game.Find("tongue"));
        }
    }
}
