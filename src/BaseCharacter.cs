/*
 * Builds a character from 2D sprite parts. Init stores the body, face and face_temp sprites in
 * dicParts. Setup(key) loads the character's table data and stage positions, then applies the
 * default body sprite and first face. SetEmotion swaps the face by copying the old sprite into the
 * temp layer and fading it out while the new one fades in; it does the same for eyebrows when
 * those parts are registered. Move snaps or tweens the object between the left, center and right
 * positions from pos. SetCaptureTexture renders a camera into a texture shown on a child.
 */
using UnityEngine;
using M_Defines;
using System.Collections.Generic;
using System;

public class BaseCharacter : MCharacter
{

    public CharacterTable data;

    /// <summary>
    /// Guards Init so the parts are added to dicParts once; Dictionary.Add throws on a duplicate
    /// key, so a second Init would fail.
    /// </summary>
    protected bool isInit = false;

    public CharacterPostion pos;

    /// <summary>
    /// Init fills only Face, FaceTemp and Body. If Eyebrow is ever added, EyebrowTemp must be added
    /// too, because SetEmotion reads it with the indexer.
    /// </summary>
    protected Dictionary<M_Defines.M_CHAR_PARTS, UI2DSprite> dicParts = new Dictionary<M_CHAR_PARTS, UI2DSprite>();

    public bool isForceActive;

    /// <summary>
    /// Setup(key) may call this before Unity does; isInit then turns Unity's own call into a no-op.
    /// </summary>
    protected void Awake()
    {

        if (isInit) return;

        Init();

        isInit = true;
    }

    /// <summary>
    /// Looks up the child "body", then its children "face" and "face_temp", and uses body's own
    /// UI2DSprite as the Body part.
    /// </summary>
    public override void Init()
    {
        GameObject _Go;
        UI2DSprite _sprite;
        _Go = M_Function.FindChildObject(gameObject, "body");
        
        _sprite = M_Function.FindChildComponent<UI2DSprite>(_Go, "face");
        dicParts.Add(M_CHAR_PARTS.Face, _sprite);
        
        _sprite = M_Function.FindChildComponent<UI2DSprite>(_Go, "face_temp");
        dicParts.Add(M_CHAR_PARTS.FaceTemp, _sprite);

        _sprite = _Go.GetComponent<UI2DSprite>();
        dicParts.Add(M_CHAR_PARTS.Body, _sprite);
    }

    public override void Setup()
    {
        
    }

    /// <summary>
    /// Order matters here. The parts must exist before the sprites are set, and pos.Setup runs
    /// before Move reads pos. The parameterless Setup is called last, after data, pos, body and
    /// face are in place.
    /// </summary>
    public override void Setup(string key)
    {

        if (!isInit)
        {
            Awake();
        }
        
        characterkey = key;

        data = MonoSingleton<DataManager>.Instance.GetCharacterInfo(characterkey);
        pos = MonoSingleton<DataManager>.Instance.GetCharacterPos(characterkey);
        pos.Setup();
        SetDefaultCodi();

        DefaultEmotion();

        Setup();
    }

    public virtual void ReSet()
    {
        Setup();
    }

    public string Getkey()
    {
        return characterkey;
    }
    #region equip sprite

