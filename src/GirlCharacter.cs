/*
 * Dresses a layered character from codi asset bundle sprites, with extra back-hair and arm layers
 * that follow the hair and top items. Setup(key) loads data and position, sets a default outfit
 * that includes a body sprite, applies the default emotion and overlays equipped items. It then
 * shows or hides the whole object according to the player's CharacterEnable setting. A Set item
 * hides Top, Bottom, Acc2 and Arm, while Body stays as loaded. IEAutoEmotion keeps choosing random
 * emotions at random intervals for as long as the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GirlCharacter : BaseCharacter {
	/// <summary>
	/// Raised by SetCodi for a Set item. Setup resets it before applying equipment and reads it
	/// afterwards to pick the visible layers.
	/// </summary>
	private bool isSet = false;

	public bool isWaitRoom;

	/// <summary>
	/// Body is the Container's own "body" child, and the other part sprites are found beneath that
	/// body object. Each slot is added once, so a second Init on the same instance would throw on
	/// the duplicate keys.
	/// </summary>
	public override void Init() {
		GameObject Container = M_Defines.M_Function.FindChildObject(gameObject, "Container");
		GameObject body = M_Defines.M_Function.FindChildObject(Container, "body");
		GameObject Hair = M_Defines.M_Function.FindChildObject(gameObject, "Container", "Hair");

		UI2DSprite parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "hairback");
		dicParts.Add(M_Defines.M_CHAR_PARTS.HairBack, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(Container, "body");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Body, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "bottom");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Bottom, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "top");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Top, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "acc2");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Acc2, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "arm");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Arm, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "face");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Face, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "hair");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Hair, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "eyebrow");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Eyebrow, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "acc");
		dicParts.Add(M_Defines.M_CHAR_PARTS.Acc, parts);

		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "face_temp");
		dicParts.Add(M_Defines.M_CHAR_PARTS.FaceTemp, parts);
		parts = M_Defines.M_Function.FindChildComponent<UI2DSprite>(body, "eyebrow_temp");
		dicParts.Add(M_Defines.M_CHAR_PARTS.EyebrowTemp, parts);
	}

	public override void Setup() {
		isSet = false;
		// Basic and BasicHair entries are passed to SetCodi ahead of the loop, which visits them
		// again. SetCodi has no case for either part, so beyond the item lookup they change no
		// sprite.
		if(data.dicEquipItem.ContainsKey(M_Defines.M_ITEMPARTS.Basic))
			SetCodi(M_Defines.M_ITEMPARTS.Basic, data.dicEquipItem[M_Defines.M_ITEMPARTS.Basic]);
		if(data.dicEquipItem.ContainsKey(M_Defines.M_ITEMPARTS.BasicHair))
			SetCodi(M_Defines.M_ITEMPARTS.BasicHair, data.dicEquipItem[M_Defines.M_ITEMPARTS.BasicHair]);

		foreach(KeyValuePair<M_Defines.M_ITEMPARTS, string> each in data.dicEquipItem) {
			SetCodi(each.Key, each.Value);
		}
		// Body is not toggled here. It shows the default body sprite normally, and the set sprite
		// when a set has been loaded into it.
		if(isSet) {
			dicParts[M_Defines.M_CHAR_PARTS.Top].enabled = false;
			dicParts[M_Defines.M_CHAR_PARTS.Bottom].enabled = false;
			dicParts[M_Defines.M_CHAR_PARTS.Acc2].enabled = false;
			dicParts[M_Defines.M_CHAR_PARTS.Arm].enabled = false;
		} else {
			dicParts[M_Defines.M_CHAR_PARTS.Top].enabled = true;
			dicParts[M_Defines.M_CHAR_PARTS.Bottom].enabled = true;
			dicParts[M_Defines.M_CHAR_PARTS.Acc2].enabled = true;
			dicParts[M_Defines.M_CHAR_PARTS.Arm].enabled = true;
		}
	}
	public override void Setup(string key) {
		if(!isInit)
			Awake();
		characterkey = key;
		data = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterInfo(characterkey);
		pos = M_Defines.MonoSingleton<DataManager>.Instance.GetCharacterPos(characterkey);
		pos.Setup();

		SetDefaultCodi();
		DefaultEmotion();
		Setup();

		// The object is hidden only when the player has turned characters off and isForceActive is
		// false. In every other case it is activated, even if it was hidden earlier.
		if(M_Defines.MonoSingleton<DataManager>.Instance.player.CharacterEnable == false && !isForceActive) {
			gameObject.SetActive(false);
		} else
			gameObject.SetActive(true);
	}

	/// <summary>
	/// Random.Range with integer bounds excludes the maximum, so emotions "0" to "12" are chosen;
	/// the float delay falls between 3 and 7 seconds. The loop never exits on its own and runs
	/// until the coroutine is stopped or the object is disabled.
	/// </summary>
	IEnumerator IEAutoEmotion() {
		while(true) {
			SetEmotion(Random.Range(0, 13).ToString());
			yield return new WaitForSeconds(Random.Range(3f, 7f));
		}
	}

	/// <summary>
	/// Looks up the item row by key and loads its sprite into the matching slot. Hair and Top also
	/// load a companion sprite first. Parts without a case, such as Basic, leave target null and
	/// change nothing.
	/// </summary>
	private void SetCodi(M_Defines.M_ITEMPARTS parts, string key) {
		ItemTable item = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);
		if(item == null)
			return;

		UI2DSprite target = null;
		switch(parts) {
			case M_Defines.M_ITEMPARTS.Hair:
			target = dicParts[M_Defines.M_CHAR_PARTS.HairBack];
			// Back hair uses the item's file name plus "_back", so each hair item is expected to
			// have a matching back sprite in the bundle.
			target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, item.storyitemfile+"_back");
			target.MakePixelPerfect();
			target = dicParts[M_Defines.M_CHAR_PARTS.Hair];
			break;
			case M_Defines.M_ITEMPARTS.Top:
			// Derives the arm sprite from the top's file name. For example, "g1_top_3" becomes
			// "g1_arm3", which follows the same pattern as the default "_arm1" arm.
			string output = "g1_arm" + item.storyitemfile.Replace("g1_top_", string.Empty);
			target = dicParts[M_Defines.M_CHAR_PARTS.Arm];
			target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, output);
			target.MakePixelPerfect();
			target = dicParts[M_Defines.M_CHAR_PARTS.Top];
			break;
			case M_Defines.M_ITEMPARTS.Bottom:
			target = dicParts[M_Defines.M_CHAR_PARTS.Bottom];
			break;
			case M_Defines.M_ITEMPARTS.Bag:
			target = dicParts[M_Defines.M_CHAR_PARTS.Acc2];
			break;
			case M_Defines.M_ITEMPARTS.Acc:
			target = dicParts[M_Defines.M_CHAR_PARTS.Acc];
			break;
			case M_Defines.M_ITEMPARTS.Set:
			target = dicParts[M_Defines.M_CHAR_PARTS.Body];
			isSet = true;
			break;
		}

		if(target != null) {
			target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, item.storyitemfile);
			target.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Loads hair, back hair, top, arm, bottom and body from the GameObject's name plus fixed
	/// suffixes; a name of "g1" gives g1_hair_1_back and g1_arm1. It also empties both accessory
	/// slots so no earlier accessory remains.
	/// </summary>
	public void SetDefaultCodi() {
		UI2DSprite target = dicParts[M_Defines.M_CHAR_PARTS.Hair];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name + "_hair_1");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.HairBack];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name + "_hair_1_back");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.Top];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name + "_top_1");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.Arm];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name + "_arm1");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.Bottom];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name + "_bottom_1");
		target.MakePixelPerfect();

		target = dicParts[M_Defines.M_CHAR_PARTS.Acc2];
		target.sprite2D = null;
		target = dicParts[M_Defines.M_CHAR_PARTS.Acc];
		target.sprite2D = null;
		target = dicParts[M_Defines.M_CHAR_PARTS.Body];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name + "_body_1");
		target.MakePixelPerfect();
	}
}
