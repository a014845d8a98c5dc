/*
 * Dialog with no behaviour beyond what DialogBase provides.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuDialog : DialogBase
{
    
}
