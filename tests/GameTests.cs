/*
 * Plays the game end to end through an in-process host. Each test loads a scene by index and sends
 * text commands such as "click play" or "drag -700" through Host.Do. It moves simulated time
 * forward with Engine.Frame, Engine.Run and Engine.Tap, then reads UI text, sprite names,
 * PlayerPrefs and the static fields of the game scripts. Much of the game's state lives in statics
 * and PlayerPrefs, so the constructor wipes both before every test, and Dispose fails the test if
 * Engine.errors holds anything. The helpers at the end aim throws by predicting each stuck
 * object's angle when a thrown knife reaches the rim.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs played through the scenes as example/ builds them, with the player's commands,
/// then the rules they rest on. Each test starts clean and fails if a script threw.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// The real console writer is kept so Dispose can put it back. xUnit builds a new instance for
    /// every test, so each test captures its own output.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    /// <summary>
    /// Collects everything the host and the game scripts print during one test. Printed searches it
    /// for markers such as "[ad] video", "[sound]" or "knife-click".
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Runs once, before the first test instance exists. The PlayerPrefs path variable is set
    /// before Scenes.Register and before any test touches PlayerPrefs, so every test shares one
    /// file under the temp folder.
    /// </summary>
    static GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "knife-game-tests.json"));
        Scenes.Register();
    }

    /// <summary>
    /// The console is redirected first, so anything printed while state is reset lands in this
    /// test's capture. The steps after it return each piece of shared state to a known default.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        ResetStatics();
        // With pays false every purchase fails unless a test sets it to true. Receipts are cleared
        // here because Restart keeps them within a test, but they must not leak between tests.
        UnityPurchasing.pays = false;
        UnityPurchasing.receipts.Clear();
        // Rewarded videos finish by default, so reward paths pay out unless a test switches the
        // result to Skipped.
        ShowAdPlacementContent.result = ShowResult.Finished;
        Local.boards.Clear();
        Engine.errors.Clear();
    }

    /// <summary>
    /// The console is restored before the assertion runs. A script exception recorded anywhere in
    /// the run then fails the test even when all its own asserts passed.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LaunchShowsTheSavedResultsTheBannerAndTheGiftCountdown()
    {
        PlayerPrefs.SetInt("TomatosCount", 120);
        PlayerPrefs.SetInt("KnifeForBoard", 7);
        PlayerPrefs.SetInt("StageForBoard", 3);
        Load(0);
        Do("click load");
        Engine.Run(0.1f);

        Assert.True(Shown("StartMenu"));
        Assert.Equal("120", Text("tomatoes"));
        Assert.Equal("Knife 7", Text("best-knife"));
        Assert.Equal("Level 3", Text("best-level"));
        Assert.Equal(AdPosition.Bottom, BannerView.showing);
        // With no gift times saved, the countdown starts at four hours. The pattern allows for the
        // seconds that pass between the start and this read.
        Assert.Matches("^03:59:5[0-9]$", Text("timer"));
        Assert.False(Get<Button>("gift").interactable);
    }

    [Fact]
    public void KnivesStickInTheSpinningPizzaAndTheLastOneWinsTheLevel()
    {
        Load(1);
        Do("click play");
        // The second tap comes one frame after the first, while the first knife is still flying.
        // The asserts below show it is ignored: only one knife is counted and one click sound is
        // printed.
        Engine.Tap();
        Engine.Frame();
        Engine.Tap();
        Engine.Run(0.3f);

        Assert.Equal(1, PlayerController.knifeAllCount);
        Assert.Single(Regex.Matches(Printed, "knife-click"));
        KnifeController first = Stuck().Single();
        Assert.Same(Host.Find("Pizza").transform, first.transform.parent);
        float angle = first.transform.eulerAngles.z;
        Engine.Run(0.5f);
        // About 45 degrees in half a second means the first level's pizza turns at roughly 90
        // degrees per second. The stuck knife turns with it because it is parented to the pizza.
        Assert.InRange(first.transform.eulerAngles.z - angle, 44f, 46f);
        Assert.Equal(1, Host.Find("KnifePanel").transform.children.Count(k => k.GetComponent<Image>().color.Equals(Color.black)));
        // The next knife waits, ready to throw, at y = -4.
        Assert.Contains(LevelNumber.knifeControllersInPizza, k => k.isActive && k.transform.position.y == -4f);

        // Three more throws use up the first level's four knives, which matches the four icons in
        // the knife panel. The pizza then shows crumbs and its sprite goes fully transparent.
        Throw();
        Throw();
        Throw();
        Assert.True(Shown("Pizza/crumbs"));
        Assert.Equal(0f, Get<SpriteRenderer>("Pizza").color.a);

        // The 2.2 seconds cover the two-second delay before the next level. Level index 1 uses the
        // sprite pizza2, starts with knives already stuck at spawn points 0 and 4, and spins at
        // motor speed -120.
        Engine.Run(2.2f);
        Assert.Equal(1, LevelNumber.LevelNumberStatic);
        Assert.Equal("pizza2", Get<SpriteRenderer>("Pizza").sprite.name);
        Assert.Equal(new[] { "knife-spawn0", "knife-spawn4" }, LevelNumber.knifeOnPizzaAwake.Select(k => k.transform.parent.name));
        Assert.Equal(-120f, Get<WheelJoint2D>("Pizza").motor.motorSpeed);
        Assert.Equal("point-off", Sprite("level1"));
        Assert.Equal("point-on", Sprite("level2"));
    }

    [Fact]
    public void AKnifeThroughATomatoAddsItsTomatoes()
    {
        Load(1);
        Do("click play");
        for (int level = 1; level <= 3; level++)
        {
            WinLevel();
            Engine.Run(2.2f);
        }
        TomatosController tomato = LevelNumber.TomatosList[0];
        // After three wins the game is on the fourth level. The tap waits until the first tomato
        // will be within 4 degrees of the landing point.
        TapWhen(() => Math.Abs(Ahead(tomato)) < 4f);
        Engine.Run(1f);

        int count = PlayerPrefs.GetInt("TomatosCount");
        Assert.True(count == 5 || count == 10, "two tomatoes may share a spawn point");
        Assert.Equal(count.ToString(), Text("tomatoes"));
        // Unity's overloaded == reports a destroyed object as null, so this checks that the tomato
        // was destroyed when hit.
        Assert.True(tomato == null);
    }

    [Fact]
    public void BeatingTheBossUnlocksItsKnifeAndTheLevelsStartOver()
    {
        Load(1);
        Do("click play");
        // Each win lights the next level point: levels 2 to 4 after the first three wins. The
        // fourth win reaches the boss level, whose pizza type is Пончик.
        for (int level = 2; level <= 4; level++)
        {
            WinLevel();
            Engine.Run(2.2f);
            Assert.Equal("point-on", Sprite("level" + level));
        }
        WinLevel();
        Engine.Run(2.2f);
        Assert.Equal("boss-on", Sprite("boss"));
        Assert.Equal(PizzaType.Пончик, LevelNumber.PizzaType);

        // Beating the boss marks its knife isSell in the container and in the saved "shop-boss"
        // list. The NewBossKnife panel is still up at 1.5 seconds, gone by 2 seconds, and the
        // level index is back at 0.
        WinLevel();
        var boss = Get<KnifeBossConteiner>("Content/boss");
        Assert.True(boss.knifeShopeControllers[0].isSell);
        Assert.True(Params("shop-boss")[0].isSell);
        Assert.True(Shown("NewBossKnife"));
        Engine.Run(1.5f);
        Assert.True(Shown("NewBossKnife"));
        Engine.Run(0.5f);
        Assert.False(Shown("NewBossKnife"));
        Assert.Equal(0, LevelNumber.LevelNumberStatic);
        Assert.Equal("point-on", Sprite("level1"));
        Assert.Equal("boss-off", Sprite("boss"));
    }

    [Fact]
    public void AKnifeIntoAKnifeLosesSavesTheBestsAndEveryThirdLossShowsAVideo()
    {
        Load(1);
        Do("click play");
        WinLevel();
        Engine.Run(2.2f);
        // The first loss happens on level index 1. It shows 6 knives: the 4 that won level 0 plus
        // the 2 thrown when losing (one Throw and one HitKnife). Each restart returns to level 0,
        // so later losses show 2. The video plays only on the third loss.
        for (int loss = 1; loss <= 3; loss++)
        {
            Throw();
            HitKnife();
            Assert.False(Shown("Restart"));
            Engine.Run(1f);
            Assert.True(Shown("Restart"));
            Assert.Equal(loss == 1 ? "6" : "2", Text("knives"));
            Assert.Equal(loss == 1 ? "Level 1" : "Level 0", Text("level"));
            Assert.Equal(loss == 3, Printed.Contains("[ad] video"));
            Do("click restart");
        }
        // The bests stay at the first loss's 6 knives and stage 1, because the later losses scored
        // lower. The same 6 is the value reported to the leaderboard.
        Assert.Equal(6, PlayerPrefs.GetInt("KnifeForBoard"));
        Assert.Equal(1, PlayerPrefs.GetInt("StageForBoard"));
        Assert.Equal(6, Local.boards["YOUR_LEADERBOARD_ID"]);
    }

    [Fact]
    public void ContinueGivesANewKnifeOnceAfterTheRewardedVideo()
    {
        Load(1);
        Do("click play");
        Lose();
        // Continue plays a rewarded video, hides the restart panel and makes a fresh knife active.
        // After a second loss the continue button is disabled, and the host answers the click with
        // "continue is off".
        Do("click continue");
        Assert.Contains("[ad] rewardedVideo", Printed);
        Assert.False(Shown("Restart"));
        Assert.Contains(LevelNumber.knifeControllersInPizza, k => k.isActive);

        Throw();
        HitKnife();
        Engine.Run(1f);
        Assert.True(Shown("Restart"));
        Assert.Equal("continue is off\n", Do("click continue"));
    }

    [Fact]
    public void RestartOrHomeAfterALossBeginsAgainAtLevelOne()
    {
        Load(0);
        Do("click load");
        Do("click play");
        Assert.Equal("point-on", Sprite("level1"));
        WinLevel();
        Engine.Run(2.2f);
        // Losing on the second level and pressing restart must restore everything a fresh game
        // has. That means level 0, pizza1, one active knife, no pre-stuck knives, zeroed counters,
        // and four white icons in the knife panel.
        Lose();
        Do("click restart");

        Assert.False(Shown("Restart"));
        Assert.Equal(0, LevelNumber.LevelNumberStatic);
        Assert.Equal("pizza1", Get<SpriteRenderer>("Pizza").sprite.name);
        Assert.Single(LevelNumber.knifeControllersInPizza, k => k.isActive);
        Assert.Empty(LevelNumber.knifeOnPizzaAwake);
        Assert.Equal(0, PlayerController.knifeAllCount);
        Assert.Equal(0, PlayerController.stageCount);
        Assert.Equal("point-on", Sprite("level1"));
        Assert.All(Host.Find("KnifePanel").transform.children, k => Assert.Equal(Color.white, k.GetComponent<Image>().color));
        Assert.Equal(4, Host.Find("KnifePanel").transform.children.Count);

        // Going home and playing again must give the same fresh start. A throw afterwards sticks
        // normally and does not raise the restart panel.
        Lose();
        Do("click home");
        Assert.True(Shown("StartMenu"));
        Do("click play");
        Assert.Single(LevelNumber.knifeControllersInPizza, k => k.isActive);
        Assert.Empty(Stuck());
        Assert.Equal("point-on", Sprite("level1"));
        Throw();
        Assert.Single(Stuck());
        Assert.False(Shown("Restart"));
    }

    [Fact]
    public void AFinishedVideoGivesFiftyTomatoesAndASkippedOneNothing()
    {
        Load(1);
        Do("click tomatoes-ad");
        Assert.Equal("50", Text("tomatoes"));
        Assert.Equal(50, PlayerPrefs.GetInt("TomatosCount"));

        // A skipped video leaves the count at 50.
        ShowAdPlacementContent.result = ShowResult.Skipped;
        Do("click tomatoes-ad");
        Assert.Equal("50", Text("tomatoes"));
    }

    [Fact]
    public void ADueGiftGivesTomatoesByVipStatusAndStartsANewWait()
    {
        // GiftDue puts the gift time in the past, so the timer reads "Open". Claiming the gift
        // adds a random amount inside the asserted range and starts a new four-hour wait.
        GiftDue();
        Load(1);
        Assert.Equal("Open", Text("timer"));
        Do("click gift");
        int first = int.Parse(Text("tomatoes"));
        Assert.InRange(first, 100, 179);
        Assert.False(Get<Button>("gift").interactable);
        Assert.Matches("^03:59:5[0-9]$", Text("timer"));

        // The VIP flag is set, and Restart makes the game read the gift times again. The VIP gift
        // must fall in a range three times as high as the ordinary one.
        PlayerPrefs.SetString("BuyVip", "Vip");
        GiftDue();
        Restart();
        Do("click gift");
        Assert.InRange(int.Parse(Text("tomatoes")) - first, 300, 539);
    }

    [Fact]
    public void TheShopSnapsToTheNearestPageAndShowsItsNameAndDot()
    {
        Load(1);
        Do("click shop");
        Assert.True(Shown("Shop"));
        Assert.False(Shown("StartMenu"));
        Engine.Run(0.5f);
        Assert.Equal("tomato1", Text("page-name"));

        // A drag of -700 must snap the content to about x = -1080, the second page. The page name
        // then reads tomato2 and the page dots switch over.
        Do("drag -700");
        Engine.Run(1f);
        Assert.InRange(Get<RectTransform>("Content").anchoredPosition.x, -1082f, -1078f);
        Assert.Equal("tomato2", Text("page-name"));
        Assert.Equal("page-off", Sprite("dot0"));
        Assert.Equal("page-on", Sprite("dot1"));

        Do("click shop-back");
        Assert.False(Shown("Shop"));
        Assert.True(Shown("StartMenu"));
    }

    [Fact]
    public void AnOwnedKnifeBecomesTheThrownKnifeAndALockedOneOnlyShows()
    {
        Load(1);
        Do("click shop");
        // Selecting a locked knife only shows the locked sprite and saves nothing. Selecting the
        // owned knife0 saves it as the thrown knife, and the choice survives Restart through
        // PlayerPrefs.
        Do("click tomato1/knife3");
        Assert.Equal("locked", Sprite("tomato1/label"));
        Assert.False(PlayerPrefs.HasKey("KnifeSprite"));

        Do("click tomato1/knife0");
        Assert.Equal("tomato1-knife0", Sprite("tomato1/label"));
        Do("click shop-back");
        Do("click play");
        Assert.Equal("tomato1-knife0", LevelNumber.knifeControllersInPizza.Single().GetComponent<SpriteRenderer>().sprite.name);

        Restart();
        Do("click play");
        Assert.Equal("tomato1-knife0", LevelNumber.knifeControllersInPizza.Single().GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TomatoesBuyTheSelectedKnifeOrARandomOneForHalf()
    {
        PlayerPrefs.SetInt("TomatosCount", 250);
        Load(1);
        Do("click shop");
        Do("click tomato1/knife1");
        // Buying the selected knife costs 100, so 250 becomes 150. Once the selected knife is
        // owned, both buy and random are disabled.
        Do("click tomato1/buy");
        Assert.Equal("150", Text("tomatoes"));
        Assert.Equal("tomato1-knife1", Sprite("tomato1/knife1"));
        Assert.True(Params("shop-tomato1")[1].isSell);

        Do("click tomato1/knife1");
        Assert.Equal("tomato1/buy is off\n", Do("click tomato1/buy"));
        Assert.False(Get<Button>("tomato1/random").interactable);

        Do("click tomato1/knife2");
        // The random buy costs 50, half the price: 150 becomes 100. Three knives are then owned:
        // knife0, knife1 and the random one.
        Do("click tomato1/random");
        Assert.Equal("100", Text("tomatoes"));
        Assert.Equal(3, Params("shop-tomato1").Count(k => k.isSell));

        Do("click tomato4/knife1");
        // On the tomato4 page neither button spends tomatoes or unlocks anything.
        Do("click tomato4/buy");
        Do("click tomato4/random");
        Assert.Equal("100", Text("tomatoes"));
        Assert.DoesNotContain(Params("shop-tomato4"), k => k.isSell);
    }

    [Fact]
    public void FinishedVideosUnlockAnAdsKnifeForGood()
    {
        Load(1);
        Do("click shop");
        Do("click ads/knife1");
        // The ads knife needs two finished videos. A skipped video does not lower the count, and
        // the unlock is still there after Restart while knife2 stays locked.
        Assert.Equal("2", Text("ads/count"));
        Do("click ads/watch");
        Assert.Equal("1", Text("ads/count"));

        ShowAdPlacementContent.result = ShowResult.Skipped;
        Do("click ads/watch");
        Assert.Equal("1", Text("ads/count"));

        ShowAdPlacementContent.result = ShowResult.Finished;
        Do("click ads/watch");
        Assert.Equal("0", Text("ads/count"));
        Assert.Equal("ads-knife1", Sprite("ads/knife1"));

        Restart();
        Do("click shop");
        Assert.Equal("ads-knife1", Sprite("ads/knife1"));
        Assert.Equal("locked", Sprite("ads/knife2"));
    }

    [Fact]
    public void AKnifePackUnlocksOnlyWhenPaid()
    {
        Load(1);
        Do("click shop");
        // With pays false the pack purchase unlocks nothing. Once paid, it unlocks tomato1 knives
        // 1 and 2 and ads knife0, and saves them to the shop lists.
        Do("click pack1/buy");
        Assert.Equal("locked", Sprite("tomato1/knife1"));
        Assert.False(Params("shop-tomato1")[1].isSell);

        UnityPurchasing.pays = true;
        Do("click pack1/buy");
        Assert.Equal("tomato1-knife1", Sprite("tomato1/knife1"));
        Assert.Equal("tomato1-knife2", Sprite("tomato1/knife2"));
        Assert.Equal("ads-knife0", Sprite("ads/knife0"));
        Assert.True(Params("shop-tomato1")[2].isSell);
        Assert.True(Params("shop-ads")[0].isSell);
    }

    [Fact]
    public void NoAdsBoughtStaysOffAfterARestart()
    {
        UnityPurchasing.pays = true;
        Load(1);
        Do("click settings");
        Do("click noads");
        Do("click settings-close");
        Assert.False(GameSettingsController.adsActive);

        // With RestartCountNowe at 2, the next loss is the third, where a video would otherwise
        // play. No video and no banner must appear, even after Restart.
        LevelNumber.RestartCountNowe = 2;
        Do("click play");
        Lose();
        Assert.DoesNotContain("[ad] video", Printed);

        Restart();
        Assert.False(GameSettingsController.adsActive);
        Assert.Null(BannerView.showing);
    }

    [Fact]
    public void VipTurnsAdsOffAndUnlocksTheVipKnife()
    {
        UnityPurchasing.pays = true;
        Load(1);
        // A paid VIP purchase saves "Vip", turns ads off and unlocks tomato4 knife7.
        Do("click vip");
        Do("click vip-buy");

        Assert.Equal("Vip", PlayerPrefs.GetString("BuyVip"));
        Assert.False(GameSettingsController.adsActive);
        Assert.Equal("tomato4-knife7", Sprite("tomato4/knife7"));
        Assert.True(Params("shop-tomato4")[7].isSell);
    }

    [Fact]
    public void APurchaseWithAReceiptIsRestoredAtTheNextStart()
    {
        UnityPurchasing.pays = true;
        Load(1);
        Do("click shop");
        Do("click pack2/buy");
        // PlayerPrefs is wiped, but the store receipts survive, so the next start must restore
        // pack2's knives from the receipt alone.
        PlayerPrefs.DeleteAll();

        Restart();
        Do("click shop");
        Assert.Equal("tomato2-knife0", Sprite("tomato2/knife0"));
        Assert.Equal("tomato2-knife1", Sprite("tomato2/knife1"));
        Assert.Equal("ads-knife1", Sprite("ads/knife1"));
    }

    [Fact]
    public void SettingsTurnVibrationAndSoundOffForGoodAndOpenTheTerms()
    {
        Load(1);
        Do("click settings");
        // Both "on" buttons start disabled because vibration and sound start on. Turning them off
        // saves Vibration = 2 and SoundValue = -80, and sets the mixer to -80.
        Assert.False(Get<Button>("vibration-on").interactable);
        Assert.False(Get<Button>("sound-on").interactable);
        Do("click vibration-off");
        Do("click sound-off");
        Do("click terms");
        Do("click privacy");
        Assert.Equal(2, PlayerPrefs.GetInt("Vibration"));
        Assert.Equal(-80f, PlayerPrefs.GetFloat("SoundValue"));
        Assert.Equal(-80f, Volume());
        Assert.Contains("[open] https://dalroren-website.example/terms_of_service.html", Printed);
        Assert.Contains("[open] https://dalroren-website.example/privacy_policy.html", Printed);

        Do("click settings-close");
        Do("click play");
        Lose();
        Assert.DoesNotContain("[sound]", Printed);
        Assert.DoesNotContain("[vibrate]", Printed);

        // The off settings survive Restart. The "on" buttons are then enabled, and turning
        // vibration back on vibrates once as a sign.
        Restart();
        Assert.Equal(-80f, Volume());
        Do("click play");
        Lose();
        Assert.DoesNotContain("[sound]", Printed);
        Do("click home");
        Do("click settings");
        Assert.True(Get<Button>("vibration-on").interactable);
        Assert.False(Get<Button>("vibration-off").interactable);
        Assert.True(Get<Button>("sound-on").interactable);
        Do("click vibration-on");
        Do("click sound-on");
        Assert.Contains("[vibrate]", Printed);
        Assert.True(GameSettingsController.vibroActive);
        Assert.Equal(0f, Volume());
        Do("click settings-close");
        Do("click play");
        Assert.Contains("[sound] pizza-hit", Printed);
    }

    [Fact]
    public void TheLeaderboardShowsTheReportedBest()
    {
        Load(1);
        Do("click play");
        Lose();
        Do("click home");
        Do("click leaderboard");
        // A loss on the first level throws two knives, so the best reported to the leaderboard is
        // 2.
        Assert.Contains("[leaderboard] YOUR_LEADERBOARD_ID: 2", Printed);
    }

    [Fact]
    public void KeysSaveAndLoadTheCubePositions()
    {
        Load(2);
        // W saves the cube positions and E loads them, so cube3 moves back to its saved (1.5, 1)
        // after being moved to (9, 9).
        Do("key W");
        Transform cube = Host.Find("cube3").transform;
        cube.position = new Vector3(9f, 9f, 0f);
        Do("key E");
        Assert.Equal(1.5f, cube.position.x);
        Assert.Equal(1f, cube.position.y);
    }

    [Fact]
    public void EachBossTypeGivesItsOwnKnifeAndAnOrdinaryPizzaNone()
    {
        Load(1);
        var boss = Get<GetBossKnifeController>("Game");
        KnifeShopeController[] knives = boss.bossConteiner.knifeShopeControllers;
        // An ordinary pizza unlocks nothing. Skip(1) leaves out ОбычнаяПицца, which Enum.GetValues
        // lists first as the lowest value. Each remaining type then adds exactly one owned knife.
        boss.GetBossKnifeAfterWin(PizzaType.ОбычнаяПицца);
        Assert.DoesNotContain(knives, k => k.isSell);

        int owned = 0;
        foreach (PizzaType type in Enum.GetValues<PizzaType>().Skip(1))
        {
            boss.GetBossKnifeAfterWin(type);
            Assert.Equal(++owned, knives.Count(k => k.isSell));
        }
        // Beating Пончик again adds nothing, so the saved list still holds 8 owned knives.
        boss.GetBossKnifeAfterWin(PizzaType.Пончик);
        Assert.Equal(8, Params("shop-boss").Count(k => k.isSell));
    }

    [Fact]
    public void ARandomKnifeWithEveryKnifeOwnedCostsNothing()
    {
        PlayerPrefs.SetInt("TomatosCount", 1000);
        Load(1);
        Do("click shop");
        // Seven knives at 100 each from 1000 leave 300. With every knife owned, a random buy must
        // not charge anything.
        for (int k = 1; k < 8; k++)
        {
            Do("click tomato1/knife" + k);
            Do("click tomato1/buy");
        }
        Assert.Equal("300", Text("tomatoes"));
        Get<KnifeTomatoesConteiner>("tomato1").BuyRandomKnife();
        Assert.Equal("300", Text("tomatoes"));
    }

    [Fact]
    public void VibrationStatusTakesOnlyOneAndTwo()
    {
        Load(1);
        var settings = Get<GameSettingsController>("GameSettings");
        // Only 1 and 2 are accepted. The 3 and the 0 change nothing, so the saved value stays 2
        // and vibration stays off.
        settings.SetVibrationStatus(2);
        settings.SetVibrationStatus(3);
        settings.SetVibrationStatus(0);
        Assert.Equal(2, PlayerPrefs.GetInt("Vibration"));
        Assert.False(GameSettingsController.vibroActive);
    }

    [Fact]
    public void OnlyAKnownProductRaisesThePurchaseEvent()
    {
        Load(1);
        var store = Get<PurchaseManager>("Store");
        int raised = 0;
        // The handler is removed at the end, and ResetStatics also nulls the event, so it cannot
        // count purchases in later tests.
        PurchaseManager.OnSuccessNonConsumable count = args => raised++;
        PurchaseManager.OnPurchaseNonConsumable += count;
        store.ProcessPurchase(Purchase("unknown"));
        Assert.Equal(0, raised);
        store.ProcessPurchase(Purchase("pack1"));
        Assert.Equal(1, raised);
        PurchaseManager.OnPurchaseNonConsumable -= count;
    }

    [Fact]
    public void AKnifeThatHasHitIgnoresLaterTapsAndCollisions()
    {
        Load(1);
        Do("click play");
        Throw();
        KnifeController stuck = Stuck().Single();
        Vector3 place = stuck.transform.localPosition;
        // After the second knife hits the first, the stuck knife stays in place. Two knives are
        // counted, one knife-to-knife sound plays, and RestartCountNowe counts one loss.
        HitKnife();
        Engine.Run(1f);

        Assert.Equal(place, stuck.transform.localPosition);
        Assert.Equal(2, PlayerController.knifeAllCount);
        Assert.Single(Regex.Matches(Printed, "knife-to-knife"));
        Assert.Equal(1, LevelNumber.RestartCountNowe);
    }

    [Fact]
    public void AGiftTimeInTheFutureKeepsTheGiftLockedWithACountdown()
    {
        // The next gift is due in an hour, so the countdown reads just under 1:00:00 and the gift
        // button is disabled.
        PlayerPrefs.SetString("LastGiftDateTime", DateTime.Now.ToString("o"));
        PlayerPrefs.SetString("NeedTimeForGift", DateTime.Now.AddHours(1).ToString("o"));
        Load(1);
        Assert.Matches("^00:59:5[0-9]$", Text("timer"));
        Assert.Equal("gift is off\n", Do("click gift"));
    }

    // ---- helpers

    private string Printed => output.ToString();

    private static void Load(int scene)
    {
        // The scene loads asynchronously. Two frames pass before the test reads anything in it.
        SceneManager.LoadSceneAsync(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// What a new start of the app finds: only PlayerPrefs and the store's receipts are kept, and
    /// no object reference that JsonUtility wrote finds its object again.
    /// </summary>
    private static void Restart()
    {
        ((System.Collections.IDictionary)typeof(JsonUtility).GetField("written", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // Statics are reset as a new process would find them, and the game reloads scene 1 rather
        // than the launch scene. Clearing JsonUtility's written references makes stale object
        // links fail to resolve, as they would after a real restart.
        ResetStatics();
        Load(1);
    }

    /// <summary>
    /// Every static the game scripts share goes back to its default. The action and event fields
    /// are nulled so handlers left by objects from earlier scenes cannot fire.
    /// </summary>
    private static void ResetStatics()
    {
        LevelNumber.LevelNumberStatic = 0;
        LevelNumber.LevelSelectionNumber = 0;
        LevelNumber.TomatosCount = 0;
        LevelNumber.RestartCountNowe = 0;
        LevelNumber.firstKnifeAction = false;
        LevelNumber.activeContinium = false;
        LevelNumber.PizzaType = PizzaType.ОбычнаяПицца;
        LevelNumber.knifeSprite = null;
        LevelNumber.knifeControllersInPizza.Clear();
        LevelNumber.knifeOnPizzaAwake.Clear();
        LevelNumber.TomatosList.Clear();
        GameController.InstatiateKnifeAction = null;
        GameController.InstatiateKnifeActionContinum = null;
        MeinMenuController.RestartGameAction = null;
        MeinMenuController.ContiniumGameAction = null;
        PlayerController.PlussTomatosAction = null;
        PlayerController.knifeAllCount = 0;
        PlayerController.stageCount = 0;
        // The three purchase events are non-public, so they are set through reflection. Setting
        // each to null drops every subscriber at once.
        foreach (string name in new[] { "OnPurchaseConsumable", "OnPurchaseNonConsumable", "PurchaseFailed" })
        {
            typeof(PurchaseManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        // Cleared so a test sees only a banner its own run showed.
        BannerView.showing = null;
    }

    private static string Do(string command)
    {
        // Returns the host's reply to the command. For a disabled button the reply is "<name> is
        // off" followed by a newline.
        return Host.Do(command);
    }

    private static T Get<T>(string name)
    {
        // Names may be paths such as "tomato1/knife3".
        return Host.Find(name).GetComponent<T>();
    }

    private static string Text(string name)
    {
        return Get<Text>(name).text;
    }

    private static string Sprite(string name)
    {
        return Get<Image>(name).sprite.name;
    }

    private static bool Shown(string name)
    {
        // Uses activeInHierarchy, so an object under a hidden parent also counts as not shown.
        return Host.Find(name).activeInHierarchy;
    }

    private static float Volume()
    {
        // Reads the mixer's "Volume" parameter: -80 when sound is off, 0 when it is on.
        Get<GameSettingsController>("GameSettings").audioMixer.GetFloat("Volume", out float volume);
        return volume;
    }

    private static KnifeParam[] Params(string path)
    {
        // Each shop page's ownership is saved as JSON under a key such as "shop-tomato1". The
        // array index is the knife's place on that page.
        return JsonUtility.FromJson<KnifeParamArray>(PlayerPrefs.GetString(path)).knifeParams;
    }

    private static PurchaseEventArgs Purchase(string id)
    {
        // Only the product id is filled in, which is all ProcessPurchase needs to tell products
        // apart in these tests.
        return new PurchaseEventArgs { purchasedProduct = new Product { definition = new ProductDefinition { id = id } } };
    }

    private static void GiftDue()
    {
        // The last gift was five hours ago and the gift fell due an hour ago, so the game treats
        // it as ready.
        PlayerPrefs.SetString("LastGiftDateTime", DateTime.Now.AddHours(-5).ToString("o"));
        PlayerPrefs.SetString("NeedTimeForGift", DateTime.Now.AddHours(-1).ToString("o"));
    }

    /// <summary>
    /// The knives that stand in the pizza.
    /// </summary>
    private static KnifeController[] Stuck()
    {
        // Merges both lists and drops destroyed knives, the active knife still waiting to be
        // thrown, and knives with no parent. Distinct keeps a knife that sits in both lists only
        // once.
        return LevelNumber.knifeControllersInPizza.Concat(LevelNumber.knifeOnPizzaAwake)
            .Where(k => k != null && !k.isActive && k.transform.parent != null).Distinct().ToArray();
    }

    /// <summary>
    /// Degrees from the bottom of the pizza, where the thing will be when a knife thrown now
    /// reaches the rim.
    /// </summary>
    private static float Ahead(Component thing)
    {
        // Atan2(x, 2 - y) gives 0 for a point straight below (0, 2), the centre this test assumes.
        // It then adds 0.15 seconds of motor turn, for example -18 degrees at speed -120.
        Vector3 p = thing.transform.position;
        double angle = Math.Atan2(p.x, 2f - p.y) * 180 / Math.PI + Get<WheelJoint2D>("Pizza").motor.motorSpeed * 0.15;
        // Folds the angle into [-180, 180). For example, 190 becomes (190 + 540) % 360 - 180 =
        // -170. C#'s % keeps the sign, so -200 gives (-200 + 540) % 360 - 180 = 160.
        return (float)((angle % 360 + 540) % 360 - 180);
    }

    private static void TapWhen(Func<bool> ready)
    {
        // Waits at most 900 frames and then taps anyway, so a condition that never comes true
        // cannot hang the test. The 0.3 seconds afterwards let the knife land.
        for (int i = 0; i < 900 && !ready(); i++)
        {
            Engine.Frame();
        }
        Engine.Tap();
        Engine.Run(0.3f);
    }

    private static void Throw()
    {
        // Waits until every stuck knife is more than 20 degrees from the landing point, so the
        // knife sticks. With no stuck knives, All is true and the tap comes at once.
        TapWhen(() => Stuck().All(k => Math.Abs(Ahead(k)) > 20f));
    }

    private static void HitKnife()
    {
        // Waits until some stuck knife is within 3 degrees of the landing point, so the thrown
        // knife hits it. At least one knife must already be stuck.
        TapWhen(() => Stuck().Any(k => Math.Abs(Ahead(k)) < 3f));
    }

    private static void Lose()
    {
        // The first throw gives the second something to hit. The restart panel appears only after
        // a delay, which the one second covers.
        Throw();
        HitKnife();
        Engine.Run(1f);
    }

    /// <summary>
    /// Throws the level's knives: the next level comes two seconds later.
    /// </summary>
    private static void WinLevel()
    {
        LevelController levels = Get<LevelController>("LevelData");
        // Reads the knife count for the current level and selection from the level data, then
        // throws exactly that many knives.
        int knives = levels.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].knifeCount;
        for (int i = 0; i < knives; i++)
        {
            Throw();
        }
    }
}
