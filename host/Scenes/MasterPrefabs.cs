using System.Linq;
using UnityEngine;

namespace SmooshyHost
{
    // The prefabs that the persistent managers hand out (the pets, besties, costumes, food) and the loot box.
    public static partial class Home
    {
        static readonly string[] petSounds = { "noise", "yawn", "eat", "eatNom", "happy", "happyLoop", "idle", "petting", "sad", "yummy", "squish", "hungry" };

        // What the managers hold: their prefabs, sprites, sounds, fonts, the ad fader; and the shop's products.
        public static void Managers(GameObject go, AppManager app)
        {
            SmooshyManager pets = app.GetSmooshyManager();
            pets.smooshyPrefabs = Enumerable.Range(0, 9).Select(i => Pet(pets.GetName(i))).ToArray();
            pets.smooshySprites = Enumerable.Range(0, 9).Select(i => Kit.Sprite(pets.GetName(i))).ToArray();
            Kit.Field<AudioSource>(pets, "aS");
            AudioSource loop = Kit.Field<AudioSource>(pets, "squishLoopAS");
            loop.clip = Kit.Clip("squishLoop");
            loop.loop = true;
            foreach (string s in petSounds)
                Kit.Set(pets, s + "Clips", new[] { Kit.Clip(s + "1"), Kit.Clip(s + "2") });

            BestieManager besties = app.GetBestieManager();
            besties.bestiePrefabs = Enumerable.Range(0, 21).Select(i => Bestie(besties.GetName(i))).ToArray();
            besties.bestieSprites = Enumerable.Range(0, 21).Select(i => Kit.Sprite(besties.GetName(i))).ToArray();
            Kit.Field<AudioSource>(besties, "aS").clip = Kit.Clip("bestieJump");

            CostumeManager costumes = app.GetCostumeManager();
            costumes.costumePrefabs = Enumerable.Range(0, 6).Select(i => Costume(costumes.GetName(i))).ToArray();

            FoodManager food = app.GetFoodManager();
            food.foodPrefabs = Enumerable.Range(0, 30).Select(i => Food(i, food.GetName(i))).ToArray();

            LocalisationManager texts = app.GetLocalisationManager();
            texts.defaultFontUS = new TMPro.TMP_FontAsset { name = "fontUS" };
            texts.defaultFontJP = new TMPro.TMP_FontAsset { name = "fontJP" };

            Kit.Field(app.GetFyberManager(), "adFader", go.transform, false);

            NPSettings.Billing.Products = new[] { 10, 25, 60, 150 }
                .Select((n, i) => new VoxelBusters.NativePlugins.BillingProduct(n + " Candy", "candy_" + n, new[] { 0.99f, 1.99f, 3.99f, 7.99f }[i], "USD")).ToArray();
        }

        // A smooshy: the model (animator with tongueOutSit's tongue events, skinned mesh with the squish blend shapes, tongue), its shadow and crumbs.
        static GameObject Pet(string name)
        {
            GameObject pet = Kit.Prefab(name, true);
            pet.tag = "SmooshyMushy";
            SmooshyMushy smooshy = pet.AddComponent<SmooshyMushy>();
            Squishable squish = pet.AddComponent<Squishable>();
            squish.squishFromTopIndex = 0;
            squish.squishFromTopWhileSittingIndex = 1;
            pet.AddComponent<PinchZoom>().targetObject = pet;
            pet.AddComponent<TouchAndDrag>();
            SphereCollider body = pet.AddComponent<SphereCollider>();
            body.center = new Vector3(0f, 0.3f, 0f);
            pet.layer = LayerMask.NameToLayer("Smooshy");
            pet.AddComponent<Rigidbody>().isKinematic = true;
            GameObject mouth = Kit.Obj("MouthCollider", new Vector3(0f, 0.3f, 0.5f), pet.transform, "MouthCollider");
            mouth.layer = pet.layer;
            SphereCollider bite = mouth.AddComponent<SphereCollider>();
            bite.isTrigger = true;
            bite.radius = 0.15f;
            GameObject model = Kit.Field(smooshy, "smooshyModel", pet.transform);
            Animator animator = model.AddComponent<Animator>();
            animator.defaultState = "idle";
            animator.AddEvent("tongueOutSit", 0.2f, "TongueOut");
            animator.AddEvent("tongueOutSit", 0.8f, "TongueIn");
            model.AddComponent<AnimationEvent>();
            GameObject mesh = Kit.Obj("mesh", model.transform);
            mesh.AddComponent<SkinnedMeshRenderer>();
            Kit.Field(smooshy, "tongue", mesh.transform);
            Kit.Field<ParticleSystem>(smooshy, "crumbs", pet.transform);
            Kit.Obj("shadow", pet.transform).AddComponent<Projector>();
            return pet;
        }

        static GameObject Bestie(string name)
        {
            GameObject bestie = Kit.Prefab(name, true);
            bestie.AddComponent<global::Bestie>();
            bestie.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            Animator animator = Kit.Obj("model", bestie.transform).AddComponent<Animator>();
            animator.defaultState = "idle";
            foreach (string jump in new[] { "prototypeJump", "livingRoomJump_sofa", "livingRoomJump_window", "livingRoomJump_wiggle", "kichenJump_01", "kichenJump_02", "bedroomJump_01", "bedroomJump_02" })
                animator.SetExit(jump, "idle");
            return bestie;
        }

        static GameObject Costume(string name)
        {
            GameObject costume = Kit.Prefab(name, true);
            Kit.Set(costume.AddComponent<global::Costume>(), "squishFromTopWhileSittingIndex", 1);
            GameObject model = Kit.Obj("model", costume.transform);
            model.AddComponent<Animator>().defaultState = "idle";
            Kit.Obj("mesh", model.transform).AddComponent<SkinnedMeshRenderer>();
            return costume;
        }

        static GameObject Food(int id, string name)
        {
            GameObject food = Kit.Prefab(name, true);
            food.AddComponent<FoodDrag>().foodID = id;
            food.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            return food;
        }

        // The tutorial's box: tapped open, it gives the first smooshy.
        static GameObject LootBox()
        {
            GameObject box = Kit.Prefab("lootBox");
            box.transform.position = new Vector3(0f, -1f, 0f);
            global::LootBox loot = box.AddComponent<global::LootBox>();
            box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 0f);
            Animator anim = Kit.Field<Animator>(loot, "anim");
            anim.defaultState = "idle";
            anim.AddEvent("idle", 0.5f, "ShakeTheBox");
            anim.gameObject.AddComponent<LootBoxAnimHelper>();
            Kit.Field<ParticleSystem>(loot, "particles");
            Kit.Field(loot, "modLootBoxGeo", anim.transform);
            return box;
        }
    }
}
