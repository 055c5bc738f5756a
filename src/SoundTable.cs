/*
 * A sound table row that loads its clip lazily from ResourceManager, based on Type. The clip is
 * cached until Clear.
 */
using UnityEngine;
using M_Defines;

public class SoundTable : MTable{

    public string Type;
    public AudioClip ac;

    public SoundTable()
    {
        
    }

    public override void Init()
    {
        
    }

    public override void Setup()
    {
    }

    public AudioClip Get()
    {
        // Only "BGM" and "FX" load a clip; any other Type returns null.
        if (ac == null)
        {
            if (Type.Equals("BGM"))
            {
                ac = MonoSingleton<ResourceManager>.Instance.GetBgmAudioClip(key);
            }
            else if (Type.Equals("FX"))
            {
                ac = MonoSingleton<ResourceManager>.Instance.GetFxAudioClip(key);
            }
        }
        return ac;
    }

    public void Clear()
    {
        ac = null;
    }
}
