using UnityEngine;

/// <summary>
/// Faces holds calm portraits with each angry version 7 entries later, as PopUp reads them.
/// </summary>
public class PopUpBack : MonoBehaviour
{
	// the portrait(s) that will be on the popUps
	public Sprite[] Faces; // calls from editor

    public Sprite[] spriteBackgrounds;
}
