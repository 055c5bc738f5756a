using System.Globalization;
using M_Defines;
using UnityEngine;

/// <summary>
/// Stage positions of a character (same key as CharacterTable). Left, Center and Right are
/// "x,y,z" and become LeftPos, CenterPos and RightPos in Setup.
/// </summary>
public class CharacterPostion : MTable
{
    public string Left = string.Empty;
    public string Center = string.Empty;
    public string Right = string.Empty;

    public Vector3 LeftPos;
    public Vector3 CenterPos;
    public Vector3 RightPos;

    public CharacterPostion()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        LeftPos = GetVector(Left);
        CenterPos = GetVector(Center);
        RightPos = GetVector(Right);
    }

    private static Vector3 GetVector(string value)
    {
        float[] v = new float[3];
        if (!string.IsNullOrEmpty(value))
        {
            string[] parts = value.Split(',');
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
            }
        }
        return new Vector3(v[0], v[1], v[2]);
    }
}
