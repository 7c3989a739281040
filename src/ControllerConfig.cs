/*
 * Asset holding the input axis and button name prefixes for one pad type, to which Controller
 * appends a player index.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="ControllerConfig", menuName = "ControllerConfig", order = 1)]
public class ControllerConfig : ScriptableObject
{
    public string leftStickHorizontal;
    public string leftStickVertical;
    public string rightStickHorizontal;
    public string rightStickVertical;
    public string leftButton;
    public string rightButton; 
}
