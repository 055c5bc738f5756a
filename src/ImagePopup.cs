/*
 * Shows one gallery entry full-screen and offers actions on it: make it the app background, fade
 * the UI, or replay its linked story. StartLayer runs Init, which looks up the containers, sprite
 * and caption label, so Init must run before any Setup overload. Setup(key) loads the gallery row
 * and passes its type to Setup(ImageType), which loads the sprite from that type's asset bundle
 * and then calls Setup() to size it and fill the caption. The loaded row stays in data for the
 * click handlers.
 */
using System;
using UnityEngine;

public class ImagePopup : BCLayer, M_Defines.IPopupUI
{
		private GameObject goIllust;
		private GameObject goBase;
		private UI2DSprite uiMainImg;
		private UILabel uiComment;
		private ImageType type;
		public event EventHandler<EventArgs> OnClose;
		/// <summary>
		/// Gallery row for the shown image, set only by Setup(string) and read by Setup and the
		/// set-background, hide and history handlers.
		/// </summary>
		private GalleryTable data;

		private void Start()
		{
		}
		private void Update()
		{
		}

		public override void StartLayer()
		{
				Init();

				this.gameObject.SetActive(true);
		}

		public override void EndLayer()
		{
				this.gameObject.SetActive(false);

				base.EndLayer();
		}

		public void Init()
		{
				goBase = M_Defines.M_Function.FindChildObject(this.gameObject, "BaseContainer");
				goIllust = M_Defines.M_Function.FindChildObject(this.gameObject, "IllustContainer");
				uiMainImg = M_Defines.M_Function.FindChildComponent<UI2DSprite>(this.gameObject, "2DSprite_main");
				// The caption label sits under the illust container, so hiding goIllust also hides
				// the caption.
				uiComment = M_Defines.M_Function.FindChildComponent<UILabel>(goIllust, "Sprite", "Label_desc");
		}
		public void Setup()
		{
            if(data == null) {
                return;
            }
				// Background images are forced to 720 by 1280, while illusts and minicuts take
				// their sprite's native pixel size, so this must run after sprite2D is assigned.
				if(data.imgType == ImageType.Background) {
						uiMainImg.width = 720;
						uiMainImg.height = 1280;
				}
				else {
						uiMainImg.MakePixelPerfect();
				}
				uiComment.text = data.Script;
		}
		public void Setup(string key)
		{
				data = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<GalleryTable>(key);

				Setup(data.imgType);
		}
		/// <summary>
		/// Reads data.imgfile, so data must already hold the row for this image. Only Illust shows
		/// the caption container.
		/// </summary>
		public void Setup(ImageType t)
		{
				type = t;
				goBase.SetActive(true);
				switch(type) {
						case ImageType.Illust:
								goIllust.SetActive(true);
								uiMainImg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>( M_Defines.Common.ASSETBUNDLE_ILLUST , data.imgfile);
								break;
						case ImageType.Minicut:
								goIllust.SetActive(false);
								uiMainImg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>( M_Defines.Common.ASSETBUNDLE_MINICUT , data.imgfile);
								break;
						case ImageType.Background:
								goIllust.SetActive(false);
								uiMainImg.sprite2D = M_Defines.MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>( M_Defines.Common.ASSETBUNDLE_BASEBG , data.imgfile);
								break;
				}
				Setup();
		}

		#region DoOnClick Event

		public override void DoOnClickClose()
		{
				EndLayer();
        }
		public void DoOnClickSetBg()
		{                
            Texture2D texture = new Texture2D( Screen.width , Screen.height , TextureFormat.ARGB32 , false );
            texture.SetPixels(uiMainImg.sprite2D.texture .width,uiMainImg.sprite2D.texture.height, 0, 0, uiMainImg.sprite2D.texture.GetPixels( ));
            texture.Apply();
            Destroy(texture);
            // Stores the PNG bytes of the displayed sprite's whole source texture as the
            // background file.
            M_Defines.MonoSingleton<DataManager>.Instance.SaveBackgroundFile(uiMainImg.sprite2D.texture .EncodeToPNG());
            // The SetBaseBg and SetBg calls take opposite flags: non-background images pass true
            // then false, background images false then true.
            if (data.imgType != ImageType.Background)
            {
                M_Defines.MonoSingleton<AppManager>.Instance.SetBaseBg(true);
                M_Defines.MonoSingleton<AppManager>.Instance.SetBg(data.imgfile, false);
            }
            else
            {
                M_Defines.MonoSingleton<AppManager>.Instance.SetBaseBg(false );
                M_Defines.MonoSingleton<AppManager>.Instance.SetBg (data.imgfile , true);
            }
            M_Defines.MonoSingleton<AppManager>.Instance.ShowGameItem( M_Defines.Common.GOBJ_TOAST_TEXT_POPUP, M_Defines.M_CAMERA.POPUP).GetComponent<ToastPopupScript >().Setup("배경화면 등록이 완료 되었습니다.");


        }
		public void DoOnClickUIHide()
		{
				// Toggles on the base container's current alpha: any alpha above zero fades to 0
				// over 0.5 seconds, and zero fades back to 1. The illust container follows only
				// for Illust images, since it is inactive for the other types.
				if( goBase.GetComponent<UIWidget>().alpha > 0f)
				{
						M_Defines.M_Function.DefaultTweenAlpha(goBase, goBase.GetComponent<UIWidget>().alpha, 0f, 0.5f, 0f,UITweener.Style.Once);
						if(data.imgType == ImageType.Illust) {
								M_Defines.M_Function.DefaultTweenAlpha(goIllust, goIllust.GetComponent<UIWidget>().alpha, 0f, 0.5f, 0f , UITweener.Style.Once);
						}
				}
				else
				{
						M_Defines.M_Function.DefaultTweenAlpha(goBase, goBase.GetComponent<UIWidget>().alpha, 1f, 0.5f, 0f,UITweener.Style.Once);
						if(data.imgType == ImageType.Illust) {
								M_Defines.M_Function.DefaultTweenAlpha(goIllust, goIllust.GetComponent<UIWidget>().alpha, 1f, 0.5f, 0f,UITweener.Style.Once);
						}
				}
		}
		public void DoOnClickHistory()
		{
				if(string.IsNullOrEmpty(data.StoryTable)) {
						return;
				}

				MainStoryTable mst = M_Defines.MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(data.StoryTable);

				// Replay mode, the story's extra key and value, and a story index reset to 0 are
				// set before ShowStory, so the replay starts from the story's first step.
				M_Defines.MonoSingleton<AppManager>.Instance.isReplay = true;
				M_Defines.MonoSingleton<AppManager>.Instance.AddData(mst.otherkey , mst.othervalue);
				M_Defines.MonoSingleton<DataManager>.Instance.SetStoryIndex( data.StoryTable, 0);
				M_Defines.MonoSingleton<AppManager>.Instance.ShowStory( data.StoryTable);

				// Closing is delayed 0.5 seconds through Invoke, which finds the method by its
				// name string, so renaming DoOnClickClose breaks this call.
				Invoke("DoOnClickClose" , 0.5f);
		}
		#endregion
}
