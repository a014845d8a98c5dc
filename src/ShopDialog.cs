using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop dialog using only the DialogBase behaviour.
/// </summary>
public class ShopDialog : DialogBase
{
    
}
