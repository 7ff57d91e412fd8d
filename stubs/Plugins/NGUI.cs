// Stand-in for the NGUI plug-in's widgets: state only, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100, height = 100;
	public Color color = Color.white;
	/// <summary>
	/// Stub returns the transform position; NGUI uses the corners.
	/// </summary>
	public Vector3 worldCenter => transform.position;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";
}
