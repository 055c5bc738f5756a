/*
 * Plays a text-only story page. InitData(key, idx) builds a hidden label for each run of
 * consecutive text entries. NextData then reveals the labels one per tap, changing background,
 * sound and effects, and opens the wait room once they run out. Effects that change a label's look
 * are applied while building, but Shake is queued in dicStoryEffect and run when that label is
 * revealed. isNextEnable gates taps and turns true one second after each reveal, while isSkip lets
 * IESkip reveal the rest quickly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryTextScript : BaseStory
{
	private List<StoryTable> listData = new List<StoryTable>();

	private List<UnityEngine.GameObject> listGobj = new List<UnityEngine.GameObject>();

	private bool isSkip = true;

	private Dictionary<int, List<StoryEffect>> dicStoryEffect = new Dictionary<int, List<StoryEffect>>();

	private UI2DSprite uiBG;

	private UITable uiTable;

	private UILabel uiName;

	private UnityEngine.GameObject uiText;

	/// <summary>
	/// Counts the labels built while InitData runs, then is reset to 0 and counts the labels
	/// revealed. It is also the index of the current label in listGobj and listData.
	/// </summary>
	private int curIndex;

	/// <summary>
	/// Key of the label being built in dicStoryEffect: storyindex plus the labels built before it,
	/// as NextData reads it back when that label is revealed.
	/// </summary>
	private int saveIndex;

	/// <summary>
	/// Set when a Memory effect started the particle FX, so DelayEndLayer closes that FX again.
	/// </summary>
	private bool isParticle;

	private bool isClose;

	/// <summary>
	/// Holds the first non-text entry after the built run, or null when the story's entries ran
	/// out. NextData uses it to choose between continuing and ending the story.
	/// </summary>
	private StoryTable nextData;

	protected override void Init()
	{
		uiBG = M_Defines.M_Function.FindChildComponent<UI2DSprite>(gameObject, "BG");
		uiTable = M_Defines.M_Function.FindChildComponent<UITable>(gameObject, "Table");
		UnityEngine.GameObject goTopPanel = M_Defines.M_Function.FindChildObject(gameObject, "TopPanel");
		uiName = M_Defines.M_Function.FindChildComponent<UILabel>(goTopPanel, "Label_title");
		uiText = Resources.Load<UnityEngine.GameObject>("Prefabs/Ingame/TextItem");
	}

	public override void StartLayer()
	{
		isClose = false;
		string cover = Convert.ToString(M_Defines.MonoSingleton<AppManager>.Instance.GetData("StoryCover"));
		if (!string.IsNullOrEmpty(cover))
		{
			M_Defines.MonoSingleton<AppManager>.Instance.ShowCover(cover);
			M_Defines.MonoSingleton<AppManager>.Instance.RemoveData("StoryCover");
		}
		isNextEnable = false;
		storyType = M_Defines.M_STORY_TYPE.TEXT;
		M_Defines.MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_TOPPANEL).SetActive(false);
		Init();
		string title = Convert.ToString(M_Defines.MonoSingleton<AppManager>.Instance.GetData("Story_Title"));
		uiName.text = title;
		M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = true;
		gameObject.SetActive(true);
		M_Defines.M_Function.DefaultTweenAlpha(gameObject, 0f, 1f, 1f, 0f, UITweener.Style.Once);
	}

	public override void EndLayer()
	{
		isNextEnable = false;
		M_Defines.MonoSingleton<DataManager>.Instance.SetStoryIndex(storykey, storyindex);
		// Lowering the panel depth and disabling the background collider keep taps from reaching
		// this layer during the one-second delay before it really ends.
		GetComponent<UIPanel>().depth -= 10;
		uiBG.GetComponent<BoxCollider>().enabled = false;
		if (M_Defines.MonoSingleton<AppManager>.Instance.isStoryEndStyle && !isChangeStory)
		{
			M_Defines.MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
			M_Defines.MonoSingleton<AppManager>.Instance.isStoryEndStyle = false;
		}
		// Both paths end the layer through DelayEndLayer, but only a close by the user also fades
		// out, over one second after a half-second delay.
		if (!isClose)
		{
			StartCoroutine(DelayEndLayer());
		}
		else
		{
			M_Defines.M_Function.DefaultTweenAlpha(gameObject, 1f, 0f, 1f, 0.5f, UITweener.Style.Once);
			StartCoroutine(DelayEndLayer());
		}
		GetComponent<UIPanel>().Update();
	}

	private IEnumerator DelayEndLayer()
	{
		yield return null;
		yield return new WaitForSeconds(1f);
		base.EndLayer();
		if (isParticle)
		{
			M_Defines.MonoSingleton<AppManager>.Instance.CloseFx(M_Defines.Common.GOBJ_FX_DUNGDUNG);
		}
	}

	public override void InitData()
	{
	}

	public override void InitData(StoryTable d)
	{
		d.Setup();
		// Each label starts at alpha 0 and is revealed later by NextData. Its name keeps the
		// placeholder-replaced text, and josa are fixed only in the displayed text.
		UnityEngine.GameObject goText = UnityEngine.Object.Instantiate(uiText) as UnityEngine.GameObject;
		goText.name = d.arrScript[0].Replace("FullName", M_Defines.MonoSingleton<DataManager>.Instance.player.FullName).Replace("UserName", M_Defines.MonoSingleton<DataManager>.Instance.player.Name);
		goText.transform.parent = uiTable.transform;
		goText.transform.localPosition = UnityEngine.Vector3.zero;
		goText.transform.localScale = UnityEngine.Vector3.one;
		goText.GetComponent<UILabel>().text = Myevan.Korean.ReplaceJosa(goText.name);
		goText.GetComponent<UILabel>().alpha = 0f;
		listGobj.Add(goText);
		data = d;
		// The GetStoryEffect override below writes to listGobj[curIndex], which is this new label,
		// because curIndex counts the labels built before it.
		GetStoryEffect();
	}

	public override void InitData(string key, int idx)
	{
		isInit = false;
		storykey = key;
		storyindex = idx;
		List<StoryTable> storyList = M_Defines.MonoSingleton<DataManager>.Instance.GetStoryList(storykey);
		// Collects entries from idx on, skipping those without data, and stops at the first
		// non-text entry after idx; the entry at idx itself is always taken. Example: types TEXT,
		// TEXT, TALK from idx 4 build two labels and keep the TALK entry as nextData.
		for (int i = idx; i < storyList.Count; i++)
		{
			storyList[i].Setup();
			if (!storyList[i].isData())
			{
				continue;
			}
			if (storyList[i].type_story != M_Defines.M_STORY_TYPE.TEXT && i != idx)
			{
				nextData = storyList[i];
				break;
			}
			// saveIndex uses the label count, not i, so a skipped entry shifts later keys. With
			// storyindex 4, the second label's Shake is saved under key 5, which NextData looks up
			// when curIndex is 1.
			saveIndex = storyindex + curIndex;
			InitData(storyList[i]);
			listData.Add(storyList[i]);
			curIndex++;
		}
		uiTable.hideInactive = false;
		uiTable.Reposition();
		isInit = true;
		curIndex = 0;
		isSkip = false;
		NextData();
		// The skip button appears only when skipping is allowed globally or the story is in the
		// player's history, and only if there is more than one label.
		if (M_Defines.MonoSingleton<AppManager>.Instance.isSkip || M_Defines.MonoSingleton<DataManager>.Instance.player.listHistoryStory.Contains(key))
		{
			if (listData.Count > 1)
			{
				M_Defines.M_Function.FindChildObject(gameObject, "btn_skip").SetActive(true);
			}
			else
			{
				M_Defines.M_Function.FindChildObject(gameObject, "btn_skip").SetActive(false);
			}
		}
		else
		{
			M_Defines.M_Function.FindChildObject(gameObject, "btn_skip").SetActive(false);
		}
	}

	protected override bool ActionBoxEffect()
	{
		return false;
	}

	protected override void EffectOff()
	{
	}

	private void NextData()
	{
		if (!isInit)
		{
			return;
		}
		isNextEnable = false;
		// Once every label has been shown, the saved index is moved on and the layer ends. A
		// pending non-text entry is recorded in AppManager data under the Continue_Story keys
		// before the wait room opens; otherwise the story is marked ended.
		if (curIndex >= listData.Count)
		{
			// EndLayer, called next, saves storyindex through SetStoryIndex, so storyindex must
			// already hold its new value here.
			M_Defines.MonoSingleton<DataManager>.Instance.GetStory(storykey, ref storyindex);
			storyindex += curIndex - 1;
			EndLayer();
			if (nextData != null)
			{
				isParticle = false;
				M_Defines.MonoSingleton<AppManager>.Instance.AddData("Continue_Story", true);
				M_Defines.MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Key", storykey);
				M_Defines.MonoSingleton<AppManager>.Instance.AddData("Continue_Story_Type", nextData.type_story);
				if (M_Defines.MonoSingleton<DataManager>.Instance.isOtherData(nextData))
				{
					Debug.Log("SetOtherData");
				}
				if (nextData.type_story != M_Defines.M_STORY_TYPE.TEXT)
				{
					M_Defines.MonoSingleton<AppManager>.Instance.CloseFx(M_Defines.Common.GOBJ_FX_DUNGDUNG);
				}
				M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
			}
			else
			{
				M_Defines.MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
				M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
			}
		}
		else
		{
			StoryTable storyTable = listData[curIndex];
			data = storyTable;
			// An entry's own background wins. Otherwise the background found for the story from
			// storyindex + 1 is loaded only when none is shown or its name differs, so an
			// unchanged background does not fade in again.
			if (!string.IsNullOrEmpty(storyTable.BGFileName))
			{
				UnityEngine.Sprite sprite = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<UnityEngine.Sprite>(M_Defines.Common.ASSETBUNDLE_BG, storyTable.BGFileName);
				uiBG.sprite2D = sprite;
				M_Defines.M_Function.DefaultTweenAlpha(uiBG.gameObject, 0f, 1f, 0.5f, 0f, UITweener.Style.Once);
			}
			else
			{
				string bgname = M_Defines.MonoSingleton<DataManager>.Instance.FindStoryBG(storykey, storyindex + 1, M_Defines.M_STORY_TYPE.TEXT).BGFileName;
				if (!string.IsNullOrEmpty(bgname))
				{
					if (uiBG.sprite2D == null)
					{
						UnityEngine.Sprite sprite = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<UnityEngine.Sprite>(M_Defines.Common.ASSETBUNDLE_BG, bgname);
						uiBG.sprite2D = sprite;
						M_Defines.M_Function.DefaultTweenAlpha(uiBG.gameObject, 0f, 1f, 0.5f, 0f, UITweener.Style.Once);
					}
					else if (uiBG.sprite2D.name != bgname)
					{
						UnityEngine.Sprite sprite = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<UnityEngine.Sprite>(M_Defines.Common.ASSETBUNDLE_BG, bgname);
						uiBG.sprite2D = sprite;
						M_Defines.M_Function.DefaultTweenAlpha(uiBG.gameObject, 0f, 1f, 0.5f, 0f, UITweener.Style.Once);
					}
				}
			}
			SetBgm();
			SetFXSound();
			// Runs the Shake effects queued for this label when it was built, using the same
			// storyindex + curIndex key.
			if (dicStoryEffect.ContainsKey(storyindex + curIndex))
			{
				List<StoryEffect> list = dicStoryEffect[storyindex + curIndex];
				for (int i = 0; i < list.Count; i++)
				{
					GetRealStoryEffect(list[i].EffectType, list[i].EffectValue);
				}
			}
			listGobj[curIndex].SetActive(true);
			M_Defines.M_Function.DefaultTweenAlpha(listGobj[curIndex], 0f, 1f, 1f, 0f, UITweener.Style.Once);
			curIndex++;
			uiTable.Reposition();
			if (!isSkip)
			{
				StartCoroutine(DelayNext());
			}
		}
	}

	private IEnumerator DelayNext()
	{
		yield return new WaitForSeconds(1f);
		isNextEnable = true;
	}

	protected override void GetStoryEffect(M_Defines.M_STORYEFFECT effect, string value = "")
	{
		// Runs while a label is being built, so these changes apply to the newest label. The
		// exception is Shake, which is saved for that label's reveal.
		UnityEngine.GameObject goText = listGobj[curIndex];
		if (effect == M_Defines.M_STORYEFFECT.FontSize)
		{
			int fontSize = 28;
			// The size only changes when the value parses as an integer, and the same holds for
			// TablePadding below.
			if (int.TryParse(value, out fontSize))
			{
				goText.GetComponent<UILabel>().fontSize = fontSize;
			}
		}
		if (effect == M_Defines.M_STORYEFFECT.FontColor && !string.IsNullOrEmpty(value))
		{
			goText.GetComponent<UILabel>().color = M_Defines.M_Function.GetColor(value + "00");
		}
		if (effect == M_Defines.M_STORYEFFECT.Memory)
		{
			isParticle = true;
			M_Defines.MonoSingleton<AppManager>.Instance.ShowFX(M_Defines.Common.GOBJ_FX_DUNGDUNG, UnityEngine.Vector3.zero);
		}
		if (effect == M_Defines.M_STORYEFFECT.TablePadding)
		{
			int padding = 25;
			if (int.TryParse(value, out padding))
			{
				uiTable.padding = new UnityEngine.Vector2(0f, padding);
				uiTable.enabled = true;
				uiTable.Reposition();
			}
		}
		if (effect == M_Defines.M_STORYEFFECT.Shake)
		{
			AddStoryEffect(new StoryEffect(effect, value));
		}
	}

	private void GetRealStoryEffect(M_Defines.M_STORYEFFECT effect, string value = "")
	{
		if (effect == M_Defines.M_STORYEFFECT.Shake)
		{
			M_Defines.MonoSingleton<AppManager>.Instance.ShakeObject(uiTable.gameObject, 0.33f, 0f);
		}
	}

	private void AddStoryEffect(StoryEffect data)
	{
		if (dicStoryEffect.ContainsKey(saveIndex))
		{
			dicStoryEffect[saveIndex].Add(data);
		}
		else
		{
			dicStoryEffect.Add(saveIndex, new List<StoryEffect>
			{
				data
			});
		}
	}

	public override void DoOnClickNext()
	{
		// Taps are ignored until one second after the last reveal, and during a skip.
		if (!isNextEnable || isSkip)
		{
			return;
		}
		NextData();
	}

	public override void DoOnClickSkip()
	{
		isSkip = true;
		StartCoroutine(IESkip());
	}

	private IEnumerator IESkip()
	{
		M_Defines.M_Function.FindChildObject(gameObject, "btn_skip").SetActive(false);
		yield return null;
		// The number of NextData calls is fixed at the count of labels still hidden when the skip
		// starts, so the skip stops short of ending the story. The gate then opens, so the next
		// tap ends it.
		for (int i = curIndex; i < listData.Count; i++)
		{
			NextData();
			yield return new WaitForSeconds(0.125f);
		}
		isSkip = false;
		isNextEnable = true;
	}

	public override void DoOnClickClose()
	{
		isClose = true;
		// A story whose key is not in the player's listStorykeys asks for confirmation first;
		// otherwise it closes at once. Keys are tested in this order, and only the ending popup
		// marks the story ended, through SetEnding.
		if (!M_Defines.MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(storykey))
		{
			if (storykey.Contains("ending"))
			{
				M_Defines.MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, M_Defines.Common.POPUP_ICON_WARNING, M_Defines.CommonText.GetText(999), M_Defines.CommonText.GetText(23), M_Defines.CommonText.GetText(1008), SetEnding, CancelClose);
			}
			else if (storykey.Contains("Prologue"))
			{
				M_Defines.MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, M_Defines.Common.POPUP_ICON_WARNING, M_Defines.CommonText.GetText(999), M_Defines.CommonText.GetText(22), M_Defines.CommonText.GetText(1008), SetResetEnd, CancelClose);
			}
			else if (storykey.Contains("_specialtalk") || storykey.Contains("_spinoff"))
			{
				M_Defines.MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, M_Defines.Common.POPUP_ICON_WARNING, M_Defines.CommonText.GetText(999), M_Defines.CommonText.GetText(22), M_Defines.CommonText.GetText(1008), SetResetEnd, CancelClose);
			}
			else
			{
				M_Defines.MonoSingleton<AppManager>.Instance.ShowDefalutPopup(2, M_Defines.Common.POPUP_ICON_WARNING, M_Defines.CommonText.GetText(999), M_Defines.CommonText.GetText(17), M_Defines.CommonText.GetText(1008), Exit, CancelClose);
			}
		}
		else
		{
			M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = false;
			EndLayer();
			M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
		}
	}

	public override void Exit()
	{
		M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = false;
		EndLayer();
		M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
	}

	public override void SetResetEnd()
	{
		M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = false;
		EndLayer();
		M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
	}

	public override void SetEnding()
	{
		M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = false;
		M_Defines.MonoSingleton<DataManager>.Instance.SetEndStory(storykey);
		EndLayer();
		M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
	}

	private void CancelClose()
	{
		isClose = false;
	}

	public class StoryEffect
	{
		public M_Defines.M_STORYEFFECT EffectType;

		public string EffectValue;

		public StoryEffect(M_Defines.M_STORYEFFECT type, string value)
		{
			EffectType = type;
			EffectValue = value;
		}
	}
}
