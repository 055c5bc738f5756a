/*
 * Popup that fades in when enabled and zooms its main image. SetScale tweens the image over two
 * seconds to the given scale and shows a fading backdrop for any scale other than exactly 1.
 * OnDisable hides the backdrop and resets the scale, so the popup reopens unzoomed.
 */
using UnityEngine;
using M_Defines;

public class SNSStoryPopup : MonoBehaviour
{
    public GameObject goBackground;
    public GameObject goMainimg;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        M_Function.DefaultTweenAlpha(gameObject, 0, 1, 1, 0, UITweener.Style.Once);
    }

    void OnDisable()
    {
        goBackground.SetActive(false);
        goMainimg.transform.localScale = Vector3.one;
    }

    public void SetScale(float size)
    {
        if(size!=1.0f)
        {
            goBackground.SetActive(true);
            M_Function.DefaultTweenAlpha(goBackground, 0, 1, 2, 0, UITweener.Style.Once);
        }
        else
        {
            goBackground.SetActive(false);
        }
        M_Function.DefaultTweenScale(goMainimg, goMainimg.transform.localScale, Vector3.one * size, 2, 0, UITweener.Style.Once);
    }

    public void DoOnClickClose()
    {

    }

    public void DoOnClickNext()
    {

    }

}
