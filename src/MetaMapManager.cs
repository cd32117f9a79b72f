/*
 * Sets up the level-selection map for either the standard or the collector scene and handles
 * leaving it. Start runs a fade while DoStart waits for the config, user and level data singletons
 * and loads saved level dumps. DoStart then initialises the three world button arrays of the
 * active scene as one chain of unlocks, selects the next level to play and starts menu music.
 * Start and every scene-change coroutine share the transit flag, so only one transition runs and
 * none can begin before the opening fade ends.
 */
using RENDATIA;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cyvatix.Core;
using Cyvatix.Audio;
using Cyvatix.Profiles;

public class MetaMapManager : LocalSingletonBehaviour<MetaMapManager>
{
    /// <summary>
    /// Selected level flag; Play loads the shop for its TargetLevel.
    /// </summary>
    public UILevelSelection	UILevelFlag;

    [SerializeField]
    private UILevelButton[]  world01_levels;
    [SerializeField]
    private UILevelButton[]  world02_levels;
    [SerializeField]
    private UILevelButton[]  world03_levels;
    [SerializeField]
    private UILevelButton[]  world01Collector_levels;

    [SerializeField]
    private UILevelButton[] world02Collector_levels;

    [SerializeField]
    private UILevelButton[] world03Collector_levels;


    [SerializeField]
    private Button _collectorMapButton;


    /// <summary>
    /// Set while a fade or scene change is in progress; the scene-change coroutines never clear it,
    /// since each one ends by loading another scene.
    /// </summary>
    private bool transit;

    private IEnumerator Start()
    {
        transit = true;
        LocalSingletonBehaviour<AchievementManager>.I.DoInit();
        LocalSingletonBehaviour<EffectsManager>.I.StartForceIn();
        // DoStart runs alongside the fade rather than before it, so the map is filled in while the
        // fade is still playing.
        StartCoroutine(DoStart());
        LocalSingletonBehaviour<EffectsManager>.I.StartFadeOut();
        yield return LocalSingletonBehaviour<EffectsManager>.I.WaitForEndEffects();
        transit = false;
    }

    private IEnumerator DoStart()
    {
        // A singleton may not exist yet on the first frames, so each loop polls once per frame
        // until it does.
        while (GlobalSingletonBehaviour<ConfigsData>.I == null) { yield return null; }
        GlobalSingletonBehaviour<ConfigsData>.I.LoadConfigs();

        while (GlobalSingletonBehaviour<UserData>.I == null) { yield return null; }

        // With no profile selected, user data is initialised under "default" so that the dumps can
        // load.
        if (string.IsNullOrEmpty(ProfilesManager.Instance.CurrentProfileName))
        {
            GlobalSingletonBehaviour<UserData>.I.DoInit("default");
        }
        while (GlobalSingletonBehaviour<LevelsData>.I == null) { yield return null; }
        GlobalSingletonBehaviour<LevelsData>.I.LoadLevels();
        GlobalSingletonBehaviour<UserData>.I.LoadDumps();
        DumpLevel[] dumps = GlobalSingletonBehaviour<UserData>.I.LoadedDumps;

        if (SceneManager.GetActiveScene().name == "metaMap")
        {
            // The calls are nested so each world starts with the unlock state returned by the
            // previous one: world01 starts unlocked (the default true), world02 gets world01's
            // result, and world03 gets world02's.
            InitLevels(world03_levels, dumps, Worlds.World03, InitLevels(world02_levels, dumps, Worlds.World02, InitLevels(world01_levels, dumps, Worlds.World01)));
        }


        if (SceneManager.GetActiveScene().name == "metaMap_Collector")
        {
            InitLevels(world03Collector_levels, dumps, Worlds.CollectorWorld03, InitLevels(world02Collector_levels, dumps, Worlds.CollectorWorld02, InitLevels(world01Collector_levels, dumps, Worlds.CollectorWorld01)));
        }

        // Index of the first level not passed, used below to pick the button to select.
        int lastPassedLevel = GetLastPassedLevel(dumps);



        // With isLORVOZA_Survey set, the selection never goes past index 15.
        if (GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Survey && lastPassedLevel >= 16)
        {
            lastPassedLevel = 15;
        }

        if (SceneManager.GetActiveScene().name == "metaMap")
        {
            // The world comes from lastPassedLevel + 1, and the index is shifted per world; e.g.
            // lastPassedLevel 25 in world 2 selects world02_levels[5].
            switch (GlobalSingletonBehaviour<TransitionManager>.I.GetWorldNum(lastPassedLevel + 1))
            {
                case 1:
                    world01_levels[lastPassedLevel].SendSetSelection();
                    break;
                case 2:
                    world02_levels[lastPassedLevel - 20].SendSetSelection();
                    break;
                case 3:
                    world03_levels[lastPassedLevel - 40].SendSetSelection();
                    break;
            }

            // At 60 or more, the last standard button, world03_levels[19], is selected as well.
            if (lastPassedLevel >= 60)
            {
                world03_levels[19].SendSetSelection();
            }
        }

        if (SceneManager.GetActiveScene().name == "metaMap_Collector")
        {
            switch (GlobalSingletonBehaviour<TransitionManager>.I.GetWorldNum(lastPassedLevel + 1))
            {
                // Collector worlds are numbered 4 to 6, and their arrays start at offsets 60, 63
                // and 66; e.g. lastPassedLevel 61 in world 4 selects world01Collector_levels[1].
                case 4:
                    world01Collector_levels[lastPassedLevel - 60].SendSetSelection();
                    break;
                case 5:
                    world02Collector_levels[lastPassedLevel - 63].SendSetSelection();
                    break;
                case 6:
                    world03Collector_levels[lastPassedLevel - 66].SendSetSelection();
                    break;
            }
        }


        // Music is started only if it is not already playing, so it carries on across map scenes
        // without restarting.
        if (!SingletonGlobal<AudioManager>.Instance.IsPlaying(LocalSingletonBehaviour<ResourcesManager>.I.GetMusic("mainmenu")))
        {
            SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetMusic("mainmenu"),AudioManager.TypesAudioSource.Music, true);
        }

