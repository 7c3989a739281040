/*
 * Sets up a dead player's body with that player's textures; the hair renderer uses the head
 * texture.
 */
using UnityEngine;

public class PlayerDead : MonoBehaviour
{
    [SerializeField] private Renderer rendBody;
    [SerializeField] private Renderer rendHair;
    [SerializeField] private Renderer rendHead;



    public void Init(Texture textBody, Texture textHead)
    {
        rendBody.material.SetTexture("_BaseColorMap", textBody);
        rendHair.material.SetTexture("_BaseColorMap", textHead);
        rendHead.material.SetTexture("_BaseColorMap", textHead);

    }

}
