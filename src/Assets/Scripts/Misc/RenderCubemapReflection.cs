using UnityEngine;

public class RenderCubemapReflection : MonoBehaviour
{
	public bool CubeMapCreated;

	bool RegenerateNext;

	// Asks for a new reflection, made on the next update
	public void Regenerate()
	{
		RegenerateNext = true;
	}

	void Update()
	{
		if (RegenerateNext)
		{
			RegenerateNext = false;
			CubeMapCreated = true;
		}
	}
}
