/*
 * Dresses a character made of layered UI2DSprite parts by loading outfit sprites from the codi
 * asset bundle. Init maps each named child sprite to a part slot in dicParts. Setup(key) then
 * loads the character's data and position, lays down the default outfit, applies the default
 * emotion, and overlays each equipped item. An equipped Set item switches display to the single
 * Body sprite and hides the separate Top, Bottom and Acc2 layers. SetStoryAcc and
 * SetStoryRemoveAcc swap one hair or accessory sprite for specific character keys, and they depend
 * on the isSet value left by the last Setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoyCharacter : BaseCharacter {
	/// <summary>
	/// Set to true by SetCodi or the private SetStoryAcc when a Set item is applied. Setup clears
	/// it first and reads it after the equipment loop to choose which layers are visible.
	/// </summary>
	private bool isSet;

	/// <summary>
	/// Body is the Container's own "body" child, while every other part is looked up beneath that
	/// body object. Dictionary.Add throws on a duplicate key, so each slot can be registered only
	/// once per instance.
	/// </summary>
	public override void Init() {
		GameObject Container = M_Defines.M_Function.FindChildObject(gameObject, "Container");
		GameObject body = M_Defines.M_Function.FindChildObject(Container, "body");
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
		// Cleared before the loop so that a Set from an earlier outfit does not keep Body shown
		// after the set is no longer equipped.
		isSet = false;
		foreach(KeyValuePair<M_Defines.M_ITEMPARTS, string> each in data.dicEquipItem) {
			SetCodi(each.Key, each.Value);
		}

		// Only visibility changes here. Sprites loaded into the hidden layers stay assigned and
		// show again once isSet is false.
		if(isSet) {
			dicParts[M_Defines.M_CHAR_PARTS.Body].enabled = true;
			dicParts[M_Defines.M_CHAR_PARTS.Top].enabled = false;
			dicParts[M_Defines.M_CHAR_PARTS.Bottom].enabled = false;
			dicParts[M_Defines.M_CHAR_PARTS.Acc2].enabled = false;
		} else {
			dicParts[M_Defines.M_CHAR_PARTS.Body].enabled = false;
			dicParts[M_Defines.M_CHAR_PARTS.Top].enabled = true;
			dicParts[M_Defines.M_CHAR_PARTS.Bottom].enabled = true;
			dicParts[M_Defines.M_CHAR_PARTS.Acc2].enabled = true;
		}
	}
	/// <summary>
	/// Order matters: the defaults are laid down before Setup so that equipped items overwrite
	/// them, and any slot with no equipped item keeps its default sprite.
	/// </summary>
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
	}
	/// <summary>
	/// Reapplies equipment over the sprites already assigned, without reloading defaults. A slot
	/// whose item was removed keeps its last sprite until Setup(key) runs.
	/// </summary>
	public override void ReSet() {
		Setup();
	}

	/// <summary>
	/// Only character keys "1", "3" and "4" have a story variant. Any other key leaves the sprites
	/// unchanged.
	/// </summary>
	public override void SetStoryAcc() {
		 if(data.key == "1") {
			SetStoryAcc(M_Defines.M_ITEMPARTS.Hair, "b1_hair_3");
		} else if(data.key == "3") {
			SetStoryAcc(M_Defines.M_ITEMPARTS.Acc, "b3_acc_1");
		} else if(data.key == "4") {
			SetStoryAcc(M_Defines.M_ITEMPARTS.Acc, "b4_acc_1");
		}
	}
	/// <summary>
	/// Reverses SetStoryAcc. Key "1" returns to its first hair, while keys "3" and "4" pass an
	/// empty name, which clears the Acc sprite.
	/// </summary>
	public override void SetStoryRemoveAcc() {
		if(data.key == "1") {
			SetStoryAcc(M_Defines.M_ITEMPARTS.Hair, "b1_hair_1");
		} else if(data.key == "3") {
			SetStoryAcc(M_Defines.M_ITEMPARTS.Acc, string.Empty);
		} else if(data.key == "4") {
			SetStoryAcc(M_Defines.M_ITEMPARTS.Acc, string.Empty);
		}
	}

	/// <summary>
	/// Maps an item part to its sprite slot. Bottom and any unlisted part leave target null, so
	/// nothing changes.
	/// </summary>
	private void SetStoryAcc(M_Defines.M_ITEMPARTS parts, string filename) {
		UI2DSprite target = null;
		switch(parts) {
			case M_Defines.M_ITEMPARTS.Hair:
				target = dicParts[M_Defines.M_CHAR_PARTS.Hair];
			break;
			case M_Defines.M_ITEMPARTS.Top:
				target = dicParts[M_Defines.M_CHAR_PARTS.Top];
			break;
			case M_Defines.M_ITEMPARTS.Set:
				target = dicParts[M_Defines.M_CHAR_PARTS.Body];
				isSet = true;
			break;
			case M_Defines.M_ITEMPARTS.Bag:
				target = dicParts[M_Defines.M_CHAR_PARTS.Acc2];
			break;
			case M_Defines.M_ITEMPARTS.Acc:
				target = dicParts[M_Defines.M_CHAR_PARTS.Acc];
			break;
		}
		if(target != null) {
			Sprite sprite = target.sprite2D;
			// While isSet is true neither branch runs, so the sprite already in the slot is
			// written back unchanged. For example, a key "3" character wearing a set keeps its
			// current Acc.
			if(!string.IsNullOrEmpty(filename) && !isSet)
				sprite = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, filename);
			else if(string.IsNullOrEmpty(filename) && !isSet)
				sprite = null;

			target.sprite2D = sprite;
			target.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Looks up the equipped item's row by key and loads its storyitemfile sprite into the matching
	/// slot. An unknown key returns early and leaves the slot as it was.
	/// </summary>
	private void SetCodi(M_Defines.M_ITEMPARTS parts, string key){
		ItemTable item = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<ItemTable>(key);
		if(item == null)
			return;

		UI2DSprite target = null;
		switch(parts) {
			case M_Defines.M_ITEMPARTS.Hair:
				target = dicParts[M_Defines.M_CHAR_PARTS.Hair];
			break;
			case M_Defines.M_ITEMPARTS.Top:
				target = dicParts[M_Defines.M_CHAR_PARTS.Top];
				// For character "1" the bag sprite depends on the top: top b1_top_1 pairs with
				// b1_acc_1, and any other top pairs with b1_acc_2. This branch runs only when a
				// bag sprite is already showing, which covers the case where the bag was applied
				// before the top.
				if(characterkey == "1" && dicParts[M_Defines.M_CHAR_PARTS.Acc2].sprite2D != null) {
					if(item.storyitemfile.Equals("b1_top_1"))
						dicParts[M_Defines.M_CHAR_PARTS.Acc2].sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, "b1_acc_1");
					else
						dicParts[M_Defines.M_CHAR_PARTS.Acc2].sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, "b1_acc_2");
					dicParts[M_Defines.M_CHAR_PARTS.Acc2].MakePixelPerfect();
				}
				break;
			case M_Defines.M_ITEMPARTS.Set:
				target = dicParts[M_Defines.M_CHAR_PARTS.Body];
			isSet = true;
			break;
			case M_Defines.M_ITEMPARTS.Bag:
				target = dicParts[M_Defines.M_CHAR_PARTS.Acc2];
				// Mirrors the Top case. It reads the name of the top sprite currently assigned and
				// overwrites the item's storyitemfile, so the load below picks the matching
				// variant whichever order the dictionary yields Top and Bag.
				if(characterkey == "1") {
					if(dicParts[M_Defines.M_CHAR_PARTS.Top].sprite2D.name.Equals("b1_top_1")) {
						item.storyitemfile = "b1_acc_1";
					} else {
						item.storyitemfile = "b1_acc_2";
					}
				}
			break;
		}
		if(target != null) {
			target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, item.storyitemfile);
			target.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Builds the base outfit from the GameObject's name. For example, a name of "b2" loads
	/// b2_hair_1, b2_top_1 and b2_bottom_1. HairBack, Acc2, Body and Arm are emptied so that
	/// nothing from an earlier outfit remains.
	/// </summary>
	public void SetDefaultCodi() {
		UI2DSprite target = dicParts[M_Defines.M_CHAR_PARTS.Hair];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name+"_hair_1");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.Top];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name+"_top_1");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.Bottom];
		target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, name+"_bottom_1");
		target.MakePixelPerfect();
		target = dicParts[M_Defines.M_CHAR_PARTS.HairBack];
		target.sprite2D = null;
		target = dicParts[M_Defines.M_CHAR_PARTS.Acc2];
		target.sprite2D = null;
		// Character key "2" starts with a fixed accessory; every other key starts with no Acc
		// sprite.
		if(data.key == "2") {
			target = dicParts[M_Defines.M_CHAR_PARTS.Acc];
			target.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_CODI, "b2_acc_1");
		} else {
			target = dicParts[M_Defines.M_CHAR_PARTS.Acc];
			target.sprite2D = null;
		}
		target = dicParts[M_Defines.M_CHAR_PARTS.Body];
		target.sprite2D = null;
		target = dicParts[M_Defines.M_CHAR_PARTS.Arm];
		target.sprite2D = null;
	}
}
