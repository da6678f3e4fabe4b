/*
 * Shows a texture as a runtime-built sprite that slides in from the left and stops centred. It
 * waits for a click, slides out to the right and then destroys itself. SetPath or SetTexture
 * builds a material, an atlas and a sprite at runtime and starts the slide. FixedUpdate advances a
 * state machine from PRE through IN, STOP and OUT to DELETE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialSlideImage : MonoBehaviour
{
    enum SLIDE_STATE
    {
        PRE,
        IN,
        STOP,
        OUT,
        DELETE
    }
    Texture2D m_Tex;
    UIAtlas m_Atlas;
    GameObject m_Image;
    GameObject m_AtlasObj;

    SLIDE_STATE m_State;
    /// <summary>
    /// Local units moved per fixed step. With a root width of 960, the image starts at -960 and
    /// reaches 0 in 14 steps, the last one clamped to 0.
    /// </summary>
    readonly float SLIDE_SPD = 70;
  

    // Use this for initialization
    void Start()
    {
        // Start resets the state to PRE. SetTexture only starts the slide if it runs after Start.
        m_State = SLIDE_STATE.PRE;
    }

    void FixedUpdate()
    {
        switch (m_State)
        {
            case SLIDE_STATE.IN:
                // A position already at 0 or beyond does not move and does not switch to STOP.
                if (m_Image.transform.localPosition.x < 0)
                {
                    float x = m_Image.transform.localPosition.x;
                    x += SLIDE_SPD;
                    m_Image.transform.localPosition = new Vector3(x, m_Image.transform.localPosition.y);
                    if (0 <= m_Image.transform.localPosition.x)
                    {
                        m_Image.transform.localPosition = new Vector3(0, m_Image.transform.localPosition.y);
                        m_State = SLIDE_STATE.STOP;
                    }
                }
                break;
            case SLIDE_STATE.OUT:
                {
                    float x = m_Image.transform.localPosition.x;
                    x += SLIDE_SPD;
                    m_Image.transform.localPosition = new Vector3(x, m_Image.transform.localPosition.y);
                    // The image leaves once it is more than one root width to the right of its
                    // resting position at 0.
                    if (GameSystemBase.UIRootWidth < m_Image.transform.localPosition.x)
                    {
                        m_State = SLIDE_STATE.DELETE;
                    }
                }
                break;
            default:
                break;
        }

        // This is checked after the switch, so a DELETE set during this step destroys everything
        // in the same step.
        if (m_State == SLIDE_STATE.DELETE)
        {
            Destroy(m_Image);
            Destroy(m_AtlasObj);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. The WWW yield waits for the download before the texture is
    /// used.
    /// </summary>
    public IEnumerator SetPath(string path)
    {
        WWW www = CommonApi.LoadWWWResource(path);
        yield return www;
        SetTexture(www.texture);
    }

    public void SetTexture(Texture2D inTex)
    {
        m_Tex = inTex;
        CreateSprite();
        SetInitPos();
    }

    // スプライトの作成
    private void CreateSprite()
    {
        // マテリアルの作成
        Material NewMat = null;

        Shader shader = Shader.Find("Unlit/Transparent Colored");
        NewMat = new Material(shader);
        NewMat.mainTexture = m_Tex;

        // アトラスに使用するスプライトの作成
        UIAtlas.Sprite NewSprite = new UIAtlas.Sprite();
        NewSprite.name = "tutorial_sprite";
        // With TexCoords coordinates, these 0 to 1 bounds take in the whole texture.
        NewSprite.outer.xMin = 0.0f;
        NewSprite.outer.xMax = 1.0f;
        NewSprite.outer.yMin = 0.0f;
        NewSprite.outer.yMax = 1.0f;

        // アトラスに登録するリストを作成、スプライトを登録
        List<UIAtlas.Sprite> SpList = new List<UIAtlas.Sprite>();
        SpList.Add(NewSprite);

        // 作成したスプライトとマテリアルを元にUIAtlasを作成
        m_AtlasObj = new GameObject();
        UIAtlas NewAtlas = m_AtlasObj.AddComponent<UIAtlas>();
        NewAtlas.name = "TutorialAtlas";
        NewAtlas.spriteMaterial = NewMat;
        NewAtlas.coordinates = UIAtlas.Coordinates.TexCoords;
        NewAtlas.spriteList = SpList;

        // UISprite コンポーネントをアタッチし既存のUIの子にする
        m_Image = new GameObject();
        m_Image.layer = AvabelLayerMask.inst.UI;
        m_Image.transform.parent = this.transform;
        UISprite NewWindow = m_Image.AddComponent<UISprite>();
        NewWindow.atlas = NewAtlas;
        NewWindow.spriteName = "tutorial_sprite";
        // ウィンドウのサイズを変更
        NewWindow.transform.localScale = new Vector3(m_Tex.width, m_Tex.height, 1);
        // The collider spans the whole UI root, so a click anywhere reaches OnClick. This requires
        // a BoxCollider on this object.
        gameObject.GetComponent<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1);
    }

    void SetInitPos()
    {
        // Starts one full root width off to the left.
        m_Image.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth, m_Image.transform.localPosition.y);
        m_State = SLIDE_STATE.IN;
    }

    /// <summary>
    /// Clicks are only accepted in STOP, so clicks during the slide-in are ignored.
    /// </summary>
    private void OnClick()
    {
        if (m_State == SLIDE_STATE.STOP)
        {
            m_State = SLIDE_STATE.OUT;
        }
    }
}
