/*
 * Gives the renderer one of Tex1 to Tex5 at random on start, reading the field by reflection from
 * the built name.
 */
using UnityEngine;

public class RandomCarTexture : MonoBehaviour
{
    public Texture2D Tex1, Tex2, Tex3, Tex4, Tex5;
	void Start()
    {
        int a = UnityEngine.Random.Range(1, 6);
        if (a == 0) a = 1;
        if (a == 6) a = 5;
        Debug.Log(a);
        renderer.material.mainTexture = (Texture2D)this.GetType().GetField("Tex" + a).GetValue(this);
    }
}
