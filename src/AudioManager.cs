using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using M_Defines;

/// <summary>
/// Children of this object are the live sound objects; BGM and FX are keyed by name, and one Voice
/// source is held apart from them.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public Dictionary<string, SoundTable> dicSoundTable;
    public Dictionary<string, AudioClip> dicAudio = new Dictionary<string, AudioClip>();
    public Dictionary<string, GameObject> listBGM = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> listFX = new Dictionary<string, GameObject>();
    public AudioSource Voice;

    public float BGMVolume = 1;
    public float FXVolume = 1;
    public float VoiceVolume = 1;
    const string BGMVolumekey = "BGMVolume";
    const string FXVolumekey = "FXVolume";
    const string VoiceVolumekey = "VoiceVolume";

    float CurBgmVolume = 1;
    Coroutine coReadyBgm;
    Coroutine coVoiceSchedule;
    // The source the running voice schedule plays.
    AudioSource voiceScheduleSource;
    private void Start()
    {
        // Saved volumes override the defaults of 1 only when a key exists, so a first run keeps
        // full volume.
        if (PlayerPrefs.HasKey(BGMVolumekey))
        {
            BGMVolume = PlayerPrefs.GetFloat(BGMVolumekey);
        }    
        if (PlayerPrefs.HasKey(FXVolumekey))
        {
            FXVolume = PlayerPrefs.GetFloat(FXVolumekey);
        }
        if (PlayerPrefs.HasKey(VoiceVolumekey))
        {
            VoiceVolume = PlayerPrefs.GetFloat(VoiceVolumekey);
        }
    }

    void Update()
    {
        // Keys to try a track in the editor only, not in the played game.
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Space))
        {
            CreateBGM("bgm_anxiety1");
        }

        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            StopAudio("bgm_anxiety1");
        }
