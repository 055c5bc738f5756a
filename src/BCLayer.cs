/*
 * Base component for a layer owned by a parent scene. Closing it detaches it from that scene,
 * removes it from the app's popup list when it sits on the popup layer, and destroys its object
 * when the app manager reports its name as a loaded item. Layers order by ascending sortNum.
 */
using UnityEngine;
using System;

public abstract class BCLayer : MonoBehaviour {
	// -------------------------------------------------------------
	// Public

	public int groupId = 0;	//群ID
	public int sortNum = 0;	//重ね順
	public bool backKeyEnable = true;

	// -----------------------------------
	//	親シーン

	private BCScene _parentScene;
	public BCScene parentScene
	{
		set{
			_parentScene = value;
		}
		get{
			return _parentScene;
		}
	}

	// -----------------------------------
	//	開始処理

	public virtual void StartLayer()
	{
	}
	
	// -----------------------------------
	//	終了処理

	public virtual void EndLayer()
	{

		if( parentScene != null )
		{
			parentScene.RemoveLayer(this);
			// Cleared after removal, so a repeated EndLayer call skips the scene step.
			parentScene = null;
		}

		// Only objects on the popup layer are tracked in the popup list.
		if (gameObject.layer == (int)M_Defines.M_LAYER.NGUI_Popup) {
			M_Defines.MonoSingleton<AppManager>.Instance.listPopup.Remove(gameObject);
		}
		if (M_Defines.MonoSingleton<AppManager>.Instance.isLoadItem(gameObject.name)) {
			UnityEngine.Object.DestroyObject (gameObject); 
		}
	}
	// -----------------------------------
	//	クローズボタン処理

	public virtual void DoOnClickClose()
	{
		EndLayer();
	}

	// -----------------------------------
	//	ソート

	static public int Sorting( BCLayer x, BCLayer y )
	{
		// For example, sortNum 1 against 3 returns -1, so lower numbers sort first.
		if( x.sortNum < y.sortNum ) return( -1 );
		if( x.sortNum > y.sortNum ) return( 1 );
		return( 0 );
	}
}
