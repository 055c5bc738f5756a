using UnityEngine;
using M_Defines;

/// <summary>
/// One picture in the gallery app. Pictures the player has collected show their thumbnail and
/// open the image popup (a profile picture its boy's profile); the others stay locked.
/// </summary>
public class ImageItemScript : MonoBehaviour
{
    private UI2DSprite uiImg;
    private GameObject goLock;

    private GalleryTable data;
    private bool isOpen;

    void Awake()
    {
        uiImg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2DSprite_img");
        goLock = M_Function.FindChildObject(gameObject, "Sprite_lock");
    }

    public void Setup(string key)
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<GalleryTable>(key);
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Profile pictures are always shown; the others once collected.
        isOpen = data.imgType == ImageType.Profile || MonoSingleton<DataManager>.Instance.isGallery(data.key);

        goLock.SetActive(!isOpen);
        uiImg.gameObject.SetActive(isOpen);
        if (!isOpen)
            return;

        switch (data.imgType)
        {
            case ImageType.Illust:
                uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_ILLUST, data.imgfile);
                break;
            case ImageType.Minicut:
                uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_MINICUT, data.imgfile);
                break;
            case ImageType.Background:
                uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_BASEBG, data.imgfile);
                break;
            default:
                uiImg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(data.imgfile);
                break;
        }
    }

    public void DoOnClick()
    {
        if (data == null || !isOpen)
            return;

        // A profile picture opens its boy's profile, as his profile and chat rows do.
        if (data.imgType == ImageType.Profile)
        {
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_PROFILE_POPUP, M_CAMERA.POPUP).GetComponent<ProfilePopup>().Setup(uiImg.sprite2D, data.CharTarget);
            return;
        }

        GameObject popup = MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_IMAGE_POPUP, M_CAMERA.POPUP);
        popup.GetComponent<ImagePopup>().Setup(data.key);
    }
}
