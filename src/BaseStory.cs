using System;
using System.Collections.Generic;
using UnityEngine;
using M_Defines;

/// <summary>
/// Base of the story layers (talk, direct, call, text, none). A story is played line by line:
/// storykey names the story, storyindex is the next line to read (DataManager.GetStory moves it
/// on), and data is the line on screen. Each line's effects are read by GetStoryEffect(); the
/// layers keep the effect that shows a box (boxEffect, boxEffectValue) until ActionBoxEffect uses
/// it.
/// </summary>
public class BaseStory : BCLayer
{
    public string storykey = string.Empty;
    public int storyindex;
    public M_STORY_TYPE storyType = M_STORY_TYPE.NONE;

    /// <summary>
    /// The line on screen; null once the story has ended.
    /// </summary>
    public StoryTable data;

    /// <summary>
    /// True once the layer has finished loading; lines replayed before that are not saved again.
    /// </summary>
    public bool isInit;

    /// <summary>
    /// Taps on next are taken only while this is set.
    /// </summary>
    public bool isNextEnable;

    /// <summary>
    /// Set when a line of another story type hands the story over to another layer, so ending this
    /// layer does not mark the story finished.
    /// </summary>
    public bool isChangeStory;

    /// <summary>
    /// Set while the choice hint is shown.
    /// </summary>
    public bool isHint;

    /// <summary>
    /// Effect of the current line that shows a box or a choice, and its value.
    /// </summary>
    protected M_STORYEFFECT boxEffect = M_STORYEFFECT.None;
    protected string boxEffectValue = string.Empty;

    /// <summary>
    /// Every effect met since the story was opened, with the last value given to it.
    /// </summary>
    protected Dictionary<M_STORYEFFECT, string> dicUseEffect = new Dictionary<M_STORYEFFECT, string>();

    /// <summary>
    /// Choice line: the character whose affection the options change, the points of each option
    /// and the option chosen.
    /// </summary>
    protected int SelectLikeTarget;
    protected int[] SelectLikePoint = new int[0];
    protected int SelectStoryindex;

    // -----------------------------------
    //	初期化

    protected virtual void OnEnable()
    {
    }

    /// <summary>
    /// Finds the layer's widgets.
    /// </summary>
    protected virtual void Init()
    {
    }

    public override void StartLayer()
    {
        Init();
        gameObject.SetActive(true);
        base.StartLayer();
    }

    public override void EndLayer()
    {
        isNextEnable = false;
        base.EndLayer();
    }

    // -----------------------------------
    //	データ

    /// <summary>
    /// Opens the story at the given line.
    /// </summary>
    public virtual void InitData(string key, int idx)
    {
        storykey = key;
        storyindex = idx;
        isChangeStory = false;
        dicUseEffect.Clear();
        InitData();
        isInit = true;
    }

    /// <summary>
    /// Reads the next line.
    /// </summary>
    public virtual void InitData()
    {
        InitData(MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex));
    }

    /// <summary>
    /// Shows the given line.
    /// </summary>
    public virtual void InitData(StoryTable d)
    {
        data = d;
        if (data == null)
        {
            return;
        }
        data.Setup();
        SetBgm();
        GetStoryEffect();
        SetFXSound();
    }

    // -----------------------------------
    //	エフェクト

    /// <summary>
    /// Shows the box kept in boxEffect; false when the line has none.
    /// </summary>
    protected virtual bool ActionBoxEffect()
    {
        return false;
    }

    /// <summary>
    /// Turns off what the story's effects left on screen.
    /// </summary>
    protected virtual void EffectOff()
    {
    }

    /// <summary>
    /// Reads the effects of the current line (CurStoryObjType, one value each in FilePath),
    /// records them in dicUseEffect and hands each to GetStoryEffect(effect, value).
    /// </summary>
    protected virtual void GetStoryEffect()
    {
        if (data == null)
            return;

        if (data.arrStoryEffects == null)
        {
            data.Setup();
        }
        if (data.arrStoryEffects == null)
            return;

        for (int i = 0; i < data.arrStoryEffects.Length; i++)
        {
            M_STORYEFFECT effect;
            if (!Enum.TryParse(data.arrStoryEffects[i], out effect) || effect == M_STORYEFFECT.None)
            {
                continue;
            }

            string value = string.Empty;
            if (data.arrFilePath != null && i < data.arrFilePath.Length && data.arrFilePath[i] != null)
            {
                value = data.arrFilePath[i];
            }

            dicUseEffect[effect] = value;
            GetStoryEffect(effect, value);
        }
    }

    /// <summary>
    /// Applies one effect of the current line.
    /// </summary>
    protected virtual void GetStoryEffect(M_STORYEFFECT effect, string value = "")
    {
    }

    // -----------------------------------
    //	サウンド

    /// <summary>
    /// Plays the line's music. BGMFileName holds sound names ('|'-separated); the ones the sound
    /// table lists as BGM are played here.
    /// </summary>
    protected void SetBgm()
    {
        string[] names = GetSoundNames("BGM");
        for (int i = 0; i < names.Length; i++)
        {
            MonoSingleton<AudioManager>.Instance.CreateBGM(names[i]);
        }
    }

    /// <summary>
    /// Plays the line's sound effects: the names in BGMFileName that the sound table lists as FX.
    /// </summary>
    protected void SetFXSound()
    {
        string[] names = GetSoundNames("FX");
        for (int i = 0; i < names.Length; i++)
        {
            MonoSingleton<AudioManager>.Instance.CreateFX(names[i]);
        }
    }

    private string[] GetSoundNames(string type)
    {
        if (data == null || string.IsNullOrEmpty(data.BGMFileName))
            return new string[0];

        Dictionary<string, SoundTable> table = MonoSingleton<AudioManager>.Instance.dicSoundTable;
        if (table == null)
            return new string[0];

        List<string> list = new List<string>();
        string[] names = data.BGMFileName.Split('|');
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i].Trim();
            SoundTable sound;
            if (string.IsNullOrEmpty(name) || !table.TryGetValue(name, out sound))
                continue;

            if (type.Equals(sound.Type))
                list.Add(name);
        }
        return list.ToArray();
    }

    // -----------------------------------
    //	ボタン

    public virtual void DoOnClickNext()
    {
        if (!isNextEnable)
        {
            return;
        }
        InitData();
    }

    public virtual void DoOnClickSkip()
    {
    }

    // -----------------------------------
    //	終了

    /// <summary>
    /// Leaves the story without finishing it.
    /// </summary>
    public virtual void Exit()
    {
        MonoSingleton<AppManager>.Instance.isStoryState = false;
        EndLayer();
    }

    /// <summary>
    /// Leaves the story; it is read again from the start next time.
    /// </summary>
    public virtual void SetResetEnd()
    {
        MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, 0);
        MonoSingleton<AppManager>.Instance.isStoryState = false;
        EndLayer();
    }

    /// <summary>
    /// Leaves the story and marks it finished.
    /// </summary>
    public virtual void SetEnding()
    {
        MonoSingleton<AppManager>.Instance.isStoryState = false;
        MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
        EndLayer();
    }
}
