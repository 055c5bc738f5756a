using System.Collections.Generic;
using M_Defines;
using UnityEngine;

/// <summary>
/// Love meter app: one row per boy ("Bg/Grid/Char_&lt;key&gt;") with his name, his affection as a
/// whole percent (truncated, as the wait room shows the player's) and a bar.
/// </summary>
public class LoveMeter : BCLayer, IApplication
{
    public bool isWaitTime { get; set; }
    public bool isWaitAnimation { get; set; }

    public override void StartLayer()
    {
        // Blocks EndLayer until Init has run, as the other apps do.
        isWaitTime = true;
        gameObject.SetActive(true);
        Invoke("Init", 0.85f);
    }

    public override void EndLayer()
    {
        if (isWaitTime)
            return;

        MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_LOVEMETER, false);
        base.EndLayer();
    }

    public void Init()
    {
        Setup();
        isWaitTime = false;

        // After the first update the player picks the ending: yes reads only the route's
        // pre-ending (a normal ending), no also the pre-ending of each boy whose meter is full.
        DataManager dm = MonoSingleton<DataManager>.Instance;
        if (dm.Endingtype == M_ENDINGTYPE.STEP_1_UPDATEEND && dm.player.BeforeEndingkey.Count == 0)
            MonoSingleton<AppManager>.Instance.ShowDefalutPopup(M_POPUP.YESNO, Common.POPUP_ICON_LOVEMETTER, Common.TEXT_APP_LOVE, CommonText.GetText(8), CommonText.GetText(1008), () => OpenBeforeEnding(false), () => OpenBeforeEnding(true));
    }

    void OpenBeforeEnding(bool ishappy)
    {
        foreach (string key in MonoSingleton<DataManager>.Instance.GetBeforeEndingStory(ishappy))
            MonoSingleton<DataManager>.Instance.SetOpenStoryKey(key);
    }

    public void Setup()
    {
        GameObject grid = M_Function.FindChildObject(gameObject, "Bg", "Grid");
        List<CharacterTable> list = MonoSingleton<DataManager>.Instance.GetCharacterlist();
        for (int i = 0; i < list.Count; i++)
        {
            // Character "0" is the player.
            if (list[i].key == "0")
                continue;

            GameObject row = M_Function.FindChildObject(grid, "Char_" + list[i].key);
            float per = list[i].GetPointPer();
            M_Function.FindChildComponent<UILabel>(row, "Label_name").text = list[i].Name;
            M_Function.FindChildComponent<UILabel>(row, "Label_per").text = ((int)(per * 100)).ToString() + "%";
            M_Function.FindChildComponent<UIProgressBar>(row, "Progressbar").value = per;
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    public void DoOnClickBack()
    {
        EndLayer();
    }
}
