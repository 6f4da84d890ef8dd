/*
 * Character drawn from a prefab: RequestLoad asks for the prefab, and LoadEnd instantiates it as a
 * child with identity local transform and this object's layer. Destroy removes that instance. The
 * color is only stored here, for subclasses to apply.
 */
using UnityEngine;

public class Chara3D : CharaBase {

  //*****************************
  private GameObject m_obj;
  public GameObject obj {
    get{ return m_obj; }
  }

  private Color m_color = Color.white;
  public Color color {
    get{ return m_color; }
    set{ m_color = value; }
  }

  public Chara3D () : base() {}
  //*****************************
  public override void awake() {
    base.awake();
  }

  public override void start() {
    base.start ();
  }


  public override void update() {
    base.update ();
  }

  public override void destroy() {
    base.destroy ();
    Object.Destroy (m_obj);
  }


  public override void LoadEnd() {
    Object prefab = SystemManager.Instance.GetIO().GetPrefab (loadID);
    // A prefab that is missing leaves obj null, so code reading obj must check it.
    if( prefab != null ) {
      m_obj = Instantiate (prefab) as GameObject;
      m_obj.transform.parent = gameObject.transform;
      m_obj.transform.localPosition = Vector3.zero;
      m_obj.transform.localRotation = Quaternion.identity;
      m_obj.transform.localScale = Vector3.one;
      Common.Utility.setLayerChild (m_obj, gameObject.layer);
    }
  }

  public override void RequestLoad(string path) {
    SystemManager sys = SystemManager.Instance;
    loadID
    = sys.GetIO().RequestLoad (path, EResourceDataType.PREFAB
                             , EResourceLocation.ASSET_LIST);
    base.RequestLoad (path);
  }


}
