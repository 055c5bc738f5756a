using UnityEngine;
using M_Defines;

public class GalleryStoryPopup : MonoBehaviour
{
    public GameObject goSprite;
    public GameObject goTable;


	// Use this for initialization
	void Start ()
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

    public void AddImg(string imagename)
    {
        GameObject t = Instantiate(goSprite);
        t.transform.parent = goTable.transform;
        t.transform.localPosition = Vector3.zero;
        t.transform.localScale = Vector3.one;
        t.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_MINICUT, imagename);
        t.GetComponent<UI2DSprite>().MakePixelPerfect();
        // The table is repositioned after each add so the new child takes its slot in the layout.
        goTable.GetComponent<UITable>().Reposition();

        // The first image stays in place; each later image scrolls the strip one 720-unit page
        // left.
        if(goTable.transform.childCount>1)
        {
            NextImg();
        }

    }

    public void NextImg()
    {
        SpringPosition sp = goTable.GetComponent<SpringPosition>();
        // While the spring still runs the target is relative to its last target, so calls add up,
        // e.g. two calls move the strip to -1440 from its start.
        sp.target = (sp.enabled ? sp.target : goTable.transform.localPosition) - new Vector3(720, 0, 0);
        sp.strength = 3;
        sp.enabled = true;
    }

    public void DoOnClickNext()
    {

    }

}
