using UnityEngine;

/// <summary>
/// Corners of the probe grid and the step between probes along each axis.
/// </summary>
public class LightProbesPointParam : MonoBehaviour {
	public Vector3 start_pos = new Vector3(0.0f,0.0f,2.0f);
	public Vector3 end_pos = new Vector3(-100.0f,4.0f,-2.0f);
	public float m_x_interval = 2.0f;
	public float m_y_interval = 4.0f;
	public float m_z_interval = 3.0f;
// Use this for initialization
void Start () {
}

// Update is called once per frame
void Update () {
}
}
