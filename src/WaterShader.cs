/*
 * Turns on shader keywords for this water object's settings when it wakes.
 */
using UnityEngine;

public class WaterShader : MonoBehaviour {

    public bool DisableWaves;

    public bool DisableRefraction;

    private Shader shader;

	void Awake () {

        shader = GetComponent<MeshRenderer>().material.shader;

        if (shader)
        {

            // Check if it's needed
            if (DisableWaves)
            {
               // Shader.EnableKeyword sets the keyword globally, so every shader that checks it is
               // affected.
               Shader.EnableKeyword("DISABLE_WAVES");
            }

            if (DisableRefraction)
            {
                Shader.EnableKeyword("DISABLE_REFRACTION");
            }

        } //shader
	}

}
