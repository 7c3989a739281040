/*
 * Keeps a gauge on screen over its player: each frame it moves to the screen point of
 * referencePoint and copies the player's rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayer : MonoBehaviour
{
    private RectTransform gaugeObject;

    public Image gaugeFill; 

    public Transform referencePoint;
    public Transform player; 
    void Start()
    {
        gaugeObject = GetComponent<RectTransform>();
    }

    private void Update()
    {
        gaugeObject.position = Camera.main.WorldToScreenPoint(referencePoint.position); 
        gaugeObject.rotation = player.rotation; 
    }
}
