/*
 * Shows short slide-in notices for rewards: ToastPanel creates one ToastItem prefab instance per
 * type/value pair under its UITable, and each ToastItemScript fills its icon and labels, slides
 * in, and removes itself on timers. The panel slides itself in on Show and out on Hide, and after
 * hiding it destroys every item left in the table. Both classes work only through Invoke timers,
 * so how long each element stays on screen depends on the delays set in Setup, Show and Hide.
 */
using UnityEngine;

using M_Defines;

public class ToastItemScript : MonoBehaviour
{
    UISprite uiIcon;
    UILabel uiName;
    UILabel uiValue;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        uiIcon  = M_Function.FindChildComponent<UISprite>(gameObject,"Item","Sprite_icon");
        uiName  = M_Function.FindChildComponent<UILabel>(gameObject,"Item","Label_type");
        uiValue = M_Function.FindChildComponent<UILabel>(gameObject,"Item","Label_value");
    }

    /// <summary>
    /// Only GOLD, MESSAGE and STAMINA are shown. Any other type returns before the tween and before
    /// Hide is scheduled, so that item stays still until the panel's DeleteItems removes it. Gold
    /// and message values use "n0" grouping, so 12345 becomes "12,345" where the culture groups
    /// with commas; stamina is shown as a percent, so 50 becomes "50%".
    /// </summary>
    public void Setup(M_DATA type,int value)
    {
        switch(type)
        {
            case M_DATA.GOLD:
                uiIcon.spriteName = "9_2_gift_1";
                uiName.text = M_Function.GetText(type);
                uiValue.text = value.ToString("n0");
                break;
            case M_DATA.MESSAGE:
                uiIcon.spriteName = "9_2_gift_2";
                uiName.text = M_Function.GetText(type);
                uiValue.text = value.ToString("n0");
                break;
            case M_DATA.STAMINA:
                uiIcon.spriteName = "9_2_gift_3";
                uiName.text = M_Function.GetText(type);
                uiValue.text = string.Format("{0}%",value);
                break;
            default:
                return;
        }

        // Slides the "Item" child from x=-230 to its resting place over 1s, then starts hiding
        // 1.5s after this call. Hide then takes 1s more before Delete runs.
        M_Function.DefaultTweenPosition(M_Function.FindChildObject(gameObject,"Item"),new Vector3(-230f,0,0f),Vector3.zero, 1f,0f);
        Invoke("Hide",1.5f);

    }

    public void Hide()
    {
        M_Function.DefaultTweenPosition(M_Function.FindChildObject(gameObject,"Item"),Vector3.zero,new Vector3(-230f,0,0f), 1f,0f);
        Invoke("Delete",1f);
    }

    public void Delete()
    {
        DestroyObject(gameObject);
    }

}

public class ToastPanel : MonoBehaviour
{
    UISprite uiBg;
    UITable uiTable;

    GameObject goItem;
    int bgBaseHeightSize=100;
    int bgAddHeightSize=56;

	void Awake()
    {
        Init();
	}

	void Start() {
	}

    void Update()
    {
	}

    public void Init()
    {
        uiTable = M_Function.FindChildComponent<UITable>(gameObject,"Container","Table");
        goItem = Resources.Load<GameObject>("Prefabs/ToastItem");
    }

    public void Setup(M_DATA type,int value)
    {
        Setup(new M_DATA[]{type},new int[]{value});
    }

    /// <summary>
    /// values is indexed with the same i as types, so it must be at least as long as types. Each
    /// new item is reset to unit scale and zero local position, and the table then lays them out in
    /// one Reposition call.
    /// </summary>
    public void Setup(M_DATA[] types,int[] values)
    {
        for(int i=0;i<types.Length;i++)
        {
            GameObject go = GameObject.Instantiate(goItem);
            go.transform.parent = uiTable.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.GetComponent<ToastItemScript>().Setup(types[i],values[i]);
        }
        
        uiTable.Reposition();
    }

    public void Show()
    {
        M_Function.DefaultTweenPosition(gameObject,new Vector3(-240f,0,0f),Vector3.zero, 1f,0f);
        // Cancelling both timers lets a second Show keep the items already on screen and restart
        // the 2s visible period, instead of an older Hide or DeleteItems cutting it short.
        CancelInvoke("DeleteItems");
        CancelInvoke("Hide");
        Invoke("Hide",2f);
    }

    public void Hide()
    {
        M_Function.DefaultTweenPosition(gameObject,Vector3.zero,new Vector3(-240f,0,0f), 1f,0f);
        // The 1.5s delay lets the 1s slide-out finish before the items are destroyed.
        Invoke("DeleteItems",1.5f);
    }

    void DeleteItems()
    {
        M_Function.DestoryChildObject(uiTable.gameObject);
    }
}
