using UnityEngine;
using System.Collections;
using M_Defines;

/// <summary>
/// Lock or unlock screen shown in a talk story (the Lock and Unlock effects). Once its animation
/// has played, a touch closes it and runs rFun, which moves the story on.
/// </summary>
public class PhoneHoldEffect : MonoBehaviour
{
    public event System.Action rFun;

    /// <summary>
    /// Time the animation takes before a touch is taken.
    /// </summary>
    public float waitTime = 1f;

    private bool isTouch;

    void OnEnable()
    {
        isTouch = false;
        M_Function.DefaultTweenAlpha(gameObject, 0f, 1f, 0.5f, 0f, UITweener.Style.Once);
        StartCoroutine(WaitTouch());
    }

    IEnumerator WaitTouch()
    {
        yield return new WaitForSeconds(waitTime);
        isTouch = true;
    }

    public void DoOnClick()
    {
        if (!isTouch)
            return;

        isTouch = false;

        // The handlers are dropped before they run, so a story that adds its handler again for
        // the next lock is called only once.
        System.Action fun = rFun;
        rFun = null;

        gameObject.SetActive(false);

        if (fun != null)
            fun();
    }
}
