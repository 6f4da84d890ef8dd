/*
 * Shows a character as an NGUI UITexture on this game object. awake finds or adds the texture,
 * applies the stored depth and, when found, the vertex-alpha shader. start puts in a resident
 * loading texture if none is set yet. RequestLoad queues a texture load through the system IO and
 * keeps its ID in loadID, which LoadEnd later uses to swap in the loaded texture.
 */
using UnityEngine;

public class Chara2D : CharaBase {

  private UITexture m_texture;
  private int m_depth;
  public UITexture texture {
    get{ return m_texture; }
  }
  public int depth {
    get{ return m_depth; }
    set{
      // The value is always kept in m_depth, so a depth set before awake creates the texture is
      // still applied there.
      if (m_texture) {
        m_texture.depth = value;
      }
      m_depth = value;
    }
  }


  public Chara2D () : base() {}

  //******************************************
  public override void awake() {
    m_texture = gameObject.GetComponent<UITexture>();
    if (m_texture == null) {
      m_texture = gameObject.AddComponent<UITexture>();
    }
    m_texture.depth = m_depth;
    var shader = Shader.Find("Custom/GUI vertexAlpha");
    if( shader != null ) {
      m_texture.shader = shader;
    } else if( Debug.isDebugBuild ) {
      Debug.Log ("Chara2D shader is null");
    }
    base.awake ();
  }


  public override void start() {
    SystemManager sys = SystemManager.Instance;
    // テクスチャが未設定なら仮のテクスチャを設定する
    if(m_texture != null && m_texture.mainTexture == null) {
      m_texture.mainTexture
        = sys.GetIO().GetTextureInstantiate( sys.GetResidentDataID( (int)SystemTask.EResidentDataID.CHARA_2D_LOADING ) ); // uvchecker
    }
    base.start ();
  }


  public override void update() {
    base.update ();
  }

  public override void LoadEnd() {
    // Uses the loadID that RequestLoad stored to get an instance of the loaded texture.
    m_texture.mainTexture
      = SystemManager.Instance.GetIO().GetTextureInstantiate( loadID );
  }

  public override void RequestLoad(string path) {
    SystemManager sys = SystemManager.Instance;
    loadID
      = sys.GetIO().RequestLoad (path, EResourceDataType.TEXTURE
                                 , EResourceLocation.ASSET_LIST);
    base.RequestLoad (path);
  }


  public override void ReleaseData() {
    base.ReleaseData ();
  }


  /// <summary>
  /// テクスチャ変更時の変更を効かせる
  /// </summary>
  public void MarkAsChanged() {
    if (m_texture != null) {
      m_texture.MarkAsChanged ();
    }
  }
}
