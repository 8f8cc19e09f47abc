using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static MenuStoryHelpers;

static class MenuStoryHelpers
{
    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    public static RoguelikeSceneController SC => ProjectContext.Instance.Container.Resolve<RoguelikeSceneController>();

    public static string Output(Action act)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { act(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }

    public static string Next()
    {
        var menu = UnityEngine.Object.FindFirstObjectByType<Menu>();
        menu.NextLevel();
        Engine.Run(1);
        return Scene;
    }
}

public class MenuTests : GameTest
{
    static float Db(string channel)
    {
        Scenes.Asset<AudioMixer>("Mixer").GetFloat(channel, out var db);
        return db;
    }

    [Fact]
    public void FreshStartHasNoContinueAndNewGameLoadsIntro()
    {
        Assert.Equal("Continue is not available", Do("click Continue"));
        Do("click New Game");
        Assert.Equal("Intro", Scene);
    }

    [Fact]
    public void NewGameAfterIntroSeenAsksThenClearsOnlyListedKeys()
    {
        foreach (var key in new[] { "shark_meet_seen", "shark_friend", "shark_friend_seen", "tutorial_done", "Health", "livesCount", "Pearls" })
            PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetString("GameSaveData", "{}");
        PlayerPrefs.SetString("BoonData", "Leech");
        Load("MainMenu");
        Do("click New Game");
        Assert.Contains("Start over?", Do("show"));
        Do("click Yes");
        Assert.Contains("The tide pulls you under.", Do("wait 3"));
        foreach (var key in new[] { "shark_friend", "shark_friend_seen", "tutorial_done", "Health", "livesCount", "GameSaveData", "BoonData" })
            Assert.False(PlayerPrefs.HasKey(key), key);
        Assert.Equal(1, PlayerPrefs.GetInt("Pearls"));
    }

    [Fact]
    public void ContinueAfterRestartResumesLevelAndRealmProgress()
    {
        PlayerPrefs.SetInt("shark_meet_seen", 1);
        Find<Menu>().StartRun();
        Engine.Run(1);
        var second = Next();
        Scenes.Boot();
        Do("click Continue");
        Engine.Run(1);
        Assert.Equal(second, Scene);
        Assert.Equal("Abyss1", Next());
    }

    [Fact]
    public void SwitchShowsOnlyTheNamedMenuAndUnknownNameChangesNothing()
    {
        Do("click Save Code");
        var screen = Do("show");
        Assert.Contains("[Export]", screen);
        Assert.DoesNotContain("[New Game]", screen);
        Find<MenusNavigation>().SwitchToMenu("Shop");
        Assert.Equal(screen, Do("show"));
    }

    [Fact]
    public void FirstRunSettingsDefaults()
    {
        Do("click Settings");
        var screen = Do("show");
        Assert.Contains("SFX Volume: 0.67/1", screen);
        Assert.Contains("Music Volume: 0.33/1", screen);
        Assert.Contains("Quality: High", screen);
        Assert.Contains("Fullscreen: on", screen);
        Assert.Equal(20 * MathF.Log10(0.33f), Db("Music"), 3);
    }

    [Fact]
    public void VolumeSlidersSetMixerDecibelsAndPrefs()
    {
        Do("click Settings");
        Do("set SFX Volume 0");
        Do("set Music Volume 1");
        Assert.Equal((-80f, 0f), (Db("SFX"), PlayerPrefs.GetFloat("SFX")));
        Assert.Equal((0f, 1f), (Db("Music"), PlayerPrefs.GetFloat("Music")));
        Do("set SFX Volume 0.5");
        Assert.Equal(-6.02f, Db("SFX"), 2);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("SFX"));
    }