    public void SetDefaultCodi()
    {
        UI2DSprite _sprite;
        _sprite = dicParts[M_CHAR_PARTS.Body];
        // The sprite name comes from the GameObject name, not characterkey; an object named "hero"
        // loads "hero_body_1".
        _sprite.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_CODI, name + "_body_1");
        _sprite.MakePixelPerfect();
    }
    #endregion equip sprite


    /// <summary>
    /// 기본 이모션 세팅
    /// </summary>
    public void DefaultEmotion()
    {
        SetEmotion("0");
    }

    /// <summary>
    /// Keys are zero-based numbers and are shifted by one to form the sprite name: "0" gives
    /// name_face_1 and "2" gives name_face_3. Empty or non-numeric keys are ignored.
    /// </summary>
    public override void SetEmotion(string key)
    {
        if (string.IsNullOrEmpty(key)) return;
        int _n = 0;
        if (!int.TryParse(key, out _n))
        {
            return;
        }
        _n += 1;

        key = _n.ToString();
        // "0" only results from key "-1", so "-1" and "0" show the same face.
        if (key == "0") key = "1";
        facekey = name + "_face_" + key;

        UI2DSprite _sprite;
        UI2DSprite _spritetemp;
        bool _bAct = true;
        _sprite = dicParts[M_CHAR_PARTS.Face];
        _spritetemp = dicParts[M_CHAR_PARTS.FaceTemp];
        // If the face already shows the wanted sprite, the method returns with no reload or tween.
        // The check compares facekey with the loaded sprite's name. Otherwise the old sprite goes
        // to the temp layer at full white and fades from 1 to 0. On the first call there is no
        // sprite yet, so _bAct is false and the new face appears without a fade.
        if (_sprite.sprite2D != null)
        {
            if (facekey.Equals(_sprite.sprite2D.name))
            {
                return;
            }
            else if (_spritetemp != null)
            {
                _spritetemp.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_FACE, _sprite.sprite2D.name);
                _spritetemp.MakePixelPerfect();
                _spritetemp.color = Color.white;
                M_Function.DefaultTweenAlpha(_spritetemp.gameObject, 1, 0, 0.1f, 0.33f, UITweener.Style.Once);
            }
        }
        else _bAct = false;

        _sprite.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_FACE, facekey);
        _sprite.MakePixelPerfect();
        if (_bAct) M_Function.DefaultTweenAlpha(_sprite.gameObject, 0, 1, 0.33f, 0, UITweener.Style.Once);

        // The eyebrow key follows the face key, so "hero_face_3" becomes "hero_eyebrow_3". Unlike
        // the face, there is no early return when the name is unchanged.
        if (dicParts.ContainsKey(M_CHAR_PARTS.Eyebrow))
        {
            string _eyebrowkey = facekey.Replace("_face_", "_eyebrow_");

            _sprite = dicParts[M_CHAR_PARTS.Eyebrow];
            _spritetemp = dicParts[M_CHAR_PARTS.EyebrowTemp];

            if (_sprite.sprite2D != null)
            {

                if (_spritetemp != null)
                {
                    _spritetemp.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_FACE, _sprite.sprite2D.name);
                    _spritetemp.MakePixelPerfect();
                    _spritetemp.color = Color.white;
                    M_Function.DefaultTweenAlpha(_spritetemp.gameObject, 1, 0, 0.35f, 0, UITweener.Style.Once);
                }
            }
            else _bAct = false;

            _sprite.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(M_Defines.Common.ASSETBUNDLE_FACE, _eyebrowkey);
            _sprite.MakePixelPerfect();
            if (_bAct) M_Function.DefaultTweenAlpha(_sprite.gameObject, 0, 1, 0.35f, 0, UITweener.Style.Once);
        }

    }

    public virtual void SetStoryAcc()
    {
        
    }

    public virtual void SetStoryRemoveAcc()
    {

    }

    public void UpdateData()
    {
        Setup();
    }

    /// <summary>
    /// Plain directions set localPosition directly. _IN and _OUT tween over 0.5 between a side
    /// position and a point 400 units beyond it. CENTER_IN snaps to center and scales from 0.8 to
    /// 1. Any other value does nothing.
    /// </summary>
    public void Move(M_STORY_CHAR_DIR dir)
    {
        switch (dir)
        {
            case M_STORY_CHAR_DIR.LEFT:                 transform.localPosition = pos.LeftPos;  break;
            case M_STORY_CHAR_DIR.LEFT_IN:              M_Function.DefaultTweenPosition(gameObject, pos.LeftPos + new Vector3(-400, 0, 0), pos.LeftPos, 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.LEFT_OUT:             M_Function.DefaultTweenPosition(gameObject, pos.LeftPos, pos.LeftPos + new Vector3(-400, 0, 0), 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.LEFT_TO_RIGHT_OUT:    M_Function.DefaultTweenPosition(gameObject, pos.LeftPos, pos.RightPos + new Vector3(400, 0, 0), 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.CENTER:               transform.localPosition = pos.CenterPos; break;
            case M_STORY_CHAR_DIR.CENTER_IN:            transform.localPosition = pos.CenterPos; M_Function.DefaultTweenScale(gameObject, new Vector3(0.8f, 0.8f, 0), Vector3.one, 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.CENTER_TO_LEFT:       M_Function.DefaultTweenPosition(gameObject, pos.CenterPos, pos.LeftPos, 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.CENTER_TO_RIGHT:      M_Function.DefaultTweenPosition(gameObject, pos.CenterPos, pos.RightPos, 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.RIGHT:                transform.localPosition = pos.RightPos; break;
            case M_STORY_CHAR_DIR.RIGHT_IN:             M_Function.DefaultTweenPosition(gameObject, pos.RightPos + new Vector3(400, 0, 0), pos.RightPos, 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.RIGHT_OUT:            M_Function.DefaultTweenPosition(gameObject, pos.RightPos, pos.RightPos + new Vector3(400, 0, 0), 0.5f, 0, UITweener.Style.Once); break;
            case M_STORY_CHAR_DIR.RIGHT_TO_LEFT_OUT:    M_Function.DefaultTweenPosition(gameObject, pos.RightPos, pos.LeftPos + new Vector3(-400, 0, 0), 0.5f, 0, UITweener.Style.Once); break;
        }
    }

    /// <summary>
    /// Returns if there is no child "Texture". Otherwise it renders the scene object named "Camera"
    /// at this object's UIPanel window size and shows the result on that child. The camera is left
    /// enabled, and each call allocates a new Texture2D.
    /// </summary>
    public void SetCaptureTexture()
    {
        UITexture _captureTexture = M_Function.FindChildComponent<UITexture>(gameObject, "Texture");
        if (_captureTexture == null) return;
        var _cam = GameObject.Find("Camera").GetComponent<Camera>();
        UIPanel _box = gameObject.GetComponent<UIPanel>();
        int _width = (int)this.gameObject.GetComponent<UIPanel>().GetWindowSize().x;
        int _height = (int)this.gameObject.GetComponent<UIPanel>().GetWindowSize().y;
        Texture2D _texture = new Texture2D(_width, _height, TextureFormat.ARGB32, false);
        // The orthographic size is the panel height divided by 1280, so a height of 640 gives 0.5.
        setCaremaSize(_cam, _height);
        _cam.enabled = true; // JUST IN CASE 
        RenderTexture rt = new RenderTexture(_width, _height, 24);
        _cam.targetTexture = rt;
        _cam.Render();
        // ReadPixels copies from the active RenderTexture, so rt is made active first. Clearing
        // targetTexture sends the camera back to the screen, and Apply uploads the read pixels.
        RenderTexture.active = rt;
        _texture.ReadPixels(new Rect(0, 0, _width, _height), 0, 0);
        _cam.targetTexture = null;
        RenderTexture.active = null; // JUST IN CASE 
        Destroy(rt);
        _texture.Apply();
        _captureTexture.mainTexture = _texture;
        _captureTexture.MakePixelPerfect();
        _captureTexture.gameObject.SetActive(true);
    }

    void setCaremaSize(Camera cam, float boxYsize)
    {
        float _height = 1280;
        cam.orthographicSize = boxYsize / _height;
    }
}
