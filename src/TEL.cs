/*
 * Builds the phone screen's two scrollable lists from DataManager content and switches between
 * them. StartLayer delays Init; Init looks up the tab buttons, scrolls and tables, restores the
 * saved tab from AppManager.dicAppTap and calls Setup, and only then clears isWaitTime so EndLayer
 * and tab clicks take effect. Setup(tap) saves a new tab and rebuilds the lists, while Setup()
 * clears both tables and refills the visible one through AddItem.
 */
using System.Collections;
using System.Collections.Generic;
using M_Defines;
using UnityEngine;

/// <summary>
/// Phone app with two tabs: the address book of the contacts the stories opened, and the call list
/// (the outgoing calls opened by stories, newest first, then the contacts whose missed call is due
/// at this hour). Each row is a TelItemScript, and tapping it calls that contact.
/// </summary>
public class TEL : BCLayer, IApplication
{
    public static readonly string PrefabPath = "Prefabs/Tel/";

    public enum TAPTYPE
    {
        ADDRESS = 0,
        CALLLIST = 1
    }

    private TAPTYPE _tap;

    public bool isWaitTime { get; set; }
    public bool isWaitAnimation { get; set; }

    private GameObject goItem;
    private GameObject[] goTap = new GameObject[2];
    private GameObject goAddressScroll;
    private UITable uiAddressTable;
    private GameObject goCallScroll;
    private UITable uiCallTable;

    public override void StartLayer()
    {
        // Blocks EndLayer until Init has finished, as the other apps do.
        isWaitTime = true;
        gameObject.SetActive(true);
        // Invoke finds Init by its name string, so renaming Init stops it from running, and the
        // screen would then stay locked by isWaitTime.
        Invoke("Init", 0.85f);
    }

    public override void EndLayer()
    {
        // Until Init has run, the table fields are null and the cleanup below would throw, so
        // closing is ignored.
        if (isWaitTime)
            return;

        M_Function.DestoryChildObject(uiAddressTable.gameObject);
        M_Function.DestoryChildObject(uiCallTable.gameObject);
        MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_TEL, false);
        base.EndLayer();
    }

    public void Init()
    {
        goItem = Resources.Load<GameObject>(PrefabPath + "TelItem");
        GameObject goTapContainer = M_Function.FindChildObject(gameObject, "Bg", "TapContainer");
        goTap[0] = M_Function.FindChildObject(goTapContainer, "Btn_address");
        goTap[1] = M_Function.FindChildObject(goTapContainer, "Btn_call");
        goAddressScroll = M_Function.FindChildObject(gameObject, "Bg", "AddressScroll");
        uiAddressTable = M_Function.FindChildComponent<UITable>(goAddressScroll, "Table");
        goCallScroll = M_Function.FindChildObject(gameObject, "Bg", "CallScroll");
        uiCallTable = M_Function.FindChildComponent<UITable>(goCallScroll, "Table");

        // The last saved tab is restored on open; the wait room sets it back to 0 on return.
        _tap = (TAPTYPE)MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_TEL];
        Setup();

        isWaitTime = false;
    }

    public void Setup(TAPTYPE tap)
    {
        // Tapping the active tab does not rebuild its rows. Init calls Setup() directly because
        // this overload would skip when the restored tab equals the field.
        if (_tap == tap)
            return;

        _tap = tap;
        MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_TEL] = (int)_tap;
        Setup();
    }

    public void Setup()
    {
        // The index doubles as the TAPTYPE value: goTap[0] is the address button and goTap[1] is
        // the call button.
        for (int i = 0; i < goTap.Length; i++)
            goTap[i].GetComponent<UISprite>().spriteName = (i == (int)_tap) ? "7_btn_a_sel" : "7_btn_a";

        // Both tables are emptied whichever tab is shown, so the hidden table never keeps stale
        // rows.
        M_Function.DestoryChildObject(uiAddressTable.gameObject);
        M_Function.DestoryChildObject(uiCallTable.gameObject);

        goAddressScroll.SetActive(_tap == TAPTYPE.ADDRESS);
        goCallScroll.SetActive(_tap == TAPTYPE.CALLLIST);

        DataManager dm = MonoSingleton<DataManager>.Instance;
        if (_tap == TAPTYPE.ADDRESS)
        {
            List<TelAddressTable> contacts = dm.GetOpenContents<TelAddressTable>();
            for (int i = 0; i < contacts.Count; i++)
                AddItem(uiAddressTable, contacts[i].key, contacts[i].key);
            uiAddressTable.Reposition();
        }
        else
        {
            // The keys are copied and walked from last to first, so keys [a, b, c] give rows c, b,
            // a. Each row is named by its call key but set up with the contact key.
            List<string> calls = new List<string>(dm.player.dicOpenCalllist.Keys);
            for (int i = calls.Count - 1; i >= 0; i--)
            {
                CallListTable call = dm.GetContentsData<CallListTable>(calls[i]);
                // A call key with no table data, or whose CharTarget matches no contact, adds no
                // row.
                TelAddressTable contact = FindContact(call == null ? null : call.CharTarget);
                if (contact != null)
                    AddItem(uiCallTable, contact.key, calls[i]);
            }

            // Missed-call rows follow the outgoing calls and are named "missed_" plus the contact
            // key, so a contact can appear twice. Only these rows turn on Sprite_missed.
            foreach (TelAddressTable contact in dm.GetOpenContents<TelAddressTable>())
            {
                if (dm.GetMissedCallTable(contact.CharTarget) == null)
                    continue;
                GameObject go = AddItem(uiCallTable, contact.key, "missed_" + contact.key);
                M_Function.FindChildObject(go, "Sprite_missed").SetActive(true);
            }

            // The toast appears only when neither loop added a row.
            if (uiCallTable.transform.childCount == 0)
            {
                MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP)
                    .GetComponent<ToastPopupScript>().Setup("통화 기록이 없습니다.");
            }
            uiCallTable.Reposition();
        }
    }

    /// <summary>
    /// Scans all contacts, opened or not, and returns the first whose CharTarget matches, or null.
    /// </summary>
    TelAddressTable FindContact(string charTarget)
    {
        foreach (MTable item in MonoSingleton<DataManager>.Instance.GetContentsData<TelAddressTable>().Values)
        {
            TelAddressTable contact = (TelAddressTable)item;
            if (contact.CharTarget == charTarget)
                return contact;
        }
        return null;
    }

    GameObject AddItem(UITable table, string contactKey, string name)
    {
        GameObject go = Instantiate(goItem) as GameObject;
        // The local position and scale are reset after reparenting, so every row starts at the
        // table origin at unit scale before Reposition lays it out.
        go.transform.parent = table.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.name = name;
        go.GetComponent<TelItemScript>().Setup(contactKey);
        return go;
    }

    public void DoOnClickBack()
    {
        // This goes through EndLayer, so the back button does nothing while Init is still pending.
        EndLayer();
    }

    /// <summary>
    /// The tab comes from the button name: "Btn_address" or "Btn_call".
    /// </summary>
    public void DoOnClickTap(GameObject go)
    {
        if (isWaitTime)
            return;

        // The names must match exactly; any other button leaves the tab unchanged.
        if (go.name.Equals("Btn_address"))
            Setup(TAPTYPE.ADDRESS);
        if (go.name.Equals("Btn_call"))
            Setup(TAPTYPE.CALLLIST);
    }
}
