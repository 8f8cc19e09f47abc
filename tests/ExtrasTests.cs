using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ExtrasSoundTests : GameTest
{
    static string[] Sounds() => Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Select(a => a.clip.name).ToArray();

    [Fact]
    public void DashPlaysWhooshOnATemporaryObject()
    {
        Load("Reef1");
        Do("set <Gamepad>/leftStick 1,0");
        Do("press <Keyboard>/space");
        Assert.Equal(new[] { "Whoosh" }, Sounds());
        Do("wait 0.5");
        Assert.Empty(Sounds());
    }

    [Fact]
    public void RepeatWhilePlayingIsIgnoredUnknownLeavesNothingAndEndedSoundIsFreed()
    {
        Load("Reef1");
        var sounds = Find<SoundManager>();
        sounds.PlaySound("Nope");
        Engine.Step();
        Assert.Empty(Sounds());
        sounds.PlaySound("Hit");
        Engine.Step(0.25f);
        sounds.PlaySound("Hit");
        Engine.Step();
        Assert.Single(Sounds());
        Engine.Step(0.3f);
        Assert.Empty(Sounds());
        sounds.PlaySound("Hit");
        Engine.Step();
        Assert.Equal(new[] { "Ouch" }, Sounds());
        Engine.Step(0.6f);
        sounds.Pitch = 0.5f;
        sounds.PlaySound("Hit");
        Engine.Step(0.75f);
        Assert.Single(Sounds());
        Engine.Step(0.3f);
        Assert.Empty(Sounds());
    }

    [Fact]
    public void RandomPoolDrawsEveryEntryBeforeRepeatingAndEmptyGivesDefault()
    {
        Random.InitState(3);
        var pool = new RandomPool<string>(new[] { "a", "b", "c" });
        var draws = Enumerable.Range(0, 6).Select(_ => pool.Draw()).ToArray();
        Assert.Equal(new[] { "a", "b", "c" }, draws.Take(3).OrderBy(s => s));
        Assert.Equal(new[] { "a", "b", "c" }, draws.Skip(3).OrderBy(s => s));
        Assert.Null(new RandomPool<string>(new string[0]).Draw());
    }

    [Fact]
    public void NarrativeSoundsOverlapOnTheOneSource()
    {
        Load("Intro");
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        Find<AudioManager>().PlaySound(Scenes.Asset<AudioClip>("Splash"));
        Find<AudioManager>().PlaySound(Scenes.Asset<AudioClip>("Splash"));
        Console.SetOut(console);
        Assert.Equal(2, log.ToString().Split("Sound: Splash").Length - 1);
    }
}

public class ExtrasMusicTests : GameTest
{
    MusicManager music;
    AudioSource Active => Field<AudioSource>(music, "activeSource");
    AudioSource Other => Field<AudioSource>(music, "inactiveSource");

    void FadedIn()
    {
        Load("Intro");
        music = Find<MusicManager>();
        Engine.Run(1.1f);
    }

    [Fact]
    public void IntroMusicCrossfadesInWhileTheGameIsPaused()
    {
        Load("Intro");
        music = Find<MusicManager>();
        Engine.Step(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.InRange(Other.volume, 0.5f, 0.6f);
        Assert.InRange(Active.volume, 0.4f, 0.5f);
        Engine.Run(0.6f);
        Assert.Equal("DeepTheme", Active.clip.name);
        Assert.True(Active.isPlaying);
        Assert.False(Other.isPlaying);
    }

    [Fact]
    public void SameClipRestartsInPlace()
    {
        FadedIn();
        var source = Active;
        music.PlayMusic(Scenes.Asset<AudioClip>("DeepTheme"));
        music.ChangeMusic(Scenes.Asset<AudioClip>("DeepTheme"));
        Engine.Step();
        Assert.Same(source, Active);
        Assert.True(Active.isPlaying);
        Assert.False(Other.isPlaying);
    }

    [Fact]
    public void StopMusicHandsOnToThePlaylist()
    {
        FadedIn();
        music.StopMusic();
        Engine.Run(1.1f);
        Assert.Contains(Active.clip.name, new[] { "ReefTheme", "TideTheme" });
        Assert.True(Active.isPlaying);
        Assert.False(Other.isPlaying);
    }
}

public class ExtrasPlacesTests : GameTest
{
    static string Slots() => string.Join(",", Field<GirlSlot[]>(Find<UniversalGirlSlots>(), "slots").Select(s =>
        Field<Image>(s, "portrait").enabled ? Field<TMP_Text>(s, "label").text + "/" + Field<Image>(s, "portrait").sprite.name
        : Field<GameObject>(s, "lockIcon").activeSelf ? "lock" : Field<TMP_Text>(s, "label").text));

    [Fact]
    public void LagoonShowsItsGirlsThenAnUnlockableSlot()
    {
        Do("click Girl Places");
        Do("click Lagoon");
        Assert.Equal("Coral/Coral,Pearl/Pearl,200,lock", Slots());
        Assert.Contains("[Background: Lagoon]", Do("show"));
    }

