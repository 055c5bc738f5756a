/*
 * Displays one recommendation entry: a name label on this object and a coloured text label beneath
 * it, filled from a SNSRecommandTable that is given directly or looked up by key. The
 * parameterless Setup needs data to be set first, and it rewrites data.Script in place.
 */
using UnityEngine;
using M_Defines;
using System.Linq;

public class SNSRecommandScript : MonoBehaviour, IItemUI
{
	private UILabel uiName;
	private UILabel uiText;
	
	private SNSRecommandTable data;

    public float Delay;

    public string key { get; set; }


    void Awake()
    {
        Init();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Init()
    {
        uiName = gameObject.GetComponent<UILabel>();
        uiText = M_Function.FindChildComponent<UILabel>(gameObject, "Label" );
    }

    public void Setup()
    {
        uiName.text = data.name;
        // FullName must be replaced before Name; in the reverse order, FullName would become Full
        // followed by the player's name.
        data.Script = data.Script.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName).Replace("Name", MonoSingleton<DataManager>.Instance.player.Name);
        data.Script = Myevan.Korean.ReplaceJosa(data.Script); //받침에 따른 조사 변경를 해주기 위해 추가

        uiText.text = CommonText.FindTagText(CommonText.SetTextColor(data.Script, "353535"), "6581ff");

        // Entries whose other key is already an opened story show the extra sprite, fade in after
        // Delay, and widen the text to 475.
        if (MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains(data.otherkey))
        {
            M_Function.FindChildObject(gameObject, "Sprite").SetActive(true);

            uiName.alpha = 0;
            M_Function.DefaultTweenAlpha(gameObject, 0f, 1f, 1f, Delay, UITweener.Style.Once);

            uiText.width = 475;
        }
        else
        {
            M_Function.FindChildObject(gameObject, "Sprite").SetActive(false);
        }

        // The collider and drag component let the text be touched and let it drag the enclosing
        // scroll view.
        NGUITools.AddWidgetCollider( uiText.gameObject );
        NGUITools.AddMissingComponent<UIDragScrollView>( uiText.gameObject );
    }

    public void Setup(string itemkey)
    {
        key = itemkey;

        data = MonoSingleton<DataManager>.Instance.GetContentsData<SNSRecommandTable>(key);

        Setup();
    }

    public void Setup(SNSRecommandTable d)
    {
        data = d;

        Setup();
    }

}
