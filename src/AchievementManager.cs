/*
 * Tracks achievement progress and shows unlock popups one at a time. When trophies are enabled,
 * DoInit registers AchievmentHandler with the NotificationCenter and loads saved progress for the
 * keys in _AchievmentNames. Each notification is forwarded to the Achievment objects with the same
 * short name. An Achievment that reaches a target calls ShowUnlockAchivement, which queues the
 * target, reports it to GamePlatformManager and starts the display coroutine if none is running.
 * DoDestroy writes every achievement back to UserData.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using RENDATIA;
using Cyvatix.Core;
using UnityEngine;

public class AchievementManager : LocalSingletonBehaviour<AchievementManager>
{
    /// <summary>
    /// Pooled popups are created as children of this object.
    /// </summary>
    [SerializeField] private GameObject parent;
    [SerializeField] private RectTransform pointStart;
    [SerializeField] private RectTransform pointEnd;

    /// <summary>
    /// DoInit replaces this list with the one loaded from UserData; CreateAchievment appends to
    /// whichever list is current at the time.
    /// </summary>
    private List<Achievment> achievments = new List<Achievment>();
    /// <summary>
    /// Unlocked targets waiting for display, shown in arrival order from index 0.
    /// </summary>
    private List<AchievmentTarget> queueTargets = new List<AchievmentTarget>();
    int i = 1;

    /// <summary>
    /// Popup now on screen, or null when the next queued target may be shown.
    /// </summary>
    private UIAchievment observerUIAchievment;

    /// <summary>
    /// Set when a display coroutine starts and cleared when it ends, so only one runs at a time.
    /// </summary>
    private bool achievmentShowing;

    // Для проверки ачивмент achivementName
    public static string[] _AchievmentNames =
    {
        // 0. Проготовленный товар
        "cookmeat",
        // 1. Готовка продуктов
        "cookfresh",
        // 2. Обслуживание клиентов
        "servecustomers",
        // 3. Количество сфоткатсь
        "makesnapshot",
        // 4. Количество фейерверков
        "usefirework",
        // 5. Получения денег
        "takemoney",
        // 6. Прохождения уровней
        "passworld1",
        "passworld2",
        "passworld3",
        // 7. Прохождения мероприятий
        "passtasks",
        // 8. Прохождения уровней
        "passlevels",
        // 9. купить все арртофакты
        "buyallartifacts"
    };

    public void DoInit()
    {
        // With trophies disabled nothing subscribes, so no notification ever reaches
        // AchievmentHandler.
        if (!GlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled)
            return;

        // Подписываемся на нотификации
        NotificationCenter.DefaultCenter().AddObserver(this, "AchievmentHandler");

        // Грузим ачивки из сохранения
        achievments = GlobalSingletonBehaviour<UserData>.I.GetAchievments(_AchievmentNames);
    }

    public IEnumerator StartShowAchievements()
    {
        // Runs while targets wait or a popup is still visible, doing one step per frame: it spawns
        // a popup when none is shown, or drops the reference once that popup reports IsDone. With
        // A and B queued, A is spawned and the loop waits for it to finish; the next frame clears
        // A, and the frame after that spawns B.
        while (queueTargets.Count > 0 || observerUIAchievment != null)
        {
            if (observerUIAchievment == null)
            {
                observerUIAchievment = LocalSingletonBehaviour<ObjectPool>.I.GetItem((int)GamePrefabs.Achievment, parent.transform).GetComponent<UIAchievment>();
                // The localized name is a format string that takes the target's Value as {0}; a
                // short name missing from GetIdAchievementName gives an empty key.
                observerUIAchievment.Init(pointStart.localPosition, pointEnd.localPosition, string.Format(LocalizationManager.Instance.GetText(GetIdAchievementName(queueTargets[0].ShortNameAchivement)), queueTargets[0].Value), queueTargets[0].Index, queueTargets[0].ShortNameAchivement);
                // Moving the popup to first sibling draws it beneath the parent's other UI
                // children.
                observerUIAchievment.transform.SetAsFirstSibling();
                // Removed only after Init, which reads the head entry.
                queueTargets.RemoveAt(0);
            }
            else if (observerUIAchievment.IsDone)
            {
                observerUIAchievment = null;
            }
            yield return null;
        }
        // Cleared here so the next ShowUnlockAchivement starts a new coroutine.
        achievmentShowing = false;
    }

    /// <summary>
    /// Maps a short name to the localization key of its display name; unknown names give
    /// string.Empty.
    /// </summary>
    private static string GetIdAchievementName(string name)
    {
        switch (name)
        {
            case "cookmeat": return "achievments_txt_achievement01_name";
            case "cookfresh": return "achievments_txt_achievement02_name";
            case "servecustomers": return "achievments_txt_achievement03_name";
            case "makesnapshot": return "achievments_txt_achievement04_name";
            case "usefirework": return "achievments_txt_achievement05_name";
            case "takemoney": return "achievments_txt_achievement06_name";
            case "passworld1": return "achievments_txt_achievement07_name";
            case "passworld2": return "achievments_txt_achievement08_name";
            case "passworld3": return "achievments_txt_achievement09_name";
            case "passtasks": return "achievments_txt_achievement10_name";
            case "passlevels": return "achievments_txt_achievement11_name";
            case "buyallartifacts": return "achievments_txt_achievement12_name";
            default: return string.Empty;
        }
    }
    /// <summary>
    /// Получить Id для шаблона название ачивмент
    /// </summary>
    /// <param name="name">уникальное название ачивмент</param>
    /// <returns></returns>
    public static string GetIdAchievementTemplate(string name)
    {
        switch (name)
        {
            case "cookmeat": return "achievments_txt_achievement01";
            case "cookfresh": return "achievments_txt_achievement02";
            case "servecustomers": return "achievments_txt_achievement03";
            case "makesnapshot": return "achievments_txt_achievement04";
            case "usefirework": return "achievments_txt_achievement05";
            case "takemoney": return "achievments_txt_achievement06";
            case "passworld1": return "achievments_txt_achievement07";
            case "passworld2": return "achievments_txt_achievement08";
            case "passworld3": return "achievments_txt_achievement09";
            case "passtasks": return "achievments_txt_achievement10";
            case "passlevels": return "achievments_txt_achievement11";
            case "buyallartifacts": return "achievments_txt_achievement12";
            default: return string.Empty;
        }
    }

    void Update()
    {
    }

    private void AchievmentHandler(Notification notification)
    {
        // The payload must be an AchievmentInfo, or the cast throws InvalidCastException. Its
        // Single flag is not read here.
        AchievmentInfo achievmentInfo = (AchievmentInfo)notification.data;
        string shortName = achievmentInfo.ShortName;

        // Проверяем улучшения прокги и разблокируем его
        foreach (Achievment achievment in achievments)
        {
            // Every achievement with this short name is updated, not only the first.
            if (achievment.ShortName == shortName)
            {
                achievment.UpdateProgress(achievmentInfo.DeltaProgress, achievmentInfo.Count);
            }
        }
    }

    public void ShowUnlockAchivement(AchievmentTarget ach)
    {
        queueTargets.Add(ach);

        // The platform unlock is reported when the target is queued, before its popup appears.
        GlobalSingletonBehaviour<GamePlatformManager>.Instance.UnlockAchievement(ach.ShortNameAchivement);

        if (!achievmentShowing)
        {
            achievmentShowing = true;
            StartCoroutine(StartShowAchievements());
        }
    }

    public void CreateAchievment(string shortName, List<AchievmentTarget> target, List<int> progress, bool single)
    {
        // There is no duplicate check, so a second achievement with the same short name would also
        // receive every update.
        Achievment achievment = new Achievment(shortName, target, progress, single);
        achievments.Add(achievment);
    }

    public override void DoDestroy()
    {
        int count = achievments.Count;

        for (int i = 0; i < count; i++)
        {
            GlobalSingletonBehaviour<UserData>.I.SaveAchievment(achievments[i]);
        }
    }
}
