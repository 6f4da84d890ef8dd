// Stands in for NGUI 2.x UITexture: a widget showing one texture through its material; setting the
// texture makes a material (with this shader) when there is none.
using UnityEngine;

public class UITexture : UIWidget
{
	public Shader shader { get; set; }

	public override Texture mainTexture
	{
		get { return base.mainTexture; }
		set
		{
			if (material == null) material = new Material((Material)null) { shader = shader };
			base.mainTexture = value;
		}
	}
}
