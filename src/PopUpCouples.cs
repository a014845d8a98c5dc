using UnityEngine;

/// <summary>
/// Attaching it adds no behaviour; both callbacks are empty.
/// </summary>
public class PopUpCouples : MonoBehaviour
{
    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