        if (GlobalSingletonBehaviour<TransitionManager>.I.MustOpenDemoWindow) {
            OpenDemoWindow();
        }


        // The collector map button uses the same index as the selection: it is shown only at 60 or
        // more.
        _collectorMapButton.gameObject.SetActive(lastPassedLevel >= 60);
    }

    private void OpenDemoWindow() {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null,null,"PanelDemo");

        GlobalSingletonBehaviour<TransitionManager>.I.MustOpenDemoWindow = false;
    }

    /// <summary>
    /// Walks the dumps in order and stops at the first one not passed. It returns that index, the
    /// last index if all are passed, or 0 for an empty array; e.g. passed, passed, not passed gives
    /// 2.
    /// </summary>
    private int GetLastPassedLevel(DumpLevel[] dumps)
    {
        int lastPassed = 0;
        int levelcount = dumps.Length;
        for (int i = 0; i < levelcount; i++)
        {
            lastPassed = i;
            if (CheckLevelPassed(dumps[i]) == false)
            {
                break;
            }
        }
        return lastPassed;
    }

    private bool CheckLevelPassed(DumpLevel dump)
    {
        if (dump == null) { return false; }
        // A level counts as passed when its saved Scores reach the Goal of the level with that
        // Number.
        if ((dump != null) && (dump.Scores >= GlobalSingletonBehaviour<LevelsData>.I.GetLevel(dump.Number).Goal)) return true;
        return false;
    }

    /// <summary>
    /// Unlocks buttons in order. Each existing button is initialised with current, the unlock state
    /// carried from the previous button, and current then becomes whether that button's level is
    /// passed. A missing level hides its button and locks every button after it. Returns the state
    /// after the last button, or false for a null array.
    /// </summary>
    private bool InitLevels(UILevelButton[] levels, DumpLevel[] dumps, Worlds world, bool isPassed = true)
    {
        if (levels == null) { return false; }
        int levelCount = levels.Length;
        bool current = isPassed;
        for (int i = 0; i < levelCount; i++)
        {
            if (levels[i].LevelExist())
            {
                levels[i].Init(i, current, GetDump(levels[i].NumberLevel, dumps), world);
                if (levels[i].LevelInfo != null)
                {
                    current = levels[i].LevelInfo.IsPassed();
                    if (current)
                    {
                        if (GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Survey)
                        {
                            // With isLORVOZA_Survey set, a passed level numbered 16 or above
                            // unlocks nothing after it, and a passed level 16 is also selected.
                            current = (levels[i].NumberLevel < 16) ? true : false;

                            if (levels[i].NumberLevel.Equals(16))
                            {
                                levels[i].SendSetSelection();
                            }
                        }
                        else
                        {
                            current = true;
                        }

                    }
                    else
                    {
                        current = false;
                    }
                }
                else
                {
                    current = false;
                }
            }
            else
            {
                levels[i].gameObject.SetActive(false);
                current = false;
            }
        }
        return current;
    }


    /// <summary>
    /// Only the standard worlds are searched; an out-of-range index or any other world returns
    /// null.
    /// </summary>
    public UILevelButton GetLevelButton(int index, Worlds world)
    {
        switch (world)
        {
            case Worlds.World01:
                if (index >= 0 && index < world01_levels.Length)
                {
                    return world01_levels[index];
                }
                break;
            case Worlds.World02:
                if (index >= 0 && index < world02_levels.Length)
                {
                    return world02_levels[index];
                }
                break;
            case Worlds.World03:
                if (index >= 0 && index < world03_levels.Length)
                {
                    return world03_levels[index];
                }
                break;
        }
        return null;
    }

    public void BackToMainMenu()
    {
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("buttonclick"),AudioManager.TypesAudioSource.Sfx, false);
        StartCoroutine(IEnumeratorOpenMainMenu());
    }

    public void Play()
    {
        StartCoroutine(IEPlay());
    }

    public void OpenCollectorMap() {
        StartCoroutine(CollectorMap());
    }

    /// <summary>
    /// Like the other transitions: ignored while transit is set; otherwise it waits for the fade
    /// effect to end before loading the scene.
    /// </summary>
    private IEnumerator CollectorMap() {
        if (transit) { yield break; }
        transit = true;
        LocalSingletonBehaviour<EffectsManager>.I.StartFadeIn();
        yield return LocalSingletonBehaviour<EffectsManager>.I.WaitForEndEffects();

        SceneManager.LoadScene("metaMap_Collector");
    }

    public void OpenStandartMap() {
        StartCoroutine(StandartMap());
    }
    private IEnumerator StandartMap()
    {
        if (transit) { yield break; }
        transit = true;
        LocalSingletonBehaviour<EffectsManager>.I.StartFadeIn();
        yield return LocalSingletonBehaviour<EffectsManager>.I.WaitForEndEffects();

        SceneManager.LoadScene("metaMap");
    }

    /// <summary>
    /// Stops the menu music with a 0.1 fade, plays the click, waits for the fade effect and then
    /// loads the shop for the flagged level.
    /// </summary>
    private IEnumerator IEPlay()
    {
        if (transit) { yield break; }
        transit = true;
        if (SingletonGlobal<AudioManager>.Instance.IsPlaying(LocalSingletonBehaviour<ResourcesManager>.I.GetMusic("mainmenu")))
        {
            SingletonGlobal<AudioManager>.Instance.StopSound(LocalSingletonBehaviour<ResourcesManager>.I.GetMusic("mainmenu"), 0.1f);
        }
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("buttonclick"), AudioManager.TypesAudioSource.Sfx, false);
        LocalSingletonBehaviour<EffectsManager>.I.StartFadeIn();
        yield return LocalSingletonBehaviour<EffectsManager>.I.WaitForEndEffects();

        GlobalSingletonBehaviour<TransitionManager>.I.LoadShop(UILevelFlag.TargetLevel, true);
    }

    /// <summary>
    /// Linear search by level number, passing over missing entries. Returns null when the level
    /// has no saved dump.
    /// </summary>
    private DumpLevel GetDump(int numberLevel, DumpLevel[] dumps)
    {
        int levelCount = dumps.Length;
        for (int i = 0; i < levelCount; i++)
        {
            if (dumps[i] != null && dumps[i].Number.Equals(numberLevel))
            {
                return dumps[i];
            }
        }
        return null;
    }

    private IEnumerator IEnumeratorOpenMainMenu()
    {
        if (transit) { yield break; }
        transit = true;
        LocalSingletonBehaviour<EffectsManager>.I.StartFadeIn();
        yield return LocalSingletonBehaviour<EffectsManager>.I.WaitForEndEffects();

        GlobalSingletonBehaviour<TransitionManager>.I.LoadMainMenu();
    }
}
