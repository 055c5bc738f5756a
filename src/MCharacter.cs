using UnityEngine;
using M_Defines;

/// <summary>
/// Base of the character portraits. The portrait is built from parts named after the
/// GameObject; characterkey is the CharacterTable key shown and facekey the face sprite in use.
/// </summary>
public abstract class MCharacter : MonoBehaviour, IBase
{
    protected string characterkey;

    protected string facekey;

    /// <summary>
    /// Finds the part widgets.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Applies the current character's look.
    /// </summary>
    public virtual void Setup()
    {
    }

    /// <summary>
    /// Shows the character with the given key.
    /// </summary>
    public virtual void Setup(string key)
    {
        characterkey = key;
        Setup();
    }

    /// <summary>
    /// Changes the face to the given emotion.
    /// </summary>
    public virtual void SetEmotion(string key)
    {
    }
}
