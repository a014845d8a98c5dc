using UnityEngine;

/// <summary>
/// Scenery piece that fetches its successor from the pooler when its right edge nears the camera's
/// right edge, and disables itself once it falls behind the camera.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class ObjectSlider : MonoBehaviour
{
    private ObjectPooler objectPooler;
    private bool nextObjActivated;

    private float padding;
    private float correction;
    private float camWidth;

    private float parallaxEffect = 0;

    private Transform player;
    private Camera cam;

    private GameManager gameManager;

    private void Start()
    {
        player = FindObjectOfType<PlayerController>().transform;
        cam = Camera.main;
        // The pooler is found by name from the tag: "Cloud" looks for an object called
        // "CloudPooler".
        objectPooler = GameObject.Find(this.transform.tag + "Pooler").GetComponent<ObjectPooler>();

        nextObjActivated = false;

        // Default padding is a quarter of the unscaled collider width; NearElement overrides it
        // every frame.
        padding = (GetComponent<BoxCollider2D>().size.x / 4);
        correction = .02f;

        gameManager = FindObjectOfType<GameManager>();

        if(this.transform.tag == "Cloud")
		{
			parallaxEffect = 3f;
		}
		else if(this.transform.tag == "NearElement")
		{
            parallaxEffect = 1f;
		}
		else if(this.transform.tag == "Sky")
		{
			parallaxEffect = 2f;
		}
    }

    private void Update()
    {
        // Checking to see if it's time to generate something new
        camWidth = cam.orthographicSize * 2 * cam.aspect;

        if(objectPooler != null && player != null)
        {
            // if the object is a near element, we have to make the padding bigger because the indivdual objects are all different
            // so using a hardcoded padding will cause overlap at some point
            // 0.1 is a small padding to make sure there is never a time they'll overlap
            if(this.gameObject.transform.tag == "NearElement")
            {
                // Half the scaled width plus 0.1; width 4 at scale 2 gives 4.1.
                padding = ((GetComponent<BoxCollider2D>().size.x / 2) * transform.localScale.x) + 0.1f;
            }
            // if the player is the required distance away...
            if((transform.position.x + (GetComponent<BoxCollider2D>().size.x / 2) - padding) < player.transform.position.x + (camWidth / 2) && !nextObjActivated)
            {
                ActivateNextObject();
            }
            // if the distance of the object is behind the player, deactivate...
            if((transform.position.x + (GetComponent<BoxCollider2D>().size.x / 2) * transform.localScale.x + padding) < player.transform.position.x - (camWidth / 2))
            {
                nextObjActivated = false;
                gameObject.SetActive(false);
            }
        }

        // background stuff
        if(!gameManager.isDead && gameManager.isPlaying)
        {
            // Drift is in +x, the player's running direction, at parallaxEffect units per second;
            // untagged pieces stay put.
            this.transform.position = new Vector3(transform.position.x + parallaxEffect * Time.deltaTime, transform.position.y, transform.position.z);
        }

    }

    private void ActivateNextObject()
    {
        // get the object from the objectPool
        GameObject go = objectPooler.GetPooledObject();
        // place the object right at the end of the current object with no spaces...
        go.transform.position = new Vector3(transform.position.x + (GetComponent<BoxCollider2D>().size.x / 2) * transform.localScale.x + 
                                        (go.GetComponent<BoxCollider2D>().size.x / 2) * transform.localScale.x - correction, go.transform.position.y, transform.position.z);
        if (objectPooler.transform.name == "CloudPooler")
        {
            RandomizeStartLocation(go);
        }
        go.transform.rotation = transform.rotation;
        go.SetActive(true);

        nextObjActivated = true;
    }

    // this function is only used for the cloud pooler...
    // it randomizes the start location of each cloud based off the original offset added to their size, plus a small offset
    void RandomizeStartLocation(GameObject obj)
    {
        // Width 8 at scale 1 gives an offset between 5 and 7 units; the height is random and z is
        // forced to 0.
        float offset = Random.Range(obj.GetComponent<BoxCollider2D>().size.x / 4, obj.GetComponent<BoxCollider2D>().size.x / 2)
            * obj.transform.localScale.x + 3;
        float ht = Random.Range(2.9f, 3.7f);
        obj.transform.position = new Vector3(obj.transform.position.x + offset, ht, 0);
    }
}
