/*
 * Moves a background object along x at parallaxEffect units per second while play is running;
 * objects tagged NearElement move at 0.5, and all others stay at 0.
 */
using UnityEngine;

public class StaticObjectSlider : MonoBehaviour
{
    private float parallaxEffect = 0;

    private GameManager gameManager;

    private void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
        if(this.transform.tag == "NearElement")
        {
            parallaxEffect = 0.5f;
        }

        // background stuff
        if(!gameManager.isDead && gameManager.isPlaying)
        {
            this.transform.position = new Vector3(transform.position.x + parallaxEffect * Time.deltaTime, transform.position.y, transform.position.z);
        }

    }
}