    [Fact]
    public void SavedLooksAndUnlocksAreReadPerPlaceAndUnknownPlaceChangesNothing()
    {
        Load("Places");
        var places = Find<UniversalGirlSlots>();
        var coral = Field<List<Girl>>(Find<GameBehaviour>(), "girls")[0];
        coral.looks = new[] { coral.looks[0], Scenes.Asset<Sprite>("Shark") };
        PlayerPrefs.SetInt("Coral_look", 1);
        PlayerPrefs.SetInt("GirlSlotsUnlocked_0", 3);
        places.OpenGirlPlace("Lagoon");
        Assert.Equal("Coral/Shark,Pearl/Pearl,,400", Slots());
        places.OpenGirlPlace("Grotto");
        Assert.Equal("Marina/Marina,160,lock,lock", Slots());
        places.OpenGirlPlace("Atlantis");
        Assert.Equal("Marina/Marina,160,lock,lock", Slots());
        Assert.Contains("[Background: Grotto]", Do("show"));
    }
}

public class ExtrasResourcesTests : GameTest
{
    RenderResourcesPanel panel;

    string[] Shown()
    {
        string Delta(SingularResourceDisplay d, string marker, string text) =>
            Field<GameObject>(d, marker).activeSelf ? " " + marker + " " + Field<TMP_Text>(d, text).text : "";
        return Field<SingularResourceDisplay[]>(panel, "Displays").Select(d => !d.gameObject.activeSelf ? "hidden"
            : Field<TMP_Text>(d, "DepositDisplay").text + Delta(d, "DeltaGain", "PositiveDeltaDisplay") + Delta(d, "DeltaLoss", "NegativeDeltaDisplay")).ToArray();
    }

    public ExtrasResourcesTests()
    {
        Load("Places");
        panel = Find<RenderResourcesPanel>();
    }

    [Fact]
    public void PanelShowsTruncatedDepositsAndDeltas()
    {
        panel.Refresh(new[] { 12.7f, 5f, 0f }, new[] { 2.999f, -0.3f, 0f });
        Assert.Equal(new[] { "12 DeltaGain 3", "5 DeltaLoss < 1", "hidden" }, Shown());
    }

    [Fact]
    public void DeltasRoundOnlyNearWholeNumbersAndZeroHidesMarkers()
    {
        panel.Refresh(new[] { 3f, 3f, 0f }, new[] { 2.7f, -2.995f, 0f });
        Assert.Equal(new[] { "3 DeltaGain 2", "3 DeltaLoss -3", "hidden" }, Shown());
        panel.Refresh(new[] { 3f, 0.5f, 0f }, new[] { 0f, 0.004f, 0.7f });
        Assert.Equal(new[] { "3", "0 DeltaGain < 1", "0 DeltaGain < 1" }, Shown());
    }
}

public class ExtrasBehaviourTests : GameTest
{
    [Fact]
    public void SelfRotationTurnsAroundUpBySpeedPerSecond()
    {
        var spin = new GameObject("Coin").AddComponent<SelfRotation>();
        spin.Speed = 90;
        Engine.Run(1);
        Assert.True(Vector3.Distance(Vector3.right, spin.transform.forward) < 0.01f);
    }

    [Fact]
    public void NameTagFacesAwayFromTheCamera()
    {
        Load("Reef1");
        Engine.Step();
        var tag = Find<UIBillboard>().transform;
        var away = (tag.position - Camera.main.transform.position).normalized;
        Assert.True(Vector3.Distance(away, tag.forward) < 1e-3f);
    }

    [Fact]
    public void PressTextAlphaIsAClampedSineAndNeedsAText()
    {
        var text = Find<TextAlphaSineWave>().GetComponent<TMP_Text>();
        var alphas = new[] { 0.25f, 0.5f, 0.75f }.Select(t => { Engine.Run(t - Time.time); return Mathf.RoundToInt(text.color.a * 255); });
        Assert.Equal(new[] { 255, 127, 0 }, alphas.ToArray());
        var bare = new GameObject("Bare").AddComponent<TextAlphaSineWave>();
        Engine.Step();
        Assert.False(bare.enabled);
    }

    [Fact]
    public void AnimationSpeedSetterSetsTheAnimatorSpeed()
    {
        var model = new GameObject("Model");
        var animator = model.AddComponent<Animator>();
        model.AddComponent<AnimationSpeedSetter>();
        Engine.Step();
        Assert.Equal(0f, animator.speed);
    }

    [Fact]
    public void PlatformEventsFireOnlyTheRunningPlatformsEventInAwake()
    {
        var go = new GameObject("Platform");
        go.SetActive(false);
        var events = go.AddComponent<PlatformEvents>();
        var fired = new List<string>();
        events.OnLinux.AddListener(() => fired.Add("LinuxPlayer"));
        events.OnWindows.AddListener(() => fired.Add("WindowsPlayer"));
        events.OnMacOS.AddListener(() => fired.Add("OSXPlayer"));
        events.OnEditor.AddListener(() => fired.Add("Editor"));
        events.OnOtherPlatform.AddListener(fired.Add);
        go.SetActive(true);
        Assert.Equal(new[] { Application.platform.ToString() }, fired);
    }

    [Fact]
    public void BackFiresTheEventOfTheSetState()
    {
        var fired = 0;
        var extra = new UnityEvent();
        extra.AddListener(() => fired++);
        var back = Find<SimpleStateMachine>();
        Field<List<UnityEvent>>(back, "Events").Add(extra);
        Do("click Settings");
        back.SetState(1);
        Do("click Back");
        Assert.Equal(1, fired);
        Assert.DoesNotContain("Main Menu", Do("show"));
        back.SetState(0);
        Do("click Back");
        Assert.Equal(1, fired);
        Assert.Contains("Main Menu", Do("show"));
    }
}
