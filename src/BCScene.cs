using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Root script of a scene. The scene keeps the layers (apps, popups, stories) opened on it in a
/// list sorted by sortNum; the last active one is the top. Wait layers are queued and shown one at
/// a time, the lowest sortNum first, once no other wait layer or popup is showing. The back key
/// closes the top layer, or ends the scene when no layer is open.
/// </summary>
public class BCScene : MonoBehaviour
{
	// -------------------------------------------------------------
	// Layers

	/// <summary>
	/// Layers added to this scene, sorted by sortNum; equal numbers keep their adding order.
	/// </summary>
	private List<BCLayer> listLayer = new List<BCLayer>();

	/// <summary>
	/// Layers waiting to be shown.
	/// </summary>
	private List<BCLayer> listWaitLayer = new List<BCLayer>();

	/// <summary>
	/// The wait layer shown last; the next one waits until it closes.
	/// </summary>
	private BCLayer curWaitLayer;

	private Coroutine coWaitLayer;

	// -----------------------------------
	//	レイヤー追加

	/// <summary>
	/// Adds the layer on top of the ones with the same or lower sortNum and starts it. A layer
	/// already in the list is left as it is.
	/// </summary>
	public void AddLayer(BCLayer layer)
	{
		if (layer == null || listLayer.Contains(layer))
			return;

		listWaitLayer.Remove(layer);

		listLayer.Add(layer);
		SortLayer();
		layer.parentScene = this;
		layer.StartLayer();
	}

	/// <summary>
	/// Queues the layer. It is shown on a later frame, so the caller can still set it up and set
	/// its sortNum first.
	/// </summary>
	public void AddWaitLayer(BCLayer layer)
	{
		if (layer == null)
			return;

		if (!listWaitLayer.Contains(layer))
		{
			listWaitLayer.Add(layer);
		}

		if (coWaitLayer == null && gameObject.activeInHierarchy)
		{
			coWaitLayer = StartCoroutine(ShowWaitLayer());
		}
	}

	// -----------------------------------
	//	レイヤー削除

	public void RemoveLayer(BCLayer layer)
	{
		if (layer == null)
			return;

		listLayer.Remove(layer);
		listWaitLayer.Remove(layer);

		if (curWaitLayer == layer)
		{
			curWaitLayer = null;
		}
	}

	/// <summary>
	/// Forgets every layer and every queued layer; the layers themselves are left as they are.
	/// </summary>
	public void RemoveLayerAll()
	{
		for (int i = 0; i < listLayer.Count; i++)
		{
			if (listLayer[i] != null && listLayer[i].parentScene == this)
			{
				listLayer[i].parentScene = null;
			}
		}
		listLayer.Clear();
		listWaitLayer.Clear();
		curWaitLayer = null;

		if (coWaitLayer != null)
		{
			StopCoroutine(coWaitLayer);
			coWaitLayer = null;
		}
	}

	// -----------------------------------
	//	状態

	/// <summary>
	/// True while the layer is in this scene and its object is shown.
	/// </summary>
	public bool IsActiveLayer(BCLayer layer)
	{
		if (layer == null)
			return false;

		return listLayer.Contains(layer) && layer.gameObject.activeSelf;
	}

	/// <summary>
	/// True while wait layers are queued or the last one shown is still open.
	/// </summary>
	public bool isWaitLayer()
	{
		listWaitLayer.RemoveAll(item => item == null);
		return listWaitLayer.Count > 0 || IsActiveLayer(curWaitLayer);
	}

	// -----------------------------------
	//	バックキー

	/// <summary>
	/// Closes the top open layer; a top layer with backKeyEnable off keeps the key. With no open
	/// layer the scene ends.
	/// </summary>
	public void BackPressed()
	{
		BCLayer top = GetTopLayer();
		if (top != null)
		{
			if (top.backKeyEnable)
			{
				top.DoOnClickClose();
			}
			return;
		}

		EndScene();
	}

	// -----------------------------------
	//	シーン開始・終了

	/// <summary>
	/// Receives the data passed with BCSceneManager.Action after the scene has loaded.
	/// </summary>
	public virtual void StartWithData(Dictionary<string, object> datas)
	{
	}

	/// <summary>
	/// Back key with no open layer: goes back to the previous scene.
	/// </summary>
	public virtual void EndScene()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
	}

	// -------------------------------------------------------------
	// Private

	private void SortLayer()
	{
		// A stable sort, so layers with the same sortNum stay in the order they were added.
		List<BCLayer> sorted = new List<BCLayer>(listLayer);
		listLayer.Clear();
		int count = sorted.Count;
		for (int i = 0; i < count; i++)
		{
			int insert = listLayer.Count;
			while (insert > 0 && BCLayer.Sorting(listLayer[insert - 1], sorted[i]) > 0)
			{
				insert--;
			}
			listLayer.Insert(insert, sorted[i]);
		}
	}

	private BCLayer GetTopLayer()
	{
		listLayer.RemoveAll(item => item == null);
		for (int i = listLayer.Count - 1; i >= 0; i--)
		{
			if (listLayer[i].gameObject.activeInHierarchy)
			{
				return listLayer[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True while a layer on the popup layer (10) other than the current wait layer is open.
	/// </summary>
	private bool IsActivePopupLayer()
	{
		for (int i = 0; i < listLayer.Count; i++)
		{
			BCLayer layer = listLayer[i];
			if (layer == null || layer == curWaitLayer)
				continue;

			if (layer.gameObject.layer == (int)M_Defines.M_LAYER.NGUI_Popup && layer.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	private IEnumerator ShowWaitLayer()
	{
		while (true)
		{
			yield return null;

			listWaitLayer.RemoveAll(item => item == null);
			if (listWaitLayer.Count == 0)
				break;

			if (IsActiveLayer(curWaitLayer) || IsActivePopupLayer())
				continue;

			// The lowest sortNum goes first; among equal numbers the one queued first.
			BCLayer next = listWaitLayer[0];
			for (int i = 1; i < listWaitLayer.Count; i++)
			{
				if (BCLayer.Sorting(listWaitLayer[i], next) < 0)
				{
					next = listWaitLayer[i];
				}
			}
			listWaitLayer.Remove(next);

			curWaitLayer = next;
			AddLayer(next);
		}
		coWaitLayer = null;
	}
}