    [Fact]
    public void QualityAndFullscreenAreKeptAfterRestartAndFullscreenFollowsScreen()
    {
        Do("click Settings");
        Do("set Quality Low");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Scenes.Boot();
        Do("click Settings");
        Assert.Contains("Quality: Low", Do("show"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Do("set Fullscreen off");
        Assert.False(Screen.fullScreen);
        // The program saves the prefs when the player quits.
        PlayerPrefs.Save();
        Scenes.Boot();
        Do("click Settings");
        Assert.Contains("Fullscreen: off", Do("show"));
        Screen.fullScreen = true;
        Assert.Contains("Fullscreen: on", Do("wait 0.1"));
    }

    [Fact]
    public void SaveCodeRoundTripRestoresPrefsThenReloadsMenu()
    {
        PlayerPrefs.SetInt("Health", 42);
        PlayerPrefs.SetString("BoonData", "Leech");
        Do("click Save Code");
        Do("click Export");
        Assert.Contains("Save code generated", Do("show"));
        PlayerPrefs.DeleteKey("Health");
        PlayerPrefs.SetString("BoonData", "");
        Do("click Import");
        Assert.Contains("imported successfully", Do("show"));
        Assert.Equal((42, "Leech"), (PlayerPrefs.GetInt("Health"), PlayerPrefs.GetString("BoonData")));
        Assert.Contains("[New Game]", Do("wait 0.2"));
    }

    [Fact]
    public void AlteredCodeFailsAndUnknownOrOverflowingKeysAreIgnored()
    {
        PlayerPrefs.SetInt("Health", 42);
        Do("click Save Code");
        Do("click Export");
        var save = Find<SaveLoadManager>();
        var code = save.saveCodeInput.text;
        PlayerPrefs.SetInt("Health", 5);
        Do("set Code " + code.Substring(0, 10) + (code[10] == 'A' ? 'B' : 'A') + code.Substring(11));
        Do("click Import");
        Assert.Contains("Import failed", Do("show"));
        Assert.Equal(5, PlayerPrefs.GetInt("Health"));
        Assert.Contains("[New Game]", Do("wait 0.2"));
        Do("click Save Code");
        save = Find<SaveLoadManager>();
        Do("set Code " + save.encryptionManager.Encrypt("{\"Pearls\":5,\"Health\":7,\"livesCount\":9999999999}", "SAVE_PASSPHRASE_PLACEHOLDER"));
        Do("click Import");
        Assert.Equal(7, PlayerPrefs.GetInt("Health"));
        Assert.False(PlayerPrefs.HasKey("Pearls"));
        Assert.False(PlayerPrefs.HasKey("livesCount"));
    }

    [Fact]
    public void CommunityOpensItsLinkAndEmptyLinksAreSkipped()
    {
        var links = Find<LinkOpener>();
        var output = Output(() =>
        {
            Do("click Community");
            links.OpenLink("");
            links.OpenLink(null);
        });
        Assert.Equal(new[] { "Open link: https://example.com/community" }, output.Split('\n').Where(l => l.StartsWith("Open link")));
    }

    [Fact]
    public void GirlPlacesLoadsItsSceneAndEmptyNameIsIgnored()
    {
        Assert.Equal("", Output(() => Find<SceneLoader>().LoadScene("")));
        Do("click Girl Places");
        Assert.Equal("Places", Scene);
    }

    [Fact]
    public void EscapePausesAndUnpauses()
    {
        Load("Reef1");
        Do("key escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Paused", Do("show"));
        Do("key escape");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Paused", Do("show"));
    }

    [Fact]
    public void DeathShowsScreenAndRestartBeginsAFreshRun()
    {
        PlayerPrefs.SetInt("Health", 5);
        PlayerPrefs.SetString("BoonData", "Leech");
        Load("Abyss1");
        Find<PlayerController>().ApplyDamage(Vector3.up, 0, 100);
        Assert.Contains("You died", Do("show"));
        Do("click Restart");
        Assert.StartsWith("Reef", Scene);
        Assert.False(PlayerPrefs.HasKey("Health"));
        Assert.False(PlayerPrefs.HasKey("BoonData"));
        Assert.Equal(1, PlayerPrefs.GetInt("livesCount"));
    }

    [Fact]
    public void NextLevelFadesToBlackBeforeLoading()
    {
        Load("Abyss1");
        var fade = GameObject.Find("Fade").GetComponent<Image>();
        Engine.Run(0.6f);
        Assert.False(fade.enabled);
        Find<Menu>().NextLevel();
        Engine.Run(0.25f);
        Assert.Equal(("Abyss1", true), (Scene, fade.enabled));
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Engine.Run(0.3f);
        Assert.StartsWith("Reef", Scene);
    }
}

public class StoryTests : GameTest
{
    static void Advance(int times)
    {
        for (var i = 0; i < times; i++)
        {
            Engine.Run(3);
            Program.Execute("press", "<Keyboard>/space");
        }
    }

    [Fact]
    public void IntroTypesTextAndSpaceCompletesItThenAdvances()
    {
        Do("click New Game");
        Assert.DoesNotContain("pulls you under", Do("wait 0.2"));
        Assert.Equal(0, Time.timeScale);
        Do("press <Keyboard>/space");
        Assert.Contains("Line: The tide pulls you under.", Do("show"));
        Do("press <Keyboard>/space");
        Assert.Contains("Name: Shark", Do("show"));
    }

    [Fact]
    public void LeftThirdClickOrScrollUpGoesBackElseForward()
    {
        Load("Intro");
        Advance(1);
        Do("set <Mouse>/position 639,500");
        Do("press <Mouse>/leftButton");
        Assert.DoesNotContain("Name: Shark", Do("wait 3"));
        Do("set <Mouse>/position 640,500");
        Do("press <Mouse>/leftButton");
        Assert.Contains("Name: Shark", Do("wait 3"));
        Do("set <Mouse>/scroll 0,1");
        Assert.DoesNotContain("Name: Shark", Do("wait 3"));
        Do("set <Mouse>/scroll 0,-1");
        Assert.Contains("Name: Shark", Do("wait 3"));
    }

    [Fact]
    public void InputIsIgnoredWhileChoiceShowsAndAChoiceChangesBackgroundAndMusic()
    {
        Load("Intro");
        Advance(2);
        Do("press <Keyboard>/space");
        Do("press <Keyboard>/backspace");
        Do("press <Mouse>/leftButton");
        Do("set <Mouse>/scroll 0,-1");
        Assert.Contains("[Let me pass.]", Do("show"));
        Do("click Let me pass.");
        var fading = Do("wait 0.5");
        Assert.Contains("Playing DeepTheme at volume 0.", fading);
        Assert.Contains("Playing ReefTheme at volume 0.", fading);
        var screen = Do("wait 2.5");
        Assert.Contains("[Background: Abyss]", screen);
        Assert.Contains("Fight your way down", screen);
        Assert.Contains("Playing ReefTheme at volume 1", screen);
        Assert.DoesNotContain("DeepTheme", screen);
    }

    [Fact]
    public void EndingIntroRestoresTimeStartsALevelAndFriendFlagPicksFriendStory()
    {
        Do("click New Game");
        Advance(2);
        Do("click Who are you?");
        Advance(1);
        Assert.Equal(0, Time.timeScale);
        Advance(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("== Reef", Do("wait 1"));
        Load("Intro");
        Assert.Contains("Ah, my little friend returns.", Do("wait 3"));
    }

    [Fact]
    public void AnEndListenerCanStartTheNextStoryAndAnEmptyPoolEndsAtOnce()
    {
        Load("Intro");
        var manager = Find<NarrativeManager>();
        var story = Field<Narrative>(manager, "currentNarrative");
        manager.OnNarrativeEneded = new UnityEngine.Events.UnityEvent();
        manager.OnNarrativeEneded.AddListener(() => manager.StartNarration(story));
        manager.EndNarration();
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("The tide pulls you under.", Do("wait 3"));
        var setter = Find<NarrativeSetter>();
        setter.GetTags()[0].poolNarratives = new Narrative[0];
        setter.Play();
        Assert.Equal(1, Time.timeScale);
        Do("press <Keyboard>/space");
        Assert.Contains("== Reef", Do("wait 1"));
    }

    [Fact]
    public void FirstPlayShowsFirstTimeStoryAndLaterPlaysThePool()
    {
        Load("Intro");
        Assert.Contains("The tide pulls you under.", Do("wait 3"));
        Load("Intro");
        Assert.Contains("Back for more, shrimp?", Do("wait 3"));
    }

    [Fact]
    public void TutorialHintShowsOnlyOnTheFirstLevel()
    {
        Load("Reef1");
        Assert.Contains("Hint:", Do("show"));
        Load("Reef2");
        Assert.DoesNotContain("Hint:", Do("show"));
    }
}

public class StoryRealmTests : GameTest
{
    static string Go()
    {
        SC.GoToNextScene();
        var saved = PlayerPrefs.GetString("GameSaveData");
        Engine.Step();
        Assert.Contains($"\"lastLoadedScene\":\"{Scene}\"", saved);
        return Scene;
    }

    [Fact]
    public void RunPlaysRealmQuotaThenNextRealmThenWraps()
    {
        var seen = Enumerable.Range(0, 4).Select(_ => Go()).ToArray();
        Assert.Equal(new[] { "Reef1", "Reef2" }, seen.Take(2).OrderBy(s => s));
        Assert.Equal("Abyss1", seen[2]);
        Assert.StartsWith("Reef", seen[3]);
        ProjectContext.Instance.Container.Resolve<RoguelikeGameDefinition>().realms[0].scenesToPlay = 1;
        Assert.Equal("Abyss1", Go());
    }

    [Fact]
    public void CorruptSaveStartsAFreshRunWithoutThrowing()
    {
        Go();
        Go();
        PlayerPrefs.SetString("GameSaveData", "{\"currentRealmIndex\":1,");
        SC.LoadGame();
        Engine.Step();
        Assert.StartsWith("Reef", Scene);
    }

    [Fact]
    public void GalleryVisitDoesNotSaveTheRun()
    {
        PlayerPrefs.SetInt("EnteredFromTheGallery", 1);
        Load("Abyss1");
        Assert.False(PlayerPrefs.HasKey("GameSaveData"));
    }

    [Fact]
    public void MainMenuClearsAStuckLoadSoTheNextRunStarts()
    {
        PlayerPrefs.SetString("GameSaveData", "{\"currentRealmIndex\":1,\"playedScenes\":[],\"isLoadingScene\":true,\"lastLoadedScene\":\"Reef1\"}");
        SC.LoadGame();
        Engine.Step();
        Assert.Equal("MainMenu", Scene);
        Find<Menu>().ToMainMenu();
        Engine.Step();
        Assert.Equal("Abyss1", Go());
    }
}
