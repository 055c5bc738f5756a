/*
 * Loads one character prefab per table key at initialization, spawns copies under a given parent,
 * and tracks live instances by key. It also keeps a set of keys whose story accessory is on. That
 * set is reapplied whenever an instance is registered or reset, so accessory state survives
 * respawning. Initalize must run before CreateCharacter. CreateCharacter does not register its
 * result; AddCharacter must be called before the key-based methods can find the object.
 */
using UnityEngine;
using System.Collections.Generic;
using M_Defines;

public class CharacterManager : MonoSingleton<CharacterManager>
{
    Dictionary<string, GameObject> dicCharacter = new Dictionary<string, GameObject>();
    Dictionary<string, GameObject> dicCharinstance = new Dictionary<string, GameObject>();
    /// <summary>
    /// Used as a set: a key's presence means the accessory is on, and the stored value is always
    /// true.
    /// </summary>
    Dictionary<string, bool> dicIsAcc = new Dictionary<string, bool>();

    static readonly string PrefabsPath = "Prefabs/Character/";

    public CharacterManager()
    {

    }

    public override void Initalize()
    {
        List<CharacterTable> list = MonoSingleton<DataManager>.Instance.GetCharacterlist();
        for (int i = 0; i < list.Count; ++i)
        {
            // A missing prefab loads as null and is skipped, so that key never enters
            // dicCharacter.
            GameObject go = Resources.Load<GameObject>(PrefabsPath + list[i].prefabfile);
            if (go == null)
                continue;

            // Renames the loaded prefab asset itself; CreateCharacter copies this name onto each
            // clone.
            go.name = list[i].prefabfile;
            // Add throws if the character list has the same key twice.
            dicCharacter.Add(list[i].key, go);
        }

        base.Initalize();
    }

    // 캐릭터 생성 (key, pos)
    public GameObject CreateCharacter(string key, Vector3 pos, Transform parent)
    {
        CharacterTable data = MonoSingleton<DataManager>.Instance.GetCharacterInfo(key);

        // The indexer throws KeyNotFoundException for a key whose prefab was not loaded.
        GameObject go = Instantiate(dicCharacter[key]) as GameObject;
        // Instantiate adds a clone suffix to the name; this restores the prefab file name.
        go.name = dicCharacter[key].name;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = pos;
        go.GetComponent<BaseCharacter>().Setup(key);

        return go;
    }

    public void AddCharacter(string key, GameObject go)
    {
        if (go == null)
            return;

        // A second object under the same key replaces the first in tracking only; the earlier
        // object is not destroyed here.
        if (dicCharinstance.ContainsKey(key))
        {
            dicCharinstance[key] = go;
        }
        else
        {
            dicCharinstance.Add(key, go);
        }

        // Applies the remembered accessory state to the newly registered instance.
        if (dicIsAcc.ContainsKey(key))
        {
            // SetAcc re-adds the flag it finds and updates the instance.
            SetAcc(key);
        }
        else
        {
            SetStoryRemoveAcc(key);
        }
    }

    public bool isCharacter(string key)
    {
        if (dicCharinstance.ContainsKey(key))
        {
            return true;
        }

        return false;
    }

    public void ResetCharacter(string key)
    {
        if (dicCharinstance.ContainsKey(key))
        {
            dicCharinstance[key].GetComponent<BaseCharacter>().ReSet();
        }

        if (dicIsAcc.ContainsKey(key))
        {
            SetAcc(key);
        }
        else
        {
            SetStoryRemoveAcc(key);
        }
    }

    public void MoveCharacter(string key, M_STORY_CHAR_DIR dir)
    {
        if (dicCharinstance.ContainsKey(key))
        {
            MoveCharacter(dicCharinstance[key], dir);
        }
    }

    public void MoveCharacter(GameObject go, M_STORY_CHAR_DIR dir)
    {
        go.GetComponent<BaseCharacter>().Move(dir);
    }

    public void ChangeEmotion(string key, string emotion)
    {
        if (!dicCharinstance.ContainsKey(key))
            return;

        dicCharinstance[key].GetComponent<BaseCharacter>().SetEmotion(emotion);
    }

    /// <summary>
    /// The flag is recorded even when no instance exists yet, so a later AddCharacter or
    /// ResetCharacter applies it.
    /// </summary>
    public void SetAcc(string key)
    {
        if(!dicIsAcc.ContainsKey(key))
        {
            dicIsAcc.Add(key, true);
        }
        else
        {
            dicIsAcc[key] = true;
        }

        if (!dicCharinstance.ContainsKey(key))
            return;

        dicCharinstance[key].GetComponent<BaseCharacter>().SetStoryAcc();
    }

    public void SetStoryRemoveAcc(string key)
    {
        if (dicIsAcc.ContainsKey(key))
        {
            dicIsAcc.Remove(key);
        }

        if (!dicCharinstance.ContainsKey(key))
            return;

        dicCharinstance[key].GetComponent<BaseCharacter>().SetStoryRemoveAcc();
    }

    public void ClearStoryAccecery()
    {
        // Clears only the flags; live characters keep their look until reset or re-added.
        dicIsAcc.Clear();
    }

    public void DeleteAllCharacter(string key)
    {
        List<string> list = new List<string>();
        // Keeps only the object under key and destroys every other one. Keys are collected first
        // because the dictionary cannot change while it is being enumerated.
        foreach (KeyValuePair<string, GameObject> elem in dicCharinstance)
        {
            if (elem.Key != key)
            {
                Destroy(elem.Value);
                list.Add(elem.Key);
            }
        }
        for (int i = 0; i < list.Count; ++i)
        {
            dicCharinstance.Remove(list[i]);
        }
    }

    public void DeleteAllCharacter()
    {
        foreach (KeyValuePair<string, GameObject> elem in dicCharinstance)
        {
            Destroy(elem.Value);
        }
        // Destroy takes effect later in the frame, but the entries are dropped at once.
        dicCharinstance.Clear();
    }

}
