/*
 * Turns a background sprite into a flat grey-blue silhouette by switching its shader to the
 * GUI/Text Shader, which uses only the texture's alpha.
 */
using UnityEngine;

public class FarElement : MonoBehaviour
{
    private SpriteRenderer myRenderer;
    private Shader shaderGUItext;
    private Color newColor;

    private void Start()
    {
        myRenderer = gameObject.GetComponent<SpriteRenderer>();
        shaderGUItext = Shader.Find("GUI/Text Shader");

        ChangeColor();
    }

    private void ChangeColor()
    {
        newColor = new Color(0.55f, 0.59f, 0.67f, 1f);
        // Reading material gives this renderer its own material instance.
        myRenderer.material.shader = shaderGUItext;
        myRenderer.color = newColor;
    }
}