#endif
    }

    public override void Initalize()
    {
        if (IsInit)
            return;

        dicSoundTable = M_Defines.M_Function.GetDictionaryTableToT<SoundTable>(M_Defines.Common.TABLE_SOUND);

        base.Initalize();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    // 초기화
    public void InitSoundVolume()
    {
        BGMVolume = MonoSingleton<DataManager>.Instance.player.BGMSound;
        FXVolume = MonoSingleton<DataManager>.Instance.player.EffectSound;
        VoiceVolume = MonoSingleton<DataManager>.Instance.player.VoiceSound;
    }

    public void AllClear()
    {
        ClearBGM();
        ClearFX();

        listBGM.Clear();
        listFX.Clear();

        foreach (var item in dicSoundTable)
        {
            item.Value.Clear();
        }

        M_Function.DestoryChildObject(this.gameObject);
    }

    #region BGM

    // 현재 실행중인 BGM 정리 후 실행 ( fade like 시작 )
    public void AddBGM(string filename)
    {
        StartCoroutine(IEAddBGM(filename));
    }

    /// <summary>
    /// Waits a frame, then until at least one BGM exists and no swap is pending, so the new track
    /// is layered over the current one rather than replacing it.
    /// </summary>
    IEnumerator IEAddBGM(string filename)
    {
        yield return null;
        // BGM 목록이 없거나 준비 중이면 기다린다.
        while (listBGM.Count == 0 || coReadyBgm != null)
            yield return null;

        // A track that is already playing is restarted through Reset instead of being added twice,
        // since a duplicate key would throw on Add.
        if (listBGM.ContainsKey(filename))
        {
            listBGM[filename].GetComponent<AudioScript>().Reset();
            yield break;
        }

        CreateBGM(filename, false);
    }

    // filename : 파일 명
    // isChange : 기존 BGM 교체 여부
    public void CreateBGM(string filename, bool isChange = true)
    {
        AudioClip ac;
        // Clips are cached in dicAudio by file name; an unknown name returns with nothing played.
        if (dicAudio.TryGetValue(filename, out ac) == false)
        {
            if (!dicSoundTable.ContainsKey(filename))
            {
                return;
            }
            ac = dicSoundTable[filename].Get();
            dicAudio.Add(filename, ac);
        }

        // A swap fades out everything else and waits in IEReadyBGM; asking for the track already
        // playing only stops the others.
        if (isChange && listBGM.Count > 0)
        {
            // 이미 실행중인 것과 같으면 종료
            if (listBGM.ContainsKey(filename))
            {
                AllStopBGM(filename);
                return;
            }

            // Only one pending swap is kept, so the most recent request wins.
            if (coReadyBgm != null)
            {
                StopCoroutine(coReadyBgm);
                coReadyBgm = null;
            }
            AllStopBGM("");

            coReadyBgm = StartCoroutine(IEReadyBGM(filename, isChange));
            return;
        }

		GameObject go = new GameObject(filename, typeof(AudioSource), typeof(AudioScript));
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        AudioSource AS = go.GetComponent<AudioSource>();
        AS.clip = ac;
        AS.volume = BGMVolume;
        AS.loop = true;

        Debug.Log(listBGM.Count);

        // Add throws on a duplicate name, which is why callers check listBGM first.
        listBGM.Add(filename, go);

        AudioScript script = go.GetComponent<AudioScript>();
        script.type = SOUND_TYPE.BGM;
        script.Play();
    }

    IEnumerator IEReadyBGM(string filename, bool isChange)
    {
        yield return null;
        // BGM 목록이 없을 때 까지 대기함.
        while (listBGM.Count > 0)
            yield return null;

        // With isChange still true but listBGM empty, the recursive call takes the direct create
        // path.
        listBGM.Clear();
        coReadyBgm = null;
        CreateBGM(filename, isChange);
    }

    // 재생중인 BGM 정리
    public void ClearBGM()
    {
        // BGM이 없으면 종료
        if (listBGM.Count == 0)
            return;

        // Iterates a copy because Stop may change listBGM during the loop.
        List<GameObject> list = new List<GameObject>(listBGM.Values);
        foreach (var item in list)
        {
            item.GetComponent<AudioScript>().Stop(true);
        }

        listBGM.Clear();
    }

    // 재생중인 BGM 정지, 페이드 아웃
    // filename : 지정된 파일 외 정지, 없으면 전부 정지
    public void AllStopBGM(string filename)
    {
        if (listBGM == null)
            return;

        // Copy for the same reason; a null entry is skipped and its key is removed later by
        // SetBGMVolume.
        Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>(listBGM);
        foreach (KeyValuePair<string, GameObject> elem in dict)
        {
            if (elem.Key.Equals(filename))
                continue;

            if (elem.Value != null)
                elem.Value.GetComponent<AudioScript>().Stop(false);
        }
    }
    #endregion

    // 효과음
    public void CreateFX(string filename, bool isloop = false, string name = "")
    {
        if (string.IsNullOrEmpty(name))
            name = filename;

        GameObject go;
        AudioClip ac;
        if (dicAudio.TryGetValue(filename, out ac) == false)
        {
            if (!dicSoundTable.ContainsKey(filename))
            {
                return;
            }
            ac = dicSoundTable[filename].Get();
            dicAudio.Add(filename, ac);
        }

        // Reusing an object with the same name restarts it instead of stacking another source, so
        // a custom name lets two clips from one file play at once.
        if (listFX.ContainsKey(name))
        {
            go = listFX[name];
        }
        else
        {
            go = new GameObject(name, typeof(AudioSource), typeof(AudioScript));
            listFX.Add(name, go);
        }

        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        AudioSource AS = go.GetComponent<AudioSource>();
        AS.Stop();
        AS.clip = ac;
        AS.volume = FXVolume;
        AS.loop = isloop;

        AudioScript script = go.GetComponent<AudioScript>();
        script.type = SOUND_TYPE.FX;
        script.Play();
    }
    /// <summary>
    /// For a voice, the music is lowered for the clip's full length; an earlier scheduled voice is
    /// stopped first and the music volume put back.
    /// </summary>
    public void CreateVoice(string filename, bool isVoice, string name = "")
    {
        CreateFX(filename, false, name);

        if (isVoice)
        {
            if (string.IsNullOrEmpty(name))
                name = filename;

            // CreateFX returns early for an unknown file, so this lookup throws if the name was
            // never added.
            GameObject go = listFX[name];
            AudioSource AS = go.GetComponent<AudioSource>();
            if (coVoiceSchedule != null)
            {
                StopCoroutine(coVoiceSchedule);
                voiceScheduleSource.GetComponent<AudioScript>().Stop(true);
                ResetBGMVolume();
                coVoiceSchedule = null;
            }

            AS.Stop();
            AS.time = 0;
            coVoiceSchedule = StartCoroutine(SceduleStopAudio(AS, AS.clip.length));
        }
    }

    // 재생중인 FX 정리
    public void ClearFX()
    {
        if (listFX.Count == 0)
            return;

        foreach (KeyValuePair<string, GameObject> elem in listFX)
        {
            elem.Value.GetComponent<AudioScript>().Stop(true);
        }

        listFX.Clear();
    }

    public void PlayVoice(string key, float startTime)
    {
        // A voice source of another key is let go, so one is built for this key.
        if (Voice != null && !Voice.name.Equals(key))
            StopVoice();

        if (Voice == null)
        {
            GameObject go = new GameObject(key, typeof(AudioSource), typeof(AudioScript));
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            AudioSource AS = go.GetComponent<AudioSource>();
            AS.clip = MonoSingleton<ResourceManager>.Instance.GetStoryAudioClip(key);
            AS.volume = VoiceVolume;
            AS.loop = false;

            Voice = AS;
        }

        Voice.time = startTime;
        Voice.Play();
    }

    public void PlayVoice(string key, float startTime, float endTime)
    {
        if (Voice == null)
        {
            GameObject go = new GameObject(key, typeof(AudioSource), typeof(AudioScript));
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            AudioSource AS = go.GetComponent<AudioSource>();
            AS.clip = MonoSingleton<ResourceManager>.Instance.GetStoryAudioClip(key);
            AS.volume = VoiceVolume;
            AS.loop = false;

            Voice = AS;
        }

        // A running schedule is cancelled, Voice dropped and the call repeated so a fresh source
        // is built for the new key.
        if (coVoiceSchedule != null)
        {
            StopCoroutine(coVoiceSchedule);
            Voice.GetComponent<AudioScript>().Stop(true);
            ResetBGMVolume();
            coVoiceSchedule = null;
            Voice = null;
            PlayVoice(key, startTime, endTime);
            return;
        }

        Voice.Stop();
        Voice.time = startTime;
        coVoiceSchedule = StartCoroutine(SceduleStopAudio(Voice, endTime));
    }

    // 실행 중인 Audio 정지 시킴
    public void StopAudio(string key)
    {
        if (listBGM.ContainsKey(key))
            listBGM[key].GetComponent<AudioScript>().Stop(false);

        // A name found in both lists is stopped in both; Voice is checked only when no FX matches.
        if (listFX.ContainsKey(key))
            listFX[key].GetComponent<AudioScript>().Stop(false);
        else if (Voice != null && Voice.name.Equals(key))
            Voice.GetComponent<AudioScript>().Stop(true);
    }

    public void StopVoice()
    {
        if (Voice != null)
        {
            if (coVoiceSchedule != null)
            {
                StopCoroutine(coVoiceSchedule);
                coVoiceSchedule = null;
            }

            ResetBGMVolume();

            Voice.GetComponent<AudioScript>().Stop(true);
            Voice = null;
        }
    }

    #region Volume

    /// <summary>
    /// Reapplies the saved volume, undoing the ducking from SceduleStopAudio.
    /// </summary>
    public void ResetBGMVolume()
    {
        SetBGMVolume(BGMVolume, false, true);
    }

    // param : 크기, fade 여부
    public void SetBGMVolume(float value, bool isFade = false, bool isSave = true)
    {
        // Destroyed objects compare equal to null; their keys are collected and removed after the
        // loop because a dictionary cannot change while enumerated.
        List<string> removedKey = new List<string>();

        foreach (KeyValuePair<string, GameObject> elem in listBGM)
        {
            if (elem.Value == null)
            {
                removedKey.Add(elem.Key);
                continue;
            }

            if (isFade == false)
                elem.Value.GetComponent<AudioSource>().volume = value;
            else
                elem.Value.GetComponent<AudioScript>().FadeIn(value, 0.5f);
        }

        // Ducking passes isSave false so the user's setting and its PlayerPrefs value stay
        // unchanged.
        if (isSave)
        {
            BGMVolume = value;
            PlayerPrefs.SetFloat(BGMVolumekey, BGMVolume);
        }

        // 제거된 오브젝트의 Dictionary 키 제거
        for (int i = 0; i < removedKey.Count; ++i)
        {
            listBGM.Remove(removedKey[i]);
        }
    }

    // param : 크기, fade 여부
    public void SetFXVolume(float value, bool isFade = false)
    {
        foreach (KeyValuePair<string, GameObject> elem in listFX)
        {
            if (isFade == false)
                elem.Value.GetComponent<AudioSource>().volume = value;
            else
                elem.Value.GetComponent<AudioScript>().FadeIn(value, 0.5f);
        }

        FXVolume = value;
        PlayerPrefs.SetFloat(FXVolumekey, FXVolume);
    }

    public void SetVoiceVolume(float value, bool isFade = false)
    {
        if (Voice != null)
        {
            if (!isFade)
                Voice.volume = value;
            else
                Voice.GetComponent<AudioScript>().FadeIn(value, 0.5f);
        }

        VoiceVolume = value;
        PlayerPrefs.SetFloat(VoiceVolumekey, VoiceVolume);
    }

    #endregion

    // 스케줄된 시간동안 재생하고 정지
    IEnumerator SceduleStopAudio(AudioSource AS, float Endtime)
    {
        voiceScheduleSource = AS;
        // Music is ducked to 0.1 only when louder than that, and faded back afterward under the
        // same test.
        CurBgmVolume = BGMVolume;
        if ( BGMVolume > 0.1f)
        {
            SetBGMVolume(0.1f, true, false);
        }

        AS.Play();
        // Ends at Endtime or when the source stops on its own, e.g. at the clip's end.
        while (AS.time < Endtime)
        {
            if (AS.isPlaying == false)
                break;

            yield return null;
        }

        AS.GetComponent <AudioScript>().Stop(true);
        if (BGMVolume > 0.1f)
        {
            SetBGMVolume(BGMVolume, true, false);
        }
        // Clearing coVoiceSchedule marks that no voice schedule is running.
        coVoiceSchedule = null;
    }

    IEnumerator IsStopAudio(AudioSource AS)
    {
        while (AS.isPlaying)
        {
            if (AS.isPlaying == false)
                yield break;

            yield return null;
        }
        AS.GetComponent<AudioScript>().Stop(false);
    }

    
}
