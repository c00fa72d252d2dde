/*
 * Builds every scene of the game in code and registers each builder with SceneManager under its
 * build index. Each builder starts with Root, which clears Host.buttons and makes an inactive
 * root, then creates objects under it and attaches components with Add. Set fills their fields by
 * matching an anonymous object's property names to field names through reflection, and Btn
 * registers clickable buttons in Host.buttons. The root is activated only at the end, so no
 * component wakes before its fields are set. Two pieces of state are shared: the art cache, which
 * gives every use of a sprite name the same Sprite across all scenes, and the mixer group that
 * MainScene makes and Sound attaches to every AudioSource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, built in code as Unity's scene loading would build them: each under an
/// inactive root, its fields set as in the Inspector, its buttons wired, then activated. The art is
/// not shipped: each sprite is a blank placeholder with a name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Never cleared, so a sprite name requested by several scenes or objects, such as page-off for
    /// the shop dots and level points, always returns the one Sprite made first.
    /// </summary>
    private static readonly Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();
    /// <summary>
    /// Set at the start of MainScene and read by Sound, so a Sound call made before MainScene has
    /// run would give its AudioSource a null group.
    /// </summary>
    private static AudioMixerGroup output;

    public static void Register()
    {
        SceneManager.Register(0, LoadingScene);
        SceneManager.Register(1, MainScene);
        SceneManager.Register(2, CubesScene);
    }

    /// <summary>
    /// Build index 0: a button that loads the game.
    /// </summary>
    private static void LoadingScene()
    {
        GameObject root = Root("Loading");
        var loader = Add<LoadLavel>(Obj("Loader", root));
        // Registered under the name "load", since no click key is passed; a press calls LoadScene
        // on this very loader.
        Btn("load", Ui("Canvas", root), null, loader.LoadScene);
        root.SetActive(true);
    }

    /// <summary>
    /// Build index 2: five cubes whose positions W saves and E loads.
    /// </summary>
    private static void CubesScene()
    {
        GameObject root = Root("Cubes");
        // Five cubes at x = i * 1.5 - 3, that is -3, -1.5, 0, 1.5 and 3, with y alternating 0, 1,
        // 0, 1, 0 from i % 2.
        GameObject[] cubes = Enumerable.Range(0, 5).Select(i => Obj("cube" + i, root, i * 1.5f - 3f, i % 2)).ToArray();
        foreach (GameObject cube in cubes)
        {
            Add<SpriteRenderer>(cube, new { sprite = Art("cube") });
        }
        // The controller gets the same array whose cubes the loop gave sprites to.
        Add<SetCubeParam>(Obj("CubeParam", root), new { cubeObjects = cubes });
        root.SetActive(true);
    }

    /// <summary>
    /// Build index 1: the game. The build order is the order of Awake and Start:
    /// GameSettingsController comes first, since the banner, the menu and the gift read its statics.
    /// </summary>
    private static void MainScene()
    {
        GameObject root = Root("Main");
        // A new group and mixer are made on every build of this scene; Sound below attaches every
        // AudioSource to this group.
        output = new AudioMixerGroup { name = "Master", audioMixer = new AudioMixer { name = "mixer" } };
        // The projection new { output.audioMixer } names its property audioMixer, so Set writes
        // the field of that name.
        var gameSettings = Add<GameSettingsController>(Obj("GameSettings", root), new { output.audioMixer });
        var levels = Add<LevelController>(Obj("LevelData", root));
        // The level data comes from levels.json beside the program and overwrites the controller's
        // serialized fields; File.ReadAllText throws if the file is missing, and the loops below
        // walk the LevelManager and LevelSelections arrays it fills in.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels.json")), levels);
        foreach (LevelManager level in levels.LevelManager)
        {
            foreach (LevelSelection selection in level.LevelSelections)
            {
                // A level with several selections names them by position with a letter: two
                // selections of level 3 get pizza3a and pizza3b, while a lone selection gets
                // pizza3 with no letter.
                string variant = level.LevelSelections.Length > 1 ? "abcdef"[Array.IndexOf(level.LevelSelections, selection)].ToString() : "";
                selection.pizzaSprite = Art("pizza" + level.levelNumber + variant);
            }
        }

        // Prefabs: a holder that stays inactive, so that only their copies wake.
        GameObject prefabs = Inactive(Obj("Prefabs", root));
        GameObject knife = Obj("Knife", prefabs);
        knife.tag = "Knife";
        knife.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        GameObject slice = Inactive(Obj("Slice", knife));
        Add<SpriteRenderer>(slice, new { sprite = Art("slice") });
        // Must come before the KnifeController below, whose knifeSprite reads this renderer with
        // GetComponent while the field values are built.
        Add<SpriteRenderer>(knife);
        Add<BoxCollider2D>(knife, new { size = new Vector2(0.3f, 2f) });
        Add<Rigidbody2D>(knife, new { gravityScale = 0f });
        // The anonymous object is built before Add runs, so the particle, filling and sound
        // children exist under the knife before the controller is added. The property slice takes
        // the SliceController, while the slice passed to Add is still the GameObject.
        Add<KnifeController>(knife, new
        {
            slice = Add<SliceController>(slice),
            knifeSprite = knife.GetComponent<SpriteRenderer>(),
            defaultKnifeSprite = Art("knife-default"),
            particleCrumbsKnife = Inactive(Obj("crumbs", knife)),
            particleKnifeOnKnife = Inactive(Obj("knife-on-knife", knife)),
            particlesFillings = Fillings(knife),
            knifeClickSound = Sound("knife-click", knife),
            knifeAttackSound = Sound("knife-attack", knife),
            knifeToKnifeSound = Sound("knife-to-knife", knife),
            isActive = true,
            speed = 30
        });

        GameObject tomato = Obj("Tomato", prefabs);
        tomato.tag = "Tomatos";
        Add<Rigidbody2D>(tomato, new { bodyType = RigidbodyType2D.Kinematic });
        Add<CircleCollider2D>(tomato, new { radius = 0.3f, isTrigger = true });
        Add<TomatosController>(tomato, new
        {
            tomatosCount = 5,
            tomatosSprite = Add<SpriteRenderer>(tomato, new { sprite = Art("tomato") }),
            tomatosParticle = Inactive(Obj("tomato-juice", tomato)),
            tomatosDestroySound = Sound("tomato-splash", tomato)
        });
        // Only the GameObject is kept; KnifeUIController gets it as knifeUIObject.
        GameObject knifeUi = Picture("knife-ui", prefabs, "knife-ui").gameObject;

        // The pizza: 8 knife spawn points on its rim, each turned so that its up points to the
        // centre, and 8 tomato spawn points just outside the rim, between them.
        GameObject pizza = Obj("Pizza", root, 0f, 2f);
        pizza.tag = "Pizza";
        var pizzaSprite = Add<SpriteRenderer>(pizza);
        var pizzaCollider = Add<CircleCollider2D>(pizza, new { radius = 1.5f });
        Add<Rigidbody2D>(pizza, new { bodyType = RigidbodyType2D.Kinematic });
        var wheelJoint = Add<WheelJoint2D>(pizza);
        var knifeSpawns = new List<Transform>();
        var tomatoSpawns = new List<Transform>();
        for (int i = 0; i < 8; i++)
        {
            // Knife points go at 0, 45, ..., 315 degrees on radius 1.9, and tomato points at 22.5,
            // 67.5, ..., 337.5 degrees on radius 1.8, both outside the collider's radius of 1.5.
            knifeSpawns.Add(OnRim("knife-spawn" + i, pizza, 45f * i, 1.9f));
            tomatoSpawns.Add(OnRim("tomato-spawn" + i, pizza, 45f * i + 22.5f, 1.8f));
        }
        // The shadow sits just under the pizza, at y 1.9, and is a child of the root rather than
        // the pizza, so it does not turn with it.
        var shadow = Add<SpriteRenderer>(Obj("Shadow", root, 0f, 1.9f), new { sprite = Art("shadow") });
        // pizzaCollider, wheelJoint and pizzaSprite are projections whose property names are the
        // local names, so those names must equal PizzaRotation's field names for Set to find them.
        Add<PizzaRotation>(pizza, new
        {
            levelController = levels,
            pizzaSound = new[] { Sound("pizza-hit", pizza), Sound("pizza-hit-special", pizza) },
            pizzaDeadSound = new[] { Sound("pizza-break", pizza), Sound("pizza-break-special", pizza) },
            knifeObject = knife,
            tomatosObject = tomato,
            particleCrumbs = Inactive(Obj("crumbs", pizza)),
            particleFillings = Fillings(pizza),
            pizzaCollider,
            spaunKnifeOnPizza = knifeSpawns,
            spaunTomatosOnPizza = tomatoSpawns,
            wheelJoint,
            pizzaSprite,
            shadowSprite = shadow
        });
        // Handed to GameController as knifeSpaunObject; it sits at y -4, 6 units below the pizza's
        // centre at y 2.
        GameObject knifeSpawn = Obj("knife-spawn", root, 0f, -4f);

        var ads = Add<UnityAdsViedo>(Obj("Ads", root));
        var banner = Add<GoogleBanerController>(Obj("Banner", root));
        // The settings and VIP buttons below pass 3 and 4, the positions of "noads" and "vip" in
        // NC_PRODUCTS; the pack pages use indexPur 0 to 2, the positions of pack1 to pack3.
        var store = Add<PurchaseManager>(Obj("Store", root), new
        {
            NC_PRODUCTS = new[] { "pack1", "pack2", "pack3", "noads", "vip" },
            C_PRODUCTS = new string[0],
            settingsController = gameSettings
        });
        GameObject game = Obj("Game", root);
        var gameController = Add<GameController>(game);
        var player = Add<PlayerController>(game);
        var menu = Add<MeinMenuController>(game);
        var getBossKnife = Add<GetBossKnifeController>(game);

        // The screen.
        GameObject canvas = Ui("Canvas", root);
        GameObject background = Picture("Background", canvas, "background").gameObject;
        GameObject topBar = Ui("TopBar", canvas);
        var tomatoCount = Label("tomatoes", topBar, "0");
        var levelImages = Add<LevelImageController>(Ui("Levels", topBar));
        // Set comes after Add here because the indicator images are children of the controller's
        // own object, which must exist first; all five start on point-off.
        Set(levelImages, new
        {
            levelImages = new[] { "level1", "level2", "level3", "level4", "boss" }.Select(n => Picture(n, levelImages.gameObject, "point-off")).ToArray(),
            selectLevelSprite = Art("point-on"),
            deselectLevelSprite = Art("point-off"),
            bossSelectSprite = Art("boss-on"),
            bossDeselectSprite = Art("boss-off")
        });
        var knifePanel = Ui("KnifePanel", canvas);
        var knifeUiController = Add<KnifeUIController>(knifePanel, new { levelController = levels, kinfeCountPanel = knifePanel.transform, knifeUIObject = knifeUi });

        GameObject startMenu = Ui("StartMenu", canvas);
        var bestKnife = Label("best-knife", startMenu, "");
        var bestLevel = Label("best-level", startMenu, "");
        // A press runs DisableStartGamePanel and then RestartGame, in this order.
        Btn("play", startMenu, null, menu.DisableStartGamePanel, gameController.RestartGame);
        Btn("tomatoes-ad", startMenu, null, ads.ShoweReverdAdsForTomatoes);
        Btn("leaderboard", startMenu, null, player.ShoweLearderBoard);
        GameObject gift = Ui("Gift", startMenu);
        var present = Add<PresentController>(gift);
        // Set follows Add because the gift button's action is a method of present itself.
        Set(present, new { timerText = Label("timer", gift, ""), presentButton = Btn("gift", gift, null, present.CheckGiftTime), giftSound = Sound("gift-sound", gift) });

        GameObject downPanel = Ui("DownPanel", canvas);
        Btn("shop", downPanel, null, menu.EnableShopePanel);
        Button settingsButton = Btn("settings", downPanel, null, menu.EnableSettingsPanel);
        Btn("vip", downPanel, null, menu.EnableVipPanel);
        Btn("banner", downPanel, null, banner.ButtonRequest);

        // The pop-up panels start inactive, and Host.Drag refuses to scroll while the Shop panel
        // is hidden.
        GameObject shop = Inactive(Ui("Shop", canvas));
        // Returns the boss page, which GetBossKnifeController receives near the end.
        var bossConteiner = Shop(shop, player, store, menu);

        GameObject settings = Inactive(Ui("Settings", canvas));
        var settingsController = Add<SettingsController>(settings);
        // Set again follows Add, because each button calls a method of settingsController.
        Set(settingsController, new
        {
            gameSettings,
            onVibrationButton = Btn("vibration-on", settings, null, settingsController.EnableVibration),
            offVibrationButton = Btn("vibration-off", settings, null, settingsController.DisableVibration),
            onSoundButton = Btn("sound-on", settings, null, settingsController.EnableSound),
            offSoundButton = Btn("sound-off", settings, null, settingsController.DisableSound)
        });
        Btn("terms", settings, null, settingsController.OpenTermsUrl);
        Btn("privacy", settings, null, settingsController.OpenPolicyUrl);
        Btn("noads", settings, null, () => store.BuyNonConsumable(3));
        Btn("settings-close", settings, null, menu.DisableSettingsPanel);

        GameObject vip = Inactive(Ui("Vip", canvas));
        // Host.Find("tomato4") only works because Shop has already built that page; Find ignores
        // activity, so the hidden shop does not matter.
        var vipPack = Add<KnifePackConteiner>(Ui("vip-pack", vip), new
        {
            purchaseManager = store,
            indexPur = 4,
            fourPackConteiner = Host.Find("tomato4").GetComponent<KnifeTomatoesConteiner>(),
            fourPackIndex = new[] { 7 },
            lableText = "VIP",
            path = "vip-pack"
        });
        // The property is named like the type because the field it sets carries that name.
        Add<BuyVipController>(vip, new { gameSettings, KnifePackConteiner = vipPack });
        Btn("vip-buy", vip, null, () => store.BuyNonConsumable(4));
        Btn("vip-close", vip, null, menu.DisableVipPanel);

        GameObject newBossKnife = Inactive(Ui("NewBossKnife", canvas));
        Label("message", newBossKnife, "New boss knife!");

        GameObject restart = Inactive(Ui("Restart", canvas));
        var knivesText = Label("knives", restart, "");
        var levelText = Label("level", restart, "");
        // Restart calls GameController.RestartGame before the menu's RestartGame.
        Btn("restart", restart, null, gameController.RestartGame, menu.RestartGame);
        Btn("home", restart, null, menu.EnableStartGamePanel);
        var continueButton = Btn("continue", restart, null, ads.ShoweReverdVideo);

        // These fields point at labels and panels made above, so the Set calls wait until the
        // whole screen exists.
        Set(player, new { tomatosCountText = tomatoCount, knifeCountForBoardCount = bestKnife, stageCountText = bestLevel });
        Set(menu, new
        {
            unityAdsViedo = ads,
            playerController = player,
            backGround = background.transform,
            startMenuPanel = startMenu.transform,
            setingsButton = settingsButton.transform,
            shopePanel = shop.transform,
            downPanel = downPanel.transform,
            settingsPanel = settings.transform,
            vipPanel = vip.transform,
            newBossKnifePanel = newBossKnife.transform,
            restartPanel = restart.transform,
            knifeCountAfterLoseText = knivesText,
            stageCountAfterLoseText = levelText,
            continiumButton = continueButton,
            looseSound = Sound("lose", game)
        });
        // bossConteiner is the boss page returned by Shop.
        Set(getBossKnife, new { bossConteiner });
        // The pizza's PizzaRotation is fetched back with GetComponent, since the result of Add was
        // not kept.
        Set(gameController, new
        {
            pizzaRotation = pizza.GetComponent<PizzaRotation>(),
            menuController = menu,
            levelImageController = levelImages,
            getBossKnifeController = getBossKnife,
            levelController = levels,
            knifeUIController = knifeUiController,
            knifeObject = knife,
            knifeSpaunObject = knifeSpawn.transform
        });
        // Activated last, after every field and button is in place.
        root.SetActive(true);
    }

    /// <summary>
    /// The shop: nine pages one screen apart in the scrolled content, with a dot each.
    /// </summary>
    private static KnifeBossConteiner Shop(GameObject shop, PlayerController player, PurchaseManager store, MeinMenuController menu)
    {
        // Pages go into the list in a fixed order that later indices rely on: tomato1 to tomato4
        // are 0 to 3, ads is 4, boss is 5, and pack1 to pack3 are 6 to 8. Each page's index is the
        // list's count when the page is made.
        var pageName = Label("page-name", shop, "");
        GameObject content = Ui("Content", shop);
        var pages = new List<KnifeConteinerController>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject page = Page(content, "tomato" + i, pages.Count);
            var conteiner = Add<KnifeTomatoesConteiner>(page);
            Set(conteiner, new
            {
                knifeShopeControllers = Cells<KnifeShopeTomatoesController>(page, i == 1),
                price = 100 * i,
                buyButton = Btn("buy", page, page.name + "/buy", conteiner.BuyKnife),
                randomBuyButton = Btn("random", page, page.name + "/random", conteiner.BuyRandomKnife)
            });
            pages.Add(conteiner);
        }

        GameObject adsPage = Page(content, "ads", pages.Count);
        var adsConteiner = Add<KnifeAdsConteiner>(adsPage);
        KnifeShopeAdsController[] adsCells = Cells<KnifeShopeAdsController>(adsPage, false);
        for (int k = 0; k < adsCells.Length; k++)
        {
            // Cell k needs k + 1 ads, 1 to 8, and the container's matching knifeParams entry gets
            // the same count.
            adsCells[k].adsCountNeed = k + 1;
            adsConteiner.knifeParamsArray.knifeParams[k].adsCount = k + 1;
        }
        Set(adsConteiner, new
        {
            knifeShopeControllers = adsCells,
            knifeShopeADSControllers = adsCells,
            adsCountText = Label("count", adsPage, ""),
            adsBuyButton = Btn("watch", adsPage, "ads/watch", adsConteiner.BuyKnife)
        });
        pages.Add(adsConteiner);

        GameObject bossPage = Page(content, "boss", pages.Count);
        var bossConteiner = Add<KnifeBossConteiner>(bossPage, new { knifeShopeControllers = Cells<KnifeShopeBossController>(bossPage, false) });
        pages.Add(bossConteiner);

        // Each pack unlocks a few knives of the tomato and ads pages.
        int[][][] packs =
        {
            new[] { new[] { 1, 2 }, new int[0], new int[0], new int[0], new[] { 0 } },
            new[] { new int[0], new[] { 0, 1 }, new int[0], new int[0], new[] { 1 } },
            new[] { new int[0], new int[0], new[] { 0, 1 }, new[] { 0 }, new[] { 2 } }
        };
        // packs[i] lists cell indices for tomato1, tomato2, tomato3, tomato4 and the ads page, in
        // that order. Pack1 gets cells 1 and 2 of tomato1 and cell 0 of the ads page; pack3 gets
        // cells 0 and 1 of tomato3, cell 0 of tomato4 and cell 2 of ads.
        for (int i = 0; i < packs.Length; i++)
        {
            // Pack pages take indices 6, 7 and 8, so they sit at x 6480, 7560 and 8640.
            GameObject page = Page(content, "pack" + (i + 1), pages.Count);
            var pack = Add<KnifePackConteiner>(page, new
            {
                purchaseManager = store,
                indexPur = i,
                firstPackConteiner = pages[0],
                secondPackConteiner = pages[1],
                thirdPackConteiner = pages[2],
                fourPackConteiner = pages[3],
                adsConteiner,
                firstPackIndex = packs[i][0],
                secondPackIndex = packs[i][1],
                thirdPackIndex = packs[i][2],
                fourPackIndex = packs[i][3],
                adsPackIndex = packs[i][4]
            });
            Btn("buy", page, page.name + "/buy", pack.BuyKnife);
            pages.Add(pack);
        }
        // pages[6] to pages[8] are the three pack pages.
        Set(store, new { firstPack = pages[6], secondPack = pages[7], thridPack = pages[8] });

        // A second pass runs once all nine pages exist. Each page's label Image is found by the
        // page/label path that Page created, and lableText and path come from the page name, for
        // example shop-tomato1.
        foreach (KnifeConteinerController page in pages)
        {
            Set(page, new
            {
                playerController = player,
                lableNameShope = pageName,
                knifeImageParante = Host.Find(page.name + "/label").GetComponent<Image>(),
                lableText = page.name,
                path = "shop-" + page.name
            });
        }
        // The controller goes on Content, the object Host.Drag moves; there is one dot per page,
        // dot0 to dot8, all starting on page-off.
        Add<ShopeScrollController>(content, new
        {
            shopObjects = pages.ToArray(),
            enablePageSprit = Art("page-on"),
            disablePageSprite = Art("page-off"),
            pagesImage = pages.Select((p, i) => Picture("dot" + i, shop, "page-off")).ToArray(),
            snapSpeed = 10f
        });
        // Replaced on every build of the main scene, so Host.Drag always acts on the newest shop.
        Host.shopScroll = content.GetComponent<ShopeScrollController>();
        Btn("shop-back", shop, null, menu.DisableShopePanel);
        return bossConteiner;
    }

    private static GameObject Page(GameObject content, string name, int index)
    {
        GameObject page = Ui(name, content);
        // Pages sit 1080 units apart in Content: the ads page, index 4, is at x 4320.
        page.transform.localPosition = new Vector3(1080f * index, 0f, 0f);
        // Named label so that Shop can find it later as name/label.
        Picture("label", page, name);
        return page;
    }

    /// <summary>
    /// Eight knife cells, locked but the first when it is owned from the start.
    /// </summary>
    private static T[] Cells<T>(GameObject page, bool firstOwned) where T : KnifeShopeController
    {
        var cells = new T[8];
        for (int k = 0; k < cells.Length; k++)
        {
            // Cells knife0 to knife7 start by showing the locked sprite; spriteIfSell names the
            // page and the cell, as in tomato2-knife3.
            GameObject cell = Ui("knife" + k, page);
            cells[k] = Add<T>(cell, new { knifeSprite = Add<Image>(cell, new { sprite = Art("locked") }), spriteIfSell = Art(page.name + "-knife" + k), isSell = firstOwned && k == 0 });
            // With no name, the Button goes on the cell itself, so the explicit key page/cell, as
            // in tomato2/knife3, is the only thing keeping it apart from the same cell on other
            // pages.
            Btn(null, cell, page.name + "/" + cell.name, cells[k].SetIdWhenClick);
        }
        return cells;
    }

    private static Transform OnRim(string name, GameObject pizza, float angle, float radius)
    {
        // Angle 0 is straight below the centre, and angles go anticlockwise: at 90 degrees and
        // radius 1.9, x = 1.9 * sin 90 = 1.9 and y = -1.9 * cos 90 = 0, which is the right edge.
        float rad = angle * (float)Math.PI / 180f;
        GameObject point = Obj(name, pizza, radius * (float)Math.Sin(rad), -radius * (float)Math.Cos(rad));
        // Turning by the same angle keeps the point's up toward the centre: at 90 degrees, up
        // becomes (-1, 0), pointing from the right edge inward.
        point.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        return point.transform;
    }

    private static GameObject[] Fillings(GameObject parent)
    {
        // Nine filling objects, filling0 to filling8, all inactive.
        return Enumerable.Range(0, 9).Select(i => Inactive(Obj("filling" + i, parent))).ToArray();
    }

    public static Sprite Art(string name)
    {
        if (!art.TryGetValue(name, out Sprite sprite))
        {
            art[name] = sprite = new Sprite { name = name };
        }
        return sprite;
    }

    private static GameObject Root(string name)
    {
        // Clearing here drops the previous scene's buttons, so each builder must call Root before
        // its first Btn.
        Host.buttons.Clear();
        // Everything built under the inactive root stays inactive in the hierarchy until the
        // builder activates it.
        return Inactive(new GameObject(name));
    }

    private static GameObject Obj(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        // false keeps the local values, and x and y are then set as the local position.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    private static GameObject Ui(string name, GameObject parent)
    {
        // UI objects get a RectTransform and no position, unlike Obj.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    private static T Add<T>(GameObject go, object fields = null) where T : Component
    {
        T component = go.AddComponent<T>();
        if (fields != null)
        {
            Set(component, fields);
        }
        return component;
    }

    /// <summary>
    /// What the Inspector does: each property of the values sets the field of that name.
    /// </summary>
    private static void Set(object target, object values)
    {
        foreach (PropertyInfo property in values.GetType().GetProperties())
        {
            FieldInfo field = null;
            // Walks from the target's own class up through its bases, private fields included. A
            // name that no class declares runs t past object to null, and GetField on it then
            // throws a NullReferenceException.
            for (Type t = target.GetType(); field == null; t = t.BaseType)
            {
                field = t.GetField(property.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // A value of the wrong type makes SetValue throw an ArgumentException.
            field.SetValue(target, property.GetValue(values));
        }
    }

    private static Text Label(string name, GameObject parent, string text)
    {
        return Add<Text>(Ui(name, parent), new { text });
    }

    private static Image Picture(string name, GameObject parent, string sprite)
    {
        return Add<Image>(Ui(name, parent), new { sprite = Art(sprite) });
    }

    private static AudioSource Sound(string name, GameObject parent)
    {
        return Add<AudioSource>(Obj(name, parent), new { outputAudioMixerGroup = output });
    }

    /// <summary>
    /// A button (on the given object when name is null), and the methods a press calls.
    /// </summary>
    private static Button Btn(string name, GameObject parent, string click, params Action[] calls)
    {
        GameObject go = name == null ? parent : Ui(name, parent);
        var button = Add<Button>(go);
        // The key is click when given, else name; a second button with the same key replaces the
        // first in the table.
        Host.buttons[click ?? name] = (button, calls);
        return button;
    }
}
