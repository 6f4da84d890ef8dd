/*
 * 3D character built from one fixed model prefab plus a shadow prefab, where the path given to
 * RequestLoad names the texture instead. Loading counts as finished only when the texture, shadow
 * and model requests are all open.
 */
using UnityEngine;

public class Chara3DZako : Chara3D {

  private SystemIO.UniqueID m_texLoadID;
  private SystemIO.UniqueID m_shadowLoadID;

  private GameObject m_shadowObj;
  public Chara3DZako () : base() {}

  public override void destroy() {
    base.destroy ();
    Object.Destroy (m_shadowObj);
  }

  public override void LoadEnd() {
    base.LoadEnd ();
    //マテリアルからテクスチャの継承物を受け取る
    obj.renderer.material = new Material(obj.renderer.material);
    SystemManager sys = SystemManager.Instance;
    obj.renderer.material.mainTexture = sys.GetIO().GetTexture(m_texLoadID);
    obj.renderer.sharedMaterial.color = color;

    Object prefab = SystemManager.Instance.GetIO().GetPrefab (m_shadowLoadID);
    if (prefab != null) {
      m_shadowObj = Instantiate (prefab) as GameObject;
      m_shadowObj.transform.parent = gameObject.transform;
      // The shadow is offset against this object's local x, so at x 10 it sits at -2, and it is
      // shifted by -0.25 in z.
      m_shadowObj.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x * -0.2f, 0.0f, -0.25f);
      m_shadowObj.transform.localRotation = Quaternion.identity;
      m_shadowObj.transform.localScale = Vector3.one;
      Common.Utility.setLayerChild (m_shadowObj, gameObject.layer);
    }
  }

  public override bool IsLoadEnd() {
    if (SystemManager.Instance.GetIO().GetRequestPhase (m_texLoadID) != SystemIO.ERequestPhase.OPEN) {
      return false;
    }
    if (SystemManager.Instance.GetIO().GetRequestPhase (m_shadowLoadID) != SystemIO.ERequestPhase.OPEN) {
      return false;
    }
    return base.IsLoadEnd ();
  }

  public override void RequestLoad(string path) {
    SystemManager sys = SystemManager.Instance;
    m_texLoadID	= sys.GetIO().RequestLoad( path, EResourceDataType.TEXTURE, EResourceLocation.ASSET_LIST);
    m_shadowLoadID = sys.GetIO().RequestLoad( "3DChara/shadow/shadow", EResourceDataType.PREFAB, EResourceLocation.ASSET_LIST);//強制的に登場演出時に読む
    //ゾンビさんはこっち
    base.RequestLoad ("3DChara/zako_plane/zako_plane");
  }

  /// <summary>
  /// Before loading ends, the color is only stored; LoadEnd then applies it to the cloned material.
  /// </summary>
  public override void SetColor(Color color) {
    if (null != obj) {
      obj.renderer.sharedMaterial.color = color;
      this.color = color;
    } else {
      this.color = color;
    }
  }
}
