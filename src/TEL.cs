using UnityEngine;

/// <summary>
/// Unity still calls these empty Start and Update methods every frame.
/// </summary>
public class TEL : BCScene
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
